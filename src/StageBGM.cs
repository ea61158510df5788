/*
 * Sets the stage's background music by name through AudioManager when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalveTor;

public class StageBGM : MonoBehaviour
{
    [SerializeField]
    string BGM_Name;

    void Start()
    {
        Play();
    }

    public void Play()
    {
        AudioManager.instance.SetBGM(BGM_Name);
    }
}
