/*
 * Keeps a lookup of gallery pages. On Awake, each page in the serialized Pages list is filed in
 * Page_Dic under its GameObject's name, and instance finds the scene's CGLibraryUI on first use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Naninovel.UI
{
    /// <summary>
    /// The gallery page: the character chosen and the gallery's pages by name.
    /// </summary>
    public class CGLibraryUI : MonoBehaviour
    {
        private static CGLibraryUI s_Instance;

        public int Ch_Index;
        public Dictionary<string, CGLibraryPage> Page_Dic = new Dictionary<string, CGLibraryPage>();

        [SerializeField] private List<CGLibraryPage> Pages;

        public static CGLibraryUI instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(CGLibraryUI)) as CGLibraryUI;
                    if (s_Instance == null)
                    {
                        Debug.Log("Could not locate a CGLibraryUI object. \n You have to have exactly one CGLibraryUI in the scene.");
                    }
                }
                return s_Instance;
            }
        }

        public void Awake()
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                // Uses indexer assignment rather than Add, so two pages with the same name do not
                // throw; the later one in Pages wins.
                Page_Dic[Pages[i].gameObject.name] = Pages[i];
            }
        }
    }
}
