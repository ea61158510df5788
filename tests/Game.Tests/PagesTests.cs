/*
 * Exercises the menu scene's pages as a player clicks them: which map stages show and what a stage
 * click plays or loads, stories and the progress they save, the story and CG galleries with their
 * locks, the skin page, settings kept across runs, and a level's battle result page. Each test
 * starts in the Menu scene, with controls found and used by name through Clicks. Helpers turn the
 * visible UI into short strings so one assert checks a whole page. Progress lives in PlayerData
 * and seen stories in Story_N preference keys; Relaunch rebuilds the managers from the saved
 * preferences file to check what survives a restart.
 */
using System.Linq;
using Naninovel;
using Naninovel.UI;
using Play;
using UnityEngine;
using UnityEngine.InputSystem;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu's pages as a player uses them: the map, stories and the progress they make, the story
    /// and CG galleries, the skin page, the settings and a level's battle result page.
    /// </summary>
    public class PagesTests : Fixture
    {
        /// <summary>
        /// The UI object is taken before the Menu load, and the tests keep reading pages through it
        /// afterwards.
        /// </summary>
        readonly NaninovelUI menu;

        public PagesTests()
        {
            menu = NaninovelUI.Current;
            // The pages show over the Menu scene, as the intro leaves the game.
            SceneManager.LoadScene("Menu");
            // One frame lets the scene load take effect.
            EngineHost.RunFrame();
        }

        /// <summary>
        /// Casting to the concrete services reaches the members the tests read, such as
        /// PlayedScript, the volumes and the played sounds.
        /// </summary>
        static ScriptPlayerService Player => (ScriptPlayerService)Engine.GetService<IScriptPlayer>();
        static AudioService Audio => (AudioService)Engine.GetService<IAudioManager>();
        static PlayerData Data => PlayerManager.instance.m_Data;
        /// <summary>
        /// True while story input is being processed.
        /// </summary>
        static bool StoryInput => Engine.GetService<IInputManager>().ProcessInput;
        static string ActiveScene => SceneManager.GetActiveScene().name;

        static bool Clickable(string name) => Clicks.Find(name) != null;

        /// <summary>
        /// Click and Set fail the test with the control's name when it cannot be used.
        /// </summary>
        static void Click(string name) => Assert.True(Clicks.Click(name), name + " cannot be clicked");

        static void Set(string name, float value) => Assert.True(Clicks.Set(name, value), name + " cannot be set");

        /// <summary>The next run of the game: nothing left but the preferences, read back from their file.</summary>
        void Relaunch()
        {
            EngineHost.Reset();
            // PlayerPrefs.path is pointed back at the fixture's file before the managers are
            // rebuilt, so they read what the earlier run saved.
            PlayerPrefs.path = PrefsPath;
            Managers.Build();
            EngineHost.RunFrame();
        }

        /// <summary>Opens the map, waits for the stage's icon to fade in, clicks it; the scene after that frame.</summary>
        string ClickStage(int index)
        {
            PageManager.instance.OpenNaninovelPage("MapUI");
            // Right after opening, the icon is not clickable; it becomes clickable after 0.75
            // seconds of fade-in.
            Assert.False(Clickable("Stage" + index));
            EngineHost.RunSeconds(0.75f);
            Click("Stage" + index);
            // One frame lets a scene change triggered by the click take place.
            EngineHost.RunFrame();
            return ActiveScene;
        }

        /// <summary>
        /// The indices 0 to 7 of the active stage icons, joined by spaces, give a string such as "0
        /// 1 3 4 5".
        /// </summary>
        string ShownStages() => string.Join(" ", Enumerable.Range(0, 8).Where(i => menu.Stages[i].gameObject.activeSelf));

        /// <summary>The story buttons shown, by title; "x" marks a locked one (lock shown, not clickable).</summary>
        string ShownStories() => string.Join(" ", menu.Stories.Where(s => s.gameObject.activeSelf).Select(s =>
        {
            bool locked = ((Image)s.Get("Lock_Img")).gameObject.activeSelf;
            // For every shown story, the lock image must be shown exactly when the button is not
            // clickable.
            Assert.NotEqual(locked, Clicks.Clickable(s.GetComponent<Button>()));
            // A locked story titled 3 reads "3x".
            return ((Text)s.Get("Title_txt")).text + (locked ? "x" : "");
        }));

        /// <summary>
        /// Each preview gives its sprite name plus "x" when it is not clickable; locked previews
        /// show the sprite named Lock.
        /// </summary>
        string ShownPreviews() =>
            string.Join(" ", menu.Previews.Select(p => p.sprite.name + (Clicks.Clickable(p.GetComponent<Button>()) ? "" : "x")));

        /// <summary>The skin page's labels, then the shown character's body and face and the background.</summary>
        string ShownSkin()
        {
            // Single also asserts that exactly one character is shown.
            CharacterSkinData shown = menu.Characters.Single(c => c.gameObject.activeSelf);
            return string.Join(" ", menu.SkinLabels.Select(t => t.text)) + ": " + ((Image)shown.Get("Body")).sprite.name + " "
                + ((Image)shown.Get("Face")).sprite.name + " " + menu.Background.sprite.name;
        }

        /// <summary>
        /// Each row gives progress, boss progress, the stage clicked, the stages expected, the
        /// script played (null for none) and the scene afterwards; at progress 10, stage 2 loads
        /// Level_1 with no story at boss progress -1, but plays script 11 and stays in Menu at boss
        /// progress 1.
        /// </summary>
        [Theory]
        [InlineData(7, -1, 2, "0 1 2", "10", "Menu")]
        [InlineData(10, -1, 2, "0 1 2", null, "Level_1")]
        [InlineData(10, 1, 2, "0 1 2", "11", "Menu")]
        [InlineData(20, 2, 4, "0 1 3 4 5", null, "Stage_5")]
        [InlineData(35, 4, 1, "0 1 3 4 5 7", "36", "Menu")]
        public void MapShowsStagesProgressAllowsAndClickPlaysStoryBossOrStage(int progress, int bossProgress, int stage, string shown, string script, string scene)
        {
            Data.Progress = progress;
            Data.BossProgress = bossProgress;
            // The map music is set first so the click can be seen to stop it.
            ZalveTor.AudioManager.instance.SetBGM("BGM-map");
            PageManager.instance.OpenNaninovelPage("MapUI");
            Assert.Equal(shown, ShownStages());

            Assert.Equal(scene, ClickStage(stage));
            Assert.Equal(script, Player.PlayedScript);
            // After the click, every page is closed and no music is playing.
            Assert.Equal("", menu.OpenPages());
            Assert.Empty(Audio.PlayingBgm);
        }

        [Fact]
        public void LastBossGateGivesWayToStageOnceBossIsBeaten()
        {
            Data.Progress = 39;
            Data.BossProgress = 4;
            // Stage 1 leads to Level_5 while boss progress is 4, and to Stage_2 once it reaches 5.
            Assert.Equal("Level_5", ClickStage(1));

            Data.BossProgress = 5;
            Assert.Equal("Stage_2", ClickStage(1));
        }

        [Fact]
        public void MapReopenedShowsNewlyAllowedStagesAndHidesEndedArc()
        {
            Data.Progress = 3;
            PageManager.instance.OpenNaninovelPage("MapUI");
            Assert.Equal("0", ShownStages());

            PageManager.instance.CloseNaninovelPage("MapUI");
            Data.Progress = 7;
            PageManager.instance.OpenNaninovelPage("MapUI");
            Assert.Equal("0 1 2", ShownStages());

            PageManager.instance.CloseNaninovelPage("MapUI");
            Data.Progress = 11;
            PageManager.instance.OpenNaninovelPage("MapUI");
            // At progress 11 stage 2 is no longer shown.
            Assert.Equal("0 1", ShownStages());
        }

        [Fact]
        public void FinishedStoryUnlocksItRaisesSavedProgressAndOpensNamedPage()
        {
            Data.Progress = 4;
            // Stop ends the story as if finished, which marks Story_5 as seen and opens the page
            // passed to Play.
            AVGManager.instance.Play("5", "TransitionUI");
            Player.Stop();
            Assert.Equal(1, PlayerPrefs.GetInt("Story_5"));
            Assert.Equal("TransitionUI", menu.OpenPages());

            // In story mode, replaying story 3 with no page named also marks it seen and leaves
            // story input off.
            ManagerGroup.instance.StoryMode();
            AVGManager.instance.Play("3", "");
            Player.Stop();
            Assert.Equal(1, PlayerPrefs.GetInt("Story_3"));
            Assert.False(StoryInput);

            Relaunch();
            // Progress went from 4 to 5 by finishing story 5 and was saved; replaying story 3 did
            // not lower it.
            Assert.Equal(5, Data.Progress);
        }

        [Fact]
        public void FinishedTalkScriptUnlocksAndSavesNothing()
        {
            Data.Progress = 4;
            // A talk-mode script leaves progress at 4 and writes no PlayerData key.
            ManagerGroup.instance.NPC_TalkMode();
            AVGManager.instance.Play("Melissa", "");
            Player.Stop();
            Assert.False(StoryInput);
            Assert.Equal(4, Data.Progress);
            Assert.False(PlayerPrefs.HasKey("PlayerData"));
        }

        [Fact]
        public void StoryLibraryPagesChapterLocksUnseenStoriesAndPlaysOpenOne()
        {
            // Stories 2 and 9 are marked seen by setting their keys directly.
            PlayerPrefs.SetInt("Story_2", 1);
            PlayerPrefs.SetInt("Story_9", 1);
            PageManager.instance.OpenNaninovelPage("CGLibraryUI");
            menu.StoryMenu.Show();
            Click("Chapter1");
            Assert.Equal("第\n一\n章\n", menu.StoryTitle.text);
            // The first chapter page lists stories 1 to 8, and the previous button is not
            // clickable on the first page.
            Assert.Equal("1x 2 3x 4x 5x 6x 7x 8x", ShownStories());
            Assert.False(Clickable("StoryPev"));

            Click("StoryNext");
            // The second page holds 9 and 10, and next is not clickable on the last page.
            Assert.Equal("9 10x", ShownStories());
            Assert.False(Clickable("StoryNext"));

            Click("StoryPev");
            Assert.Equal("1x 2 3x 4x 5x 6x 7x 8x", ShownStories());
            // Story buttons are numbered from 0, so Story1 is story 2.
            Click("Story1");
            Assert.Equal("2", Player.PlayedScript);
        }

        [Fact]
        public void ChapterChosenAfterASecondPageStartsOnItsOwnFirstPage()
        {
            PageManager.instance.OpenNaninovelPage("CGLibraryUI");
            menu.StoryMenu.Show();
            Click("Chapter1");
            Click("StoryNext");
            // After going back, choosing the chapter again starts on its first page.
            menu.Story.Back();
            Click("Chapter1");
            Assert.True(Clickable("StoryNext"));
            Assert.False(Clickable("StoryPev"));

            Click("StoryNext");
            menu.Story.Back();

            Click("Chapter2");
            Assert.Equal("第\n二\n章\n", menu.StoryTitle.text);
            // The second chapter fits four stories on one page, so neither paging button is
            // clickable.
            Assert.Equal("11x 12x 13x 14x", ShownStories());
            Assert.False(Clickable("StoryNext"));
            Assert.False(Clickable("StoryPev"));
        }

        [Fact]
        public void GalleryOpensSeenCgInViewThatFadesInStepsAndFadesOut()
        {
            // Marking story 2 as seen opens the first preview, CG2a.
            PlayerPrefs.SetInt("Story_2", 1);
            PageManager.instance.OpenNaninovelPage("CGLibraryUI");
            menu.CGMenu.Show();
            Assert.Equal("CG2a Lockx Lockx", ShownPreviews());

            Click("Preview0");
            Assert.Equal("CG2a", menu.CGImage.sprite.name);
            // The view opens fully transparent, is partly shown at 0.25 seconds and fully shown at
            // 0.5 seconds.
            Assert.Equal(0, menu.CGImage.color.a);
            EngineHost.RunSeconds(0.25f);
            Assert.InRange(menu.CGImage.color.a, 0.1f, 0.99f);
            EngineHost.RunSeconds(0.25f);
            Assert.Equal(1, menu.CGImage.color.a, 3);

            Click("CGNext");
            Assert.Equal("CG2b", menu.CGImage.sprite.name);
            // The second CGNext, from the last image, starts the fade-out: skip is no longer
            // clickable, and the view closes after 0.5 seconds.
            Click("CGNext");
            Assert.False(Clickable("CGSkip"));
            Assert.True(menu.CGView.gameObject.activeSelf);
            EngineHost.RunSeconds(0.5f);
            Assert.False(menu.CGView.gameObject.activeSelf);
        }

        [Fact]
        public void GalleryShownAgainOpensCgOfStoryFinishedMeanwhile()
        {
            PageManager.instance.OpenNaninovelPage("CGLibraryUI");
            menu.CGMenu.Show();
            Assert.Equal("Lockx Lockx Lockx", ShownPreviews());
            menu.CGMenu.Back();

            // Story 5 is finished while the gallery is hidden; showing it again rebuilds the
            // previews, so the second slot now shows CG5.
            AVGManager.instance.Play("5", "CGLibraryUI");
            Player.Stop();
            menu.CGMenu.Show();
            Assert.Equal("Lockx CG5 Lockx", ShownPreviews());
        }

        [Fact]
        public void SkinPageWrapsChoicesBothWaysAndZoomsItsView()
        {
            PageManager.instance.OpenNaninovelPage("CGLibraryUI");
            // Ch_Index 1 selects the character whose sprites begin with C1.
            menu.Library.Ch_Index = 1;
            menu.Skin.Show();
            Assert.Equal("表情 1 服裝 1 背景 1: C1Body0 C1Face0 Back0", ShownSkin());
            Click("PevFace");
            Click("PevSkin");
            Click("PevBackground");
            // Stepping back from the first choice wraps to the last: face 3, skin 2, background 2.
            Assert.Equal("表情 3 服裝 2 背景 2: C1Body1 C1Face2 Back1", ShownSkin());
            Click("NextFace");
            Click("NextSkin");
            Click("NextBackground");
            // Stepping forward from the last choice wraps back to the first.
            Assert.Equal("表情 1 服裝 1 背景 1: C1Body0 C1Face0 Back0", ShownSkin());

            Click("NextSkin");
            Click("ShowSkinView");
            Assert.Equal("C1Body1", ((Image)menu.SkinView.Get("Body_Img")).sprite.name);
            // The view opens with the second skin at a scale of 0.5.
            Assert.Equal(0.5f, menu.SkinGroup.localScale.x, 3);
            for (int i = 0; i < 3; i++)
            {
                // Three upward scroll steps take the target Size to 0.8, while the scale follows
                // over time and reaches it within 0.25 seconds.
                Mouse.current.Scroll(new Vector2(0, 1));
                EngineHost.RunFrame();
            }
            EngineHost.RunFrame();
            Assert.Equal(0.8f, menu.SkinView.Size, 3);
            Assert.InRange(menu.SkinGroup.localScale.x, 0.5f, 0.79f);
            EngineHost.RunSeconds(0.25f);
            Assert.Equal(0.8f, menu.SkinGroup.localScale.x, 3);
        }

        [Fact]
        public void SkinPageBackOpensCharacterInfoAndReopeningStartsOver()
        {
            PageManager.instance.OpenNaninovelPage("CGLibraryUI");
            menu.Skin.Show();
            Click("NextFace");
            Click("SkinBack");
            Assert.False(menu.Skin.gameObject.activeSelf);
            Assert.True(menu.CharacterInfo.gameObject.activeSelf);

            menu.Library.Ch_Index = 1;
            menu.Skin.Show();
            Assert.Equal("表情 1 服裝 1 背景 1: C1Body0 C1Face0 Back0", ShownSkin());
        }

        [Fact]
        public void SettingsSetWindowResolutionSkipModeAndKeepVolumesForNextRun()
        {
            Screen.SetResolution(1920, 1080, true);
            menu.Options.gameObject.SetActive(true);
            // While full-screen, FullscreenOff is the object shown; the click flips both.
            Assert.True(menu.FullscreenOff.activeSelf);
            Click("Fullscreen");
            Assert.True(menu.FullscreenOn.activeSelf);
            Assert.False(menu.FullscreenOff.activeSelf);
            Set("Resolution", 0);
            // Resolution option 0 gives 1280x720, windowed after the toggle.
            Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
            Set("SkipMode", (int)PlayerSkipMode.Everything);
            Assert.Equal(PlayerSkipMode.Everything, Player.SkipMode);

            Set("MasterVolume", 0.2f);
            Set("BgmVolume", 0.4f);
            Set("SfxVolume", 0.6f);
            Set("VoiceVolume", 0.8f);
            // A volume of 2 is refused and the earlier 0.4 is kept.
            Assert.False(Clicks.Set("BgmVolume", 2));
            Assert.Equal(0.4f, Audio.BgmVolume);

            Relaunch();
            var restored = ZalveTor.AudioManager.instance;
            // After the restart, both the game's audio manager and the audio service hold the
            // saved volumes.
            Assert.True(restored.IsLoaded);
            Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.8f }, new[] { restored.masterVolume, restored.bgmVolume, restored.sfxVolume, restored.voiceVolume });
            Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.8f }, new[] { Audio.MasterVolume, Audio.BgmVolume, Audio.SfxVolume, Audio.VoiceVolume });
        }

        [Fact]
        public void DefaultsRestoreFullScreenSystemResolutionLocaleAndHalfVolumes()
        {
            Screen.SetResolution(1280, 720, false);
            menu.Options.gameObject.SetActive(true);
            // In a window, FullscreenOn is the object shown.
            Assert.True(menu.FullscreenOn.activeSelf);
            Set("MasterVolume", 0.2f);
            Set("VoiceVolume", 0.9f);
            // The locale is switched to en so Default can be seen to reset it to zh-TW.
            Engine.GetService<ILocalizationManager>().SelectLocaleAsync("en");

            Click("Default");
            Assert.Equal((Display.main.systemWidth, Display.main.systemHeight, true), (Screen.width, Screen.height, Screen.fullScreen));
            Assert.True(menu.FullscreenOff.activeSelf);
            Assert.Equal("zh-TW", ((LocalizationService)Engine.GetService<ILocalizationManager>()).SelectedLocale);
            // Default saves the settings exactly once.
            Assert.Equal(1, ((StateService)Engine.GetService<IStateManager>()).SettingsSaves);
            Assert.Equal(new[] { 0.5f, 0.5f }, new[] { Audio.MasterVolume, Audio.VoiceVolume });

            Relaunch();
            // The default volumes are also the ones read back after a restart.
            Assert.Equal(new[] { 0.5f, 0.5f }, new[] { Audio.MasterVolume, Audio.VoiceVolume });
        }

        /// <summary>The start joins the game and loads the level, whose battle ends with its result page shown.</summary>
        static BattleResultPage EndLevel(bool won, string level = "Level_0")
        {
            Program.Join();
            SceneManager.LoadScene(level);
            EngineHost.RunFrame();
            // The result page is found and shown directly rather than by playing the battle.
            var result = Object.FindObjectOfType<BattleResultPage>();
            result.ShowReslut(won);
            return result;
        }

        /// <summary>
        /// Each row gives the button clicked, the scene loaded, the page opened and whether story
        /// input is on afterwards.
        /// </summary>
        [Theory]
        [InlineData("Again", "Level_0", "", false)]
        [InlineData("BackToMap", "Menu", "MapUI", true)]
        [InlineData("BackToMenu", "Menu", "MenuUI", true)]
        public void BattleResultButtonLoadsItsSceneAndOpensPage(string button, string scene, string page, bool storyInput)
        {
            BattleResultPage result = EndLevel(false);
            // After a loss, PlayStory is not clickable.
            Assert.False(Clickable("PlayStory"));
            Click(button);
            EngineHost.RunFrame();
            // The page is destroyed along with its scene, and a destroyed Unity object converts to
            // false.
            Assert.False(result);
            Assert.Equal(scene, ActiveScene);
            Assert.Equal(page, menu.OpenPages());
            Assert.Equal(storyInput, StoryInput);
            // Again returns to the level in its waiting state; the other buttons land on a Menu
            // status line with their page open.
            Assert.Contains(page == "" ? "state=waiting" : $"scene=Menu pages=[{page}]", Program.Status());
        }

        /// <summary>
        /// Each row gives the level, a win story override, the starting progress, the boss progress
        /// expected after the restart, the script played and the page opened.
        /// </summary>
        [Theory]
        [InlineData("Level_0", "", 10, 1, null, "MapUI")]
        [InlineData("Level_0", "1", -1, 0, "1", "TransitionUI")]
        [InlineData("Level_5", "End", 38, 5, "41", "TransitionUI")]
        public void PlayStorySavesBossProgressAndPlaysWinStory(string level, string winScript, int progress, int bossProgress, string script, string page)
        {
            Data.Progress = progress;
            BattleResultPage result = EndLevel(true, level);
            // No level's page has an empty win story: the branch for one is set on Level_0's page.
            if (winScript == "") result.Set("Win_ScriptName", winScript).Set("BossProgress", bossProgress);
            // After a win, Again is not clickable, and PlayStory loads the Menu scene with story
            // input on.
            Assert.False(Clickable("Again"));
            Click("PlayStory");
            EngineHost.RunFrame();
            Assert.Equal("Menu", ActiveScene);
            Assert.True(StoryInput);
            Assert.Equal(script, Player.PlayedScript);
            // Stopping the story opens its page; with no win story, MapUI opens straight away.
            Player.Stop();
            Assert.Equal(page, menu.OpenPages());

            Relaunch();
            // The boss progress saved by PlayStory is read back after the restart.
            Assert.Equal(bossProgress, Data.BossProgress);
        }
    }
}
