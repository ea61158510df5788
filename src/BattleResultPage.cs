/*
 * Shows the victory or defeat panel once per battle, with the matching sound effect and the music
 * stopped. Its buttons then route the player onward: retry the current stage, return to the map or
 * menu, or save boss progress and play a story script. Every route except Again first switches to
 * story mode and loads the "Menu" stage.
 */
using System;
using ZalveTor;
using UnityEngine;

public class BattleResultPage : MonoBehaviour
{
    #region Varaible

    /// <summary>
    /// Latched to true by the first ShowReslut call.
    /// </summary>
    [SerializeField] private bool IsResult = false;

    [SerializeField] private GameObject Vicotry;

    [SerializeField] private GameObject Fail;
    [SerializeField] private string Cur_StageName;
    [SerializeField] private string Win_ScriptName;

    [SerializeField] private int BossProgress;

    #endregion

    public void ShowReslut(bool IsWin)
    {
        print("ShowReslut");
        // After the first result, any later call (for example a loss reported after a win) leaves
        // the shown panel and the audio as they are.
        if (!IsResult)
        {
            string SE_Name = IsWin ? "SE-win" : "SE-lose";
            AudioManager.instance.PlaySE(SE_Name);
            AudioManager.instance.StopBGM();
            // The player is made invulnerable so nothing can hit them once the result is on
            // screen.
            PlayerControl.instance.player.isInvulnerable = true;
            Vicotry.SetActive(IsWin);
            Fail.SetActive(!IsWin);
            IsResult = true;
        }
    }

    public void Again()
    {
        StageManager.instance.ChangeStage(Cur_StageName);
    }

    public async void BackToMap()
    {
        ManagerGroup.instance.StoryMode();
        StageManager.instance.ChangeStage("Menu");

        Naninovel.UI.PageManager.instance.OpenNaninovelPage("MapUI");
    }

    public async void BackToMenu()
    {
        ManagerGroup.instance.StoryMode();
        StageManager.instance.ChangeStage("Menu");

        Naninovel.UI.PageManager.instance.OpenNaninovelPage("MenuUI");
    }

    public async void PlayStory()
    {
        PlayerManager.instance.m_Data.BossProgress = BossProgress;
        PlayerManager.instance.Save();
        // An empty script name goes straight to the map, but BossProgress has already been saved
        // above.
        if (Win_ScriptName.Length < 1)
        {
            BackToMap();
        }
        else if (Win_ScriptName.Equals("End"))
        {
            ManagerGroup.instance.StoryMode();
            StageManager.instance.ChangeStage("Menu");

            // Overwrites the field with a script name built from saved progress. For example,
            // Progress 2 plays script "5". Because the field keeps that value, a second call no
            // longer takes this branch.
            Win_ScriptName = (PlayerManager.instance.m_Data.Progress + 3).ToString();
            Naninovel.UI.AVGManager.instance.Play(Win_ScriptName, "TransitionUI");
        }
        else
        {
            ManagerGroup.instance.StoryMode();
            StageManager.instance.ChangeStage("Menu");
            Naninovel.UI.AVGManager.instance.Play(Win_ScriptName, "TransitionUI");
        }
    }
}
