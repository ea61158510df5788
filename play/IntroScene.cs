using System;
using System.Linq;
using Naninovel.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Play
{
    /// <summary>
    /// The game's first scene, Intro: the manager group, PVStage with its four clips, video player and
    /// mask, and FirstLanguage with one button per locale; and StageTest, the menu of test stages.
    /// </summary>
    public static class IntroScene
    {
        /// <summary>The clips' locales, in the order PVStage reads them.</summary>
        public static readonly string[] Locales = { "en", "zh-CN", "zh-TW", "ja" };

        public static Func<string> Build()
        {
            Managers.Build(false);
            GameObject camera = Scene.Root("Main Camera");
            camera.Add<Camera>();
            GameObject eventSystem = Scene.Root("EventSystem");

            GameObject stage = Scene.Root("PVStage", layer: Scene.UI);
            var player = Scene.Child(stage, "VideoPlayer").Add<VideoPlayer>();
            VideoClip[] clips = Locales.Select(l => new VideoClip("PV_" + l)).ToArray();
            player.clip = clips[0];
            Image mask = Scene.Child(stage, "Mask").Add<Image>();
            mask.color = new Color(0, 0, 0, 1);
            mask.raycastTarget = false;
            var pv = stage.Add<PVStage>();

            GameObject picker = Scene.Root("FirstLanguage", layer: Scene.UI);
            var first = picker.Add<FirstLanguage>().Set("PV_Stage", pv);
            foreach (string locale in Locales)
            {
                Clicks.Add(Scene.Child(picker, locale), () => first.OnClick(locale));
            }
            pv.Set("First_Language", first).Set("EventSystem", eventSystem).Set("PV_Arr", clips).Set("m_Player", player).Set("Mask", mask);

            // Nothing in the game's code opens the menu after the clip: its page shows as the Naninovel UI
            // comes up over the Menu scene, which the host stands in for.
            Action<UnityEngine.SceneManagement.Scene, LoadSceneMode> menu = null;
            menu = (scene, mode) =>
            {
                SceneManager.sceneLoaded -= menu;
                if (scene.name == "Menu") PageManager.instance.OpenNaninovelPage("MenuUI");
            };
            SceneManager.sceneLoaded += menu;

            foreach (GameObject root in new[] { camera, eventSystem, stage }) root.SetActive(true);
            return () =>
            {
                string shown = player.isActiveAndEnabled ? "clip=" + player.clip.name : picker.activeInHierarchy ? "picker" : "";
                return $"t={Time.time:F2} scene=Intro {shown} buttons=[{string.Join(" ", Clicks.Now().Select(b => b.name))}]";
            };
        }

        /// <summary>StageTest: one button per stage in two groups, a toggle per group that shows its buttons, and an ExitButton.</summary>
        public static Func<string> BuildStageTest()
        {
            GameObject camera = Scene.Root("Main Camera");
            camera.Add<Camera>();
            GameObject root = Scene.Root("StageTest", layer: Scene.UI);
            var groups = new[]
            {
                ("BossToggle", "BossLevels", Enumerable.Range(0, 6).Select(i => "Level_" + i)),
                ("StageToggle", "Stages", Enumerable.Range(1, 8).Select(i => "Stage_" + i)),
            };
            GameObject[] shown = new GameObject[groups.Length];
            for (int type = 0; type < groups.Length; type++)
            {
                GameObject toggleObject = Scene.Child(root, groups[type].Item1);
                GameObject group = shown[type] = Scene.Child(root, groups[type].Item2);
                group.SetActive(false);
                foreach (string target in groups[type].Item3)
                {
                    GameObject go = Scene.Child(group, target);
                    Clicks.Add(go);
                    go.Add<StagetTestButton>().Set("Target", target);
                }
                var toggle = toggleObject.Add<StagetTestToggle>().Set("StageType", type);
                Button button = Clicks.Add(toggleObject, () =>
                {
                    foreach (GameObject g in shown) g.SetActive(g == group);
                });
                button.onClick.AddListener(toggle.OnClick);
            }
            GameObject exit = Scene.Child(root, "ExitButton");
            Clicks.Add(exit);
            exit.Add<ExitButton>();
            camera.SetActive(true);
            root.SetActive(true);
            return NaninovelUI.Status;
        }
    }
}
