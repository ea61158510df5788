// Stand-in for NaughtyAttributes: only the namespace, which Hydra imports. Its [Foldout] is the
// game's own FoldoutAttribute.
namespace NaughtyAttributes
{
    /// <summary>Holds the namespace; nothing in the game calls it.</summary>
    public static class NamespaceHolder
    {
    }
}
