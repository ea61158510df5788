/*
 * Opens and closes pages by activating or deactivating the GameObject in Pages whose name matches.
 * Both paths go through GetPage, and instance finds the scene's PageManager on first use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Naninovel.UI
{
    /// <summary>
    /// Shows and hides the game's pages (MapUI, MenuUI, TransitionUI, CGLibraryUI) by name.
    /// </summary>
    public class PageManager : MonoBehaviour
    {
        private static PageManager s_Instance;

        [SerializeField] private List<GameObject> Pages;

        public static PageManager instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(PageManager)) as PageManager;
                    if (s_Instance == null)
                    {
                        Debug.Log("Could not locate a PageManager object. \n You have to have exactly one PageManager in the scene.");
                    }
                }
                return s_Instance;
            }
        }

        public void OpenNaninovelPage(string PageName)
        {
            print("OpenPage:" + PageName);
            // An unknown name makes GetPage log it and return null, so ?. skips SetActive instead
            // of throwing.
            GetPage(PageName)?.SetActive(true);
        }

        public void CloseNaninovelPage(string PageName)
        {
            print("ClosePage:" + PageName);
            GetPage(PageName)?.SetActive(false);
        }

        private GameObject GetPage(string PageName)
        {
            // Find returns the first page whose name matches exactly, case included, or null when
            // there is none.
            GameObject page = Pages.Find(p => p.name == PageName);
            if (page == null)
            {
                Debug.Log("No page named " + PageName);
            }
            return page;
        }
    }
}
