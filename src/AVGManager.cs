using UnityEngine;

namespace Naninovel.UI
{
    /// <summary>
    /// Plays Naninovel scripts. A story script is named by its number N: when it ends, it is
    /// unlocked (PlayerPrefs "Story_N" = 1) and Progress becomes N where that is higher.
    /// </summary>
    public class AVGManager : MonoBehaviour
    {
        private static AVGManager s_Instance;

        private IScriptPlayer scriptPlayer;

        [SerializeField] private string Cur_ScriptName;
        [SerializeField] private string Next_PageName;

        public static AVGManager instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(AVGManager)) as AVGManager;
                    if (s_Instance == null)
                    {
                        Debug.Log("Could not locate a AVGManager object. \n You have to have exactly one AVGManager in the scene.");
                    }
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// PageName is the page opened when the script ends; empty goes back to play.
        /// </summary>
        public void Play(string ScriptName, string PageName)
        {
            print("AVG Play:" + ScriptName);
            Cur_ScriptName = ScriptName;
            Next_PageName = PageName;
            scriptPlayer = Engine.GetService<IScriptPlayer>();
            scriptPlayer.OnStop -= ScriptOver;
            scriptPlayer.OnStop += ScriptOver;
            scriptPlayer.PreloadAndPlayAsync(ScriptName).Forget();
        }

        public void ScriptOver(string ScriptName)
        {
            scriptPlayer.OnStop -= ScriptOver;
            if (int.TryParse(ScriptName, out int Index))
            {
                PlayerPrefs.SetInt("Story_" + Index, 1);
                // Replaying an older story never lowers progress.
                if (PlayerManager.instance.m_Data.Progress < Index)
                {
                    PlayerManager.instance.m_Data.Progress = Index;
                }
                PlayerManager.instance.Save();
            }

            if (Next_PageName.Length > 0)
            {
                PageManager.instance.OpenNaninovelPage(Next_PageName);
            }
            else
            {
                ManagerGroup.instance.AdventureMode();
            }
        }
    }
}
