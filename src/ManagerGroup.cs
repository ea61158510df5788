using Naninovel;
using UnityEngine;

/// <summary>
/// Kept across scenes. Starts the Naninovel engine and decides whether Naninovel or the player
/// gets the input.
/// </summary>
public class ManagerGroup : MonoBehaviour
{
    private static ManagerGroup s_Instance;

    public bool IsLoaded;

    public static ManagerGroup instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(ManagerGroup)) as ManagerGroup;
                if (s_Instance == null)
                {
                    Debug.Log("Could not locate a ManagerGroup object. \n You have to have exactly one ManagerGroup in the scene.");
                }
            }
            return s_Instance;
        }
    }

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public async void Init()
    {
        // The audio manager waits for IsLoaded before it asks for the engine's services.
        await Engine.InitializeAsync();
        IsLoaded = true;
    }

    /// <summary>
    /// A story plays: Naninovel takes the input.
    /// </summary>
    public void StoryMode()
    {
        Engine.GetService<IInputManager>().ProcessInput = true;
    }

    /// <summary>
    /// An NPC talks in the stage: Naninovel takes the input until the talk ends.
    /// </summary>
    public void NPC_TalkMode()
    {
        Engine.GetService<IInputManager>().ProcessInput = true;
    }

    /// <summary>
    /// Back to play: the input goes to the player's controls.
    /// </summary>
    public void AdventureMode()
    {
        Engine.GetService<IInputManager>().ProcessInput = false;
    }
}
