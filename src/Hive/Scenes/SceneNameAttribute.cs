using System;

namespace Hive.Scenes
{
    /// <summary>
    /// Names the scene that holds a screen class, e.g. [SceneName("Wait")] on a wait screen.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SceneNameAttribute : Attribute
    {
        public SceneNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
