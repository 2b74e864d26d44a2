// Stand-in for Unity's UnityEngine.Assertions: the game only imports the namespace.
namespace UnityEngine.Assertions
{
    /// <summary>Placeholder: nothing of UnityEngine.Assertions is used.</summary>
    internal static class Placeholder
    {
    }
}
