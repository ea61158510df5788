/*
 * Tests the adventure stages by loading each scene at a chosen Progress and driving the engine
 * frame by frame or by seconds of game time, walking the player and tapping keys. Each test then
 * checks what the stage does in response: the entry fade, the title and music, NPC talk and
 * stories, portals, objects that depend on Progress, and dialogue triggers. Load must run first,
 * because it fills the stage field that PlayerPos and the assertions read.
 */
using System.IO;
using Naninovel;
using Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The adventure stages, Stage_N, built by the start as the program joins it when the game loads one,
    /// played through the keyboard.
    /// </summary>
    public class StageTests : Fixture
    {
        /// <summary>
        /// Set by Load from Program.Status.Target, and set again after a portal loads another
        /// scene, since that scene builds a new AdventureStage.
        /// </summary>
        AdventureStage stage;

        /// <summary>
        /// Cast to the concrete services so the tests can read PlayedScript, PlayedLabel,
        /// PlayingBgm and Played.
        /// </summary>
        static ScriptPlayerService Scripts => (ScriptPlayerService)Engine.GetService<IScriptPlayer>();
        static AudioService Audio => (AudioService)Engine.GetService<IAudioManager>();
        /// <summary>
        /// True while a script has the input, and false again once Stop returns control to the
        /// stage.
        /// </summary>
        static bool NaninovelInput => Engine.GetService<IInputManager>().ProcessInput;
        Vector3 PlayerPos => stage.Player.transform.position;

        /// <summary>Loads the scene as the game does, at that progress, and runs until it is built.</summary>
        void Load(string scene, int progress = 2)
        {
            // Progress is set before the scene loads because the stage reads it when built, as the
            // Stage_2 test relies on.
            PlayerManager.instance.m_Data.Progress = progress;
            // Join comes before the load, and one frame then builds the stage so that
            // Status.Target holds it.
            Program.Join();
            SceneManager.LoadScene(scene);
            EngineHost.RunFrame();
            stage = (AdventureStage)Program.Status.Target;
        }

        [Fact]
        public void EnteringAStageHidesThePlacementShowsTheTitleAndStartsTheMusicOnce()
        {
            // Point 1 is the arrival point, and it puts the player at x 95 as asserted below.
            PlayerPrefs.SetInt("TeleportPoint", 1);
            Load("Stage_3");
            EngineHost.RunFrame();
            // On the first frames the mask is opaque and player input is off; after 0.6 s the mask
            // is clear and input is on.
            Assert.Equal(1f, stage.Mask.color.a);
            Assert.False(stage.Control.inputControl.asset.enabled);
            Assert.Equal(95f, PlayerPos.x);
            Assert.Equal(new[] { "BGM_Adventure" }, Audio.PlayingBgm);

            EngineHost.RunSeconds(0.6f);
            Assert.Equal(0f, stage.Mask.color.a);
            Assert.True(stage.Control.inputControl.asset.enabled);
            // At 2.1 s the title is part way through its fade, and by 5.1 s it is hidden.
            EngineHost.RunSeconds(1.5f);
            var title = (Text)stage.Title.Get("title_txt");
            Assert.Equal("Stage 3", title.text);
            Assert.InRange(title.color.a, 0.5f, 1f);
            EngineHost.RunSeconds(3f);
            Assert.False(stage.Title.gameObject.activeSelf);

            // Asked again for the track it plays, the audio manager leaves it playing.
            TextWriter output = System.Console.Out;
            var log = new StringWriter();
            // The console is restored before asserting, so only the output of Play is checked.
            System.Console.SetOut(log);
            stage.Music.Play();
            System.Console.SetOut(output);
            Assert.Contains("相同的背景音 不處理", log.ToString());
            Assert.DoesNotContain("停止背景音樂", log.ToString());
        }

        [Fact]
        public void TalkShowsOverTheNearNpcAndPlaysTheDueStoryOrItsTalk()
        {
            Load("Stage_1");
            EngineHost.RunSeconds(0.6f);
            WalkTo(20);
            // The status names the nearest talk target, and the icon sits at y -0.8 over it; by x
            // 27 no NPC is near, so tapping e plays nothing.
            Assert.EndsWith("talk=Villager", Program.Status());
            Assert.Equal(-0.8f, stage.Icon.transform.position.y, 3);
            WalkTo(27);
            Assert.False(stage.Icon.gameObject.activeSelf);
            Tap("e");
            Assert.Null(Scripts.PlayedScript);

            // Story 3 is due at Progress 2; then the Elder has only its own talk.
            WalkTo(35);
            Tap("e");
            Assert.Equal("3", Scripts.PlayedScript);
            Assert.True(NaninovelInput);
            Scripts.Stop();
            // Stopping the story raises Progress from 2 to 3, while stopping the Elder's own talk
            // leaves it there.
            Assert.Equal(3, PlayerManager.instance.m_Data.Progress);
            Assert.False(NaninovelInput);
            Tap("e");
            Assert.Equal("Elder", Scripts.PlayedScript);
            Assert.True(NaninovelInput);
            Scripts.Stop();
            Assert.False(NaninovelInput);
            Assert.Equal(3, PlayerManager.instance.m_Data.Progress);
            WalkTo(40);
            // Walking is not blocked after the talks; the check allows a whole-unit tolerance.
            Assert.Equal(40f, PlayerPos.x, 0);
        }

        [Fact]
        public void APortalPlaysItsDueStoryOrLeadsToItsPointInTheNextStageOrToTheMap()
        {
            // At Progress 3 the portal first plays story 4, and a second tap in the same spot
            // leaves the scene unchanged.
            Load("Stage_8", 3);
            EngineHost.RunSeconds(0.6f);
            Tap("e");
            Assert.Equal("4", Scripts.PlayedScript);
            Scripts.Stop();
            Tap("e");
            Assert.Equal("Stage_8", SceneManager.GetActiveScene().name);

            // Stepping out and back in, it leads on: the last stage's to the first's point 1.
            WalkTo(12);
            WalkTo(8);
            Tap("e");
            EngineHost.RunFrame();
            // The new scene built a new stage, so the field is read again.
            stage = (AdventureStage)Program.Status.Target;
            Assert.Equal("Stage_1", SceneManager.GetActiveScene().name);
            EngineHost.RunSeconds(0.6f);
            Assert.Equal(95f, PlayerPos.x);
            Assert.Equal(new[] { "strange_wave", "strange_wave" }, Audio.Played);

            // Without a stage name, only the sound.
            stage.Points[1].StageName = "";
            Tap("e");
            Assert.Equal("Stage_1", SceneManager.GetActiveScene().name);
            Assert.Equal(3, Audio.Played.Count);

            // Kept to check, after the scene change, that this point's input was turned off.
            TeleportPoint left = stage.Points[0];
            stage.Points[1].StageName = "Map";
            WalkTo(92);
            WalkTo(95);
            Tap("e");
            EngineHost.RunFrame();
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
            Assert.Equal("MapUI", NaninovelUI.Current.OpenPages());
            Assert.True(NaninovelInput);
            // On the map the saved point is -1.
            Assert.Equal(-1, PlayerPrefs.GetInt("TeleportPoint"));
            Assert.False(left.inputControl.asset.enabled);
        }

        [Fact]
        public void ProgressShowsOrHidesTheLimitedObjectAndMelissaLeavesAt29()
        {
            Load("Stage_2");
            EngineHost.RunFrame();
            Assert.True(stage.Limited.activeSelf);
            Assert.True(stage.Melissa.gameObject.activeSelf);

            // Each Load rebuilds the stage at a new Progress: Limited shows at 2 but not at 3, and
            // Melissa stays until 29.
            Load("Stage_2", 3);
            EngineHost.RunFrame();
            Assert.False(stage.Limited.activeSelf);
            Assert.True(stage.Melissa.gameObject.activeSelf);

            Load("Stage_2", 29);
            EngineHost.RunFrame();
            Assert.False(stage.Melissa.gameObject.activeSelf);
        }

        [Fact]
        public void WalkingIntoTheDialogueTriggerPlaysItsScriptAtItsLabel()
        {
            Load("Stage_5");
            EngineHost.RunSeconds(0.6f);
            WalkTo(77);
            Assert.Null(Scripts.PlayedScript);
            // At x 77 nothing plays; at x 80 the trigger plays script Stage_5 at its label and
            // gives the input to the script.
            WalkTo(80);
            Assert.Equal("Stage_5", Scripts.PlayedScript);
            Assert.Equal("Trigger", Scripts.PlayedLabel);
            Assert.True(NaninovelInput);
        }
    }
}
