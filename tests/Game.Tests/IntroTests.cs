/*
 * Drives the program's start through Fixture.Run with typed commands and compares the kept status
 * lines and notes with expected lists, then checks the saved preferences, the manager group and
 * Naninovel's input afterward. A test that needs a saved preference sets it before Run, because
 * Run resets EngineHost and points preferences back at the same per-test file.
 */
using System.Linq;
using Naninovel;
using Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The first scene (the language picker, the clip, the hand-over to the menu) and the test-stage menu,
    /// as the start runs them from typed commands.
    /// </summary>
    public class IntroTests : Fixture
    {
        [Fact]
        public void FirstStartPicksALanguagePlaysItsClipAndReachesTheMenuAfterIt()
        {
            // The first video-end comes before any clip and prints a note, clicking ja starts
            // PV_ja, the second video-end ends it so the next wait finds the menu, and the last
            // video-end again has no clip, giving the five kept lines below.
            string[] lines = Run(null, "wait 0.1", "video-end", "click ja", "wait 0.5", "video-end", "wait 0.1", "video-end");
            Assert.Equal(new[]
            {
                "scene=Intro picker buttons=[en zh-CN zh-TW ja]",
                "No clip is playing.",
                "scene=Intro clip=PV_ja buttons=[]",
                "scene=Menu pages=[MenuUI] progress=-1 bossProgress=-1 buttons=[MapButton GalleryButton OptionsButton ExitButton]",
                "No clip is playing.",
            }, lines);
            // The language click is what stores the locale, so a later start can skip the picker.
            Assert.Equal("ja", PlayerPrefs.GetString("locale"));
            // The manager group is started once the clip ends, and Naninovel has the input.
            Assert.True(ManagerGroup.instance.IsLoaded);
            Assert.True(Engine.GetService<IInputManager>().ProcessInput);
        }

        [Fact]
        public void LaterStartPlaysTheSavedLocalesClipAtOnceWhileTheManagerGroupWaits()
        {
            // With a saved locale the start skips the picker and goes straight to that locale's
            // clip.
            PlayerPrefs.SetString("locale", "zh-TW");
            string[] lines = Run("Intro", "wait 0.2");
            Assert.Equal(new[] { "scene=Intro clip=PV_zh-TW buttons=[]" }, lines);
            // The mask has faded off the clip.
            Assert.Equal(0, ((UnityEngine.UI.Image)UnityEngine.Object.FindObjectOfType<PVStage>().Get("Mask")).color.a);
            // Unlike the first test, the clip is still playing here, so the manager group has not
            // been started yet.
            Assert.False(ManagerGroup.instance.IsLoaded);
        }

        [Fact]
        public void TestMenuReselectsTheSavedGroupSavesTheChosenOneAndItsButtonsLoadTheirStage()
        {
            // Saved group 1 makes the menu open on the Stage_ buttons, which is why clicking
            // Level_0 first only prints a note.
            PlayerPrefs.SetInt("CurTestStage", 1);
            // BossToggle switches to the Level_ list, after which Stage_1 is no longer clickable
            // and Level_0 loads its stage.
            string[] lines = Run("StageTest", "wait 0.1", "click Level_0", "click BossToggle", "wait 0.1", "click Stage_1", "click Level_0", "wait 0.1");
            // Only the first four kept lines are compared; whatever the loaded stage prints
            // afterward is not checked here.
            Assert.Equal(new[]
            {
                "scene=StageTest pages=[] progress=-1 bossProgress=-1 buttons=[BossToggle StageToggle Stage_1 Stage_2 Stage_3 Stage_4 Stage_5 Stage_6 Stage_7 Stage_8 ExitButton]",
                "No button named Level_0 can be clicked now.",
                "scene=StageTest pages=[] progress=-1 bossProgress=-1 buttons=[BossToggle Level_0 Level_1 Level_2 Level_3 Level_4 Level_5 StageToggle ExitButton]",
                "No button named Stage_1 can be clicked now.",
            }, lines.Take(4));
            Assert.Equal("Level_0", SceneManager.GetActiveScene().name);
            // Toggling to the boss list saved group 0 over the 1 set above.
            Assert.Equal(0, PlayerPrefs.GetInt("CurTestStage"));
        }
    }
}
