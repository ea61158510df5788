/*
 * Runs the menu from typed commands through Run and compares every line it prints, and separately
 * drives one menu entry's pointer effect. Run takes the starting scene and a list of commands;
 * each status line lists the scene, open pages, progress, boss progress and clickable buttons.
 * Commands that cannot be carried out print a message instead of failing.
 */
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menus as the start runs them from typed commands, and the menu entries' pointer effect.
    /// </summary>
    public class MenuTests : Fixture
    {
        [Fact]
        public void StartOnMenuWalksSettingsGalleryMapAndAStory()
        {
            // The screen starts full-screen at 1920x1080, and the Fullscreen click below toggles
            // it, so the options line reads windowed.
            Screen.SetResolution(1920, 1080, true);
            // Progress 1 is saved so the run starts from it.
            PlayerManager.instance.m_Data.Progress = 1;
            PlayerManager.instance.Save();
            string[] lines = Run("Menu",
                "wait 0.1", "click OptionsButton", "click Fullscreen", "wait 0.1", "click OptionsBack",
                "click GalleryButton", "click CGMenuButton", "wait 0.1", "click Story0", "click GalleryBack",
                "click MapButton", "wait 0.1", "click Stage0", "wait 1", "click Stage0", "wait 0.1", "story-end", "story-end",
                "wait 0.1", "click ToMap", "wait 1", "click Stage0", "wait 0.1");
            // A line is printed for each wait and for each command that cannot be carried out,
            // while a successful click or story-end prints nothing; the first story-end ends
            // script 2 silently, the second finds none playing, and finishing that story raises
            // progress from 1 to 2.
            Assert.Equal(new[]
            {
                "scene=Menu pages=[MenuUI] progress=1 bossProgress=-1 buttons=[MapButton GalleryButton OptionsButton ExitButton]",
                "scene=Menu pages=[OptionsUI] screen=1920x1080 windowed skip=ReadOnly master=0.50 bgm=0.50 sfx=0.50 voice=0.50 progress=1 bossProgress=-1 buttons=[Fullscreen Default OptionsBack]",
                "scene=Menu pages=[CGLibraryUI CGMenu] progress=1 bossProgress=-1 buttons=[StoryMenuButton CGMenuButton CharacterSkinButton CharacterInfoButton GalleryBack]",
                "No button named Story0 can be clicked now.",
                // The stage's icon takes the pointer once it has faded in.
                "scene=Menu pages=[MapUI] progress=1 bossProgress=-1 buttons=[]",
                "No button named Stage0 can be clicked now.",
                "scene=Menu pages=[MapUI] progress=1 bossProgress=-1 buttons=[Stage0]",
                "scene=Menu pages=[] script=2 progress=1 bossProgress=-1 buttons=[]",
                "No script is playing.",
                "scene=Menu pages=[TransitionUI] progress=2 bossProgress=-1 buttons=[ToMap]",
                "scene=Menu pages=[MapUI] progress=2 bossProgress=-1 buttons=[Stage0]",
                // No story is due at stage 0 now: it leads to the stage, entered at its point 0.
                "scene=Stage_1 pages=[] progress=2 bossProgress=-1 buttons=[] player x=8.00 y=-1.07",
            }, lines);
        }

        [Fact]
        public void StartOnMenuQuitsThroughExitButton()
        {
            // The exit happens before the wait can print, so nothing is printed.
            string[] lines = Run("Menu", "click ExitButton", "wait 1");
            Assert.Empty(lines);
        }

        [Fact]
        public void MenuEntryShowsArrowsAndLabelOnPointerNudgesThemOnClickAndHidesThemWhenLeft()
        {
            // Here the scene is loaded directly rather than through Run.
            Program.Join();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
            EngineHost.RunFrame();
            Naninovel.UI.PageManager.instance.OpenNaninovelPage("MenuUI");
            // Index 2 is the options entry, third in the MenuUI button order, and the
            // OptionsButton click below brings up its arrows.
            MenuButton entry = NaninovelUI.Current.MenuButtons[2];
            var right = (Image)entry.Get("R_Arrow");
            var left = (Image)entry.Get("L_Arrow");
            var label = (Text)entry.Get("text_S");
            // The arrows rest 0.25 inward from this anchor, the left one mirrored about x = 0; for
            // an anchor of 3, the right arrow sits at 2.75 and the left at -2.75.
            float anchor = ((Transform)entry.Get("R_OriginalPos")).position.x;
            Assert.Equal(new[] { 0f, 0f, 0f }, new[] { right.color.a, left.color.a, label.color.a });

            Assert.True(Clicks.Click("OptionsButton"));
            EngineHost.RunSeconds(0.1f);
            // 0.1 seconds into the fade the arrow is partly shown; by 0.3 seconds all three parts
            // are fully shown.
            Assert.InRange(right.color.a, 0.1f, 0.9f);
            EngineHost.RunSeconds(0.2f);
            Assert.Equal(new[] { 1f, 1f, 1f }, new[] { right.color.a, left.color.a, label.color.a });
            Assert.Equal(anchor - 0.25f, right.transform.position.x, 3);
            Assert.Equal(-anchor + 0.25f, left.transform.position.x, 3);

            Assert.True(Clicks.Click("OptionsBack"));
            // Leaving the entry fades all three parts out within 0.3 seconds and puts the right
            // arrow back at its anchor.
            EngineHost.RunSeconds(0.3f);
            Assert.Equal(new[] { 0f, 0f, 0f }, new[] { right.color.a, left.color.a, label.color.a });
            Assert.Equal(anchor, right.transform.position.x, 3);
            Assert.True(Clicks.Find("OptionsButton") != null);
        }
    }
}
