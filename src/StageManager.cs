/*
 * Switches scenes by name and quits the application. instance finds the scene's StageManager on
 * first use and searches again once the old one has been destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageManager : MonoBehaviour
{
    private static StageManager s_Instance;

    public static StageManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(StageManager)) as StageManager;
                if (s_Instance == null)
                {
                    Debug.Log("Could not locate a StageManager object. \n You have to have exactly one StageManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    public void ChangeStage(string StageName)
    {
        print("ChangeStage:" + StageName);
        SceneManager.LoadScene(StageName);
    }

    public void QuitGame()
    {
        // Application.Quit has no effect in the Unity Editor.
        Application.Quit();
    }
}
