// Stand-in for Unity's UnityEngine.UI namespace: the game only imports it; one placeholder type keeps the namespace in existence.
namespace UnityEngine.UI
{
    /// <summary>Placeholder: nothing of UnityEngine.UI is used.</summary>
    internal static class Placeholder
    {
    }
}
