/*
 * Carries a foldout group name and a foldEverything flag, false by default, that editor code can
 * read from a serialized field.
 */
using UnityEngine;

public class FoldoutAttribute : PropertyAttribute
{
    public string name;
    public bool foldEverything;

    public FoldoutAttribute(string name, bool foldEverything = false)
    {
        this.foldEverything = foldEverything;
        this.name = name;
    }
}
