using System;
using System.Collections.Generic;
using System.Linq;
using Naninovel;
using Naninovel.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// The Naninovel UI that the manager group keeps across scenes: the map with eight stage buttons,
    /// the menu and transition pages, the gallery (story list, story page, CG, skin and character info
    /// pages) and the settings with their dropdowns and sliders. Every page starts hidden; the PageManager
    /// knows the four top pages by name. Each button calls what the page's prefab joins to it, and is
    /// clicked by its object's name.
    /// </summary>
    public class NaninovelUI
    {
        /// <summary>The UI the manager group built last.</summary>
        public static NaninovelUI Current;

        /// <summary>
        /// The options list and the dropdown labels both come from this array, so dropdown index 0
        /// is 1280x720 and index 1 is 1600x900.
        /// </summary>
        public static readonly Vector2[] Resolutions = { new Vector2(1280, 720), new Vector2(1600, 900) };

        /// <summary>The four top pages, as the PageManager knows them, and every page or view that shows on its own.</summary>
        public readonly List<GameObject> Pages = new List<GameObject>();
        /// <summary>
        /// Every hidden page or view lands here; only those made through Page also land in Pages.
        /// </summary>
        public readonly List<GameObject> AllPages = new List<GameObject>();
        public readonly List<MenuButton> MenuButtons = new List<MenuButton>();
        public readonly List<StageButton> Stages = new List<StageButton>();
        public readonly List<StoryButton> Stories = new List<StoryButton>();
        public readonly List<Image> Previews = new List<Image>();
        public readonly List<CharacterSkinData> Characters = new List<CharacterSkinData>();
        public CGLibraryUI Library;
        public StoryMenuPage StoryMenu;
        public StoryPage Story;
        public Text StoryTitle;
        public CGMenuPage CGMenu;
        public CGView CGView;
        public Image CGImage;
        public CharacterSkinPage Skin;
        public CGLibraryPage CharacterInfo;
        public Text[] SkinLabels;
        public Image Background;
        public CharacterSkinView SkinView;
        public Transform SkinGroup;
        public OptionsUI Options;
        public GameObject FullscreenOn;
        public GameObject FullscreenOff;

        public static NaninovelUI Build()
        {
            // Current is set before anything is built; the click handlers and Status read it.
            var ui = Current = new NaninovelUI();
            GameObject root = Scene.Root("NaninovelUI", layer: Scene.UI);
            // Pages fill in this order: MapUI, MenuUI, TransitionUI, CGLibraryUI.
            ui.BuildMap(ui.Page(root, "MapUI"));
            ui.BuildMenu(ui.Page(root, "MenuUI"));
            GameObject transition = ui.Page(root, "TransitionUI");
            Clicks.Add(Scene.Child(transition, "ToMap"), () => ui.Go("TransitionUI", "MapUI"));
            ui.BuildLibrary(ui.Page(root, "CGLibraryUI"));
            // Options is made hidden but is not a top page. The menu and its back button show and
            // hide it directly, not through the PageManager.
            ui.BuildOptions(ui.Hidden(root, "OptionsUI"));
            // Activated after every page was hidden, so the pages stay hidden.
            root.SetActive(true);
            Object.DontDestroyOnLoad(root);
            // A copy, so later changes to Pages leave the PageManager's list as it is.
            PageManager.instance.Set("Pages", new List<GameObject>(ui.Pages));
            return ui;
        }

        /// <summary>The Menu and Map scenes: a camera and a background, on which the pages show.</summary>
        public static Func<string> Backdrop(string scene)
        {
            GameObject camera = Scene.Root("Main Camera");
            camera.Add<Camera>();
            GameObject background = Scene.Root("Background");
            background.Add<SpriteRenderer>().sprite = new Sprite(scene);
            camera.SetActive(true);
            background.SetActive(true);
            return Status;
        }

        /// <summary>
        /// The status line of a scene that is not a boss stage: the scene, the pages shown, the script playing,
        /// the screen, skip mode and volumes while the settings show, the skin page's labels and its view's
        /// zoom while they show, Progress and BossProgress, and the buttons a player can click.
        /// A stage's builder may hand back this line with its own parts added.
        /// </summary>
        public static string Status()
        {
            // The cast throws if the script player service is of another type.
            var player = (ScriptPlayerService)Engine.GetService<IScriptPlayer>();
            string script = player.PlayedScript;
            var audio = ZalveTor.AudioManager.instance;
            // Screen size, skip mode and volumes are reported only while the settings show. F2
            // prints 0.5 as 0.50.
            string screen = Current.Options.isActiveAndEnabled ? $" screen={Screen.width}x{Screen.height}{(Screen.fullScreen ? " fullscreen" : " windowed")}" +
                $" skip={player.SkipMode} master={audio.masterVolume:F2} bgm={audio.bgmVolume:F2} sfx={audio.sfxVolume:F2} voice={audio.voiceVolume:F2}" : "";
            // Labels print in face, body, background order, and zoom only while the skin view
            // shows.
            string skin = Current.Skin.isActiveAndEnabled ? $" skin=[{string.Join(" ", Current.SkinLabels.Select(l => l.text))}]" +
                (Current.SkinView.isActiveAndEnabled ? $" zoom={Current.SkinGroup.localScale.x:F2}" : "") : "";
            PlayerData data = PlayerManager.instance.m_Data;
            return $"t={Time.time:F2} scene={SceneManager.GetActiveScene().name} pages=[{Current.OpenPages()}]" +
                   $"{(script != null ? " script=" + script : "")}{screen}{skin} progress={data.Progress} bossProgress={data.BossProgress} " +
                   $"buttons=[{string.Join(" ", Clicks.Now().Select(b => b.name))}]";
        }

        /// <summary>
        /// activeInHierarchy leaves out a page whose parent is hidden, such as Story while
        /// CGLibraryUI is closed.
        /// </summary>
        public string OpenPages() => string.Join(" ", AllPages.Where(p => p.activeInHierarchy).Select(p => p.name));

        /// <summary>A button that closes one top page and opens another.</summary>
        void Go(string from, string to)
        {
            // The page is closed before the next one opens.
            PageManager.instance.CloseNaninovelPage(from);
            PageManager.instance.OpenNaninovelPage(to);
        }

        /// <summary>The menu: a MenuButton on each entry, its effect joined to the pointer as the entry's event trigger joins it.</summary>
        void BuildMenu(GameObject page)
        {
            var entries = new (string, UnityAction)[]
            {
                ("MapButton", () => Go("MenuUI", "MapUI")),
                ("GalleryButton", () => Go("MenuUI", "CGLibraryUI")),
                ("OptionsButton", () =>
                {
                    PageManager.instance.CloseNaninovelPage("MenuUI");
                    Options.gameObject.SetActive(true);
                }),
                ("ExitButton", null),
            };
            for (int i = 0; i < entries.Length; i++)
            {
                // Entries stack downwards at y 0, -1, -2 and -3.
                GameObject go = Scene.Child(page, entries[i].Item1, 0, -i);
                Button button = Clicks.Add(go, entries[i].Item2);
                if (entries[i].Item2 == null) go.Add<ExitButton>();
                Image right = Image(go, "R_Arrow");
                Image left = Image(go, "L_Arrow");
                // Arrows start at the ±1.5 marks stored as their original positions.
                right.transform.localPosition = new Vector3(1.5f, 0, 0);
                left.transform.localPosition = new Vector3(-1.5f, 0, 0);
                // Arrows and label start fully transparent.
                right.color = left.color = new Color(1, 1, 1, 0);
                Text label = Text(go, "Label");
                label.color = new Color(0, 0, 0, 0);
                var effect = go.Add<MenuButton>().Set("R_Arrow", right).Set("L_Arrow", left).Set("text_S", label)
                    .Set("R_OriginalPos", Scene.Child(go, "R_Pos", 1.5f).transform).Set("L_OriginalPos", Scene.Child(go, "L_Pos", -1.5f).transform);
                Clicks.OnPointer(button, effect.Pressed, effect.Normal);
                button.onClick.AddListener(effect.OnClick);
                MenuButtons.Add(effect);
            }
        }

        void BuildMap(GameObject page)
        {
            MapUI map = page.Add<MapUI>();
            for (int i = 0; i < 8; i++)
            {
                // Buttons sit at x 0, 2, …, 14.
                GameObject go = Scene.Child(page, "StageButton" + i, i * 2);
                Image icon = Scene.Child(go, "Stage" + i).Add<Image>();
                var stage = go.Add<StageButton>();
                // StageID counts from 1, so button 0 is stage 1. The clickable button sits on the
                // icon child.
                stage.Set("StageID", i + 1).Set("Btn", Clicks.Add(icon.gameObject, stage.OnClick)).Set("Stage_Icon", icon)
                    .Set("Title_txt", Text(go, "Title")).Set("Stage_Field", Image(go, "Field")).Set("Stage_txt", Text(go, "Name"))
                    .Set("Complete_Img", Image(go, "Complete")).Set("New_Img", Image(go, "New")).Set("SelectPoint", Image(go, "SelectPoint"));
                Stages.Add(stage);
            }
            map.Set("stageButtons", new List<StageButton>(Stages));
        }

        void BuildLibrary(GameObject page)
        {
            Library = page.Add<CGLibraryUI>();
            // Story is built first because StoryMenu takes it on the next line.
            BuildStory(Hidden(page, "Story"));
            GameObject storyMenu = Hidden(page, "StoryMenu");
            StoryMenu = storyMenu.Add<StoryMenuPage>().Set("storyPage", Story)
                .Set("storyDatas", new List<StoryData> { Chapter(1, 1, 10), Chapter(2, 11, 4) });
            // SelectChapter takes a 0-based index.
            Clicks.Add(Scene.Child(storyMenu, "Chapter1"), () => StoryMenu.SelectChapter(0));
            Clicks.Add(Scene.Child(storyMenu, "Chapter2"), () => StoryMenu.SelectChapter(1));
            BuildGallery(Hidden(page, "CGMenu"));
            BuildSkin(Hidden(page, "CharacterSkin"));
            CharacterInfo = Hidden(page, "CharacterInfo").Add<CGLibraryPage>();
            // Every page must exist by now or this list would hold nulls.
            Library.Set("Pages", new List<CGLibraryPage> { StoryMenu, Story, CGMenu, Skin, CharacterInfo });
            // One button per page the player opens from here (the story page opens through a chapter), and one back.
            foreach (CGLibraryPage shown in new[] { StoryMenu, CGMenu, Skin, CharacterInfo })
            {
                // Button names follow the page objects' names, e.g. "CGMenuButton" and
                // "CharacterSkinButton".
                Clicks.Add(Scene.Child(page, shown.name + "Button"), shown.Show);
            }
            Clicks.Add(Scene.Child(page, "GalleryBack"), () => Go("CGLibraryUI", "MenuUI"));
        }

        void BuildStory(GameObject page)
        {
            Story = page.Add<StoryPage>();
            for (int i = 0; i < 8; i++)
            {
                GameObject go = Scene.Child(page, "Story" + i);
                var button = go.Add<StoryButton>();
                button.Set("m_Btn", Clicks.Add(go, button.OnClick)).Set("Lock_Img", Image(go, "Lock")).Set("Title_txt", Text(go, "Title"));
                Stories.Add(button);
            }
            GameObject pev = Scene.Child(page, "StoryPev");
            // The previous-page button starts hidden.
            pev.SetActive(false);
            Story.Set("Title_txt", StoryTitle = Text(page, "Title")).Set("storyButtons", new List<StoryButton>(Stories))
                .Set("Next_Btn", Clicks.Add(Scene.Child(page, "StoryNext"), Story.Next)).Set("Pev_Btn", Clicks.Add(pev, Story.Pev));
        }

        void BuildGallery(GameObject page)
        {
            CGMenu = page.Add<CGMenuPage>();
            CGMenu.LockPreview = new Sprite("Lock");
            var previews = new List<CGPreview>();
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Scene.Child(page, "Preview" + i);
                Image image = go.Add<Image>();
                var preview = go.Add<CGPreview>();
                preview.Set("m_Img", image).Set("m_Btn", Clicks.Add(go, preview.OnClick));
                previews.Add(preview);
                Previews.Add(image);
            }
            GameObject view = Hidden(page, "CGView");
            CGView = view.Add<CGView>();
            CGImage = Scene.Child(view, "CGNext").Add<Image>();
            Clicks.Add(CGImage.gameObject, CGView.NextCG);
            CGView.Set("View", CGImage).Set("Skip_Btn", Clicks.Add(Scene.Child(view, "CGSkip"), CGView.Skip));
            CGMenu.Set("Previews", previews).Set("cgView", CGView)
                .Set("Datas", new List<CGProgressLimitData> { Cg(2, "CG2a", "CG2b"), Cg(5, "CG5"), Cg(9, "CG9") });
        }

        void BuildSkin(GameObject page)
        {
            Skin = page.Add<CharacterSkinPage>();
            for (int c = 0; c < 2; c++)
            {
                GameObject go = Scene.Child(page, "Character" + c);
                var character = go.Add<CharacterSkinData>().Set("Body", Image(go, "Body")).Set("Face", Image(go, "Face"));
                // The names count from 0: C0Body0, C0Body1, and C0Face0 to C0Face2.
                character.Body_List = Sprites($"C{c}Body", 2);
                character.Face_List = Sprites($"C{c}Face", 3);
                Characters.Add(character);
            }
            GameObject view = Hidden(page, "SkinView");
            SkinGroup = Scene.Child(view, "Group").transform;
            SkinView = view.Add<CharacterSkinView>().Set("Group", SkinGroup)
                .Set("Body_Img", Image(SkinGroup.gameObject, "Body")).Set("Face_Img", Image(SkinGroup.gameObject, "Face"));
            SkinLabels = new[] { Text(page, "FaceIndex"), Text(page, "BodyIndex"), Text(page, "BackgroundIndex") };
            Skin.Character_List = new List<CharacterSkinData>(Characters);
            Skin.Set("BackGround_List", Sprites("Back", 2)).Set("SkinView", SkinView).Set("Background", Background = Image(page, "Background"))
                .Set("FaceIndex_txt", SkinLabels[0]).Set("BodyIndex_txt", SkinLabels[1]).Set("BackgroundIndex_txt", SkinLabels[2]);
            Clicks.Add(Scene.Child(page, "NextFace"), Skin.NextFace);
            Clicks.Add(Scene.Child(page, "PevFace"), Skin.PevFace);
            Clicks.Add(Scene.Child(page, "NextSkin"), Skin.NextSkin);
            Clicks.Add(Scene.Child(page, "PevSkin"), Skin.PevSkin);
            Clicks.Add(Scene.Child(page, "NextBackground"), Skin.NextBackground);
            Clicks.Add(Scene.Child(page, "PevBackground"), Skin.PevBackground);
            Clicks.Add(Scene.Child(page, "ShowSkinView"), Skin.ShowSkinView);
            Clicks.Add(Scene.Child(page, "SkinBack"), Skin.Back);
        }

        void BuildOptions(GameObject page)
        {
            Options = page.Add<OptionsUI>();
            GameObject go = Scene.Child(page, "Fullscreen");
            FullscreenOn = Scene.Child(go, "On");
            FullscreenOff = Scene.Child(go, "Off");
            var toggle = go.Add<CustomToggle>().Set("On_Obj", FullscreenOn).Set("Off_Obj", FullscreenOff).Set("optionsUI", Options);
            Clicks.Add(go, toggle.OnClick);
            Options.Set("Fullscreen_Toggle", toggle).Set("Resolution_List", new List<Vector2>(Resolutions));
            // The dropdowns' and sliders' value-changed events, and the defaults button, call the page as its prefab joins them.
            Dropdown(page, "Resolution", Resolutions.Select(r => $"{r.x}x{r.y}"), Options.SetResolution);
            // The dropdown index is the position in Enum.GetNames' list.
            Dropdown(page, "SkipMode", Enum.GetNames(typeof(PlayerSkipMode)), Options.SetSkipMode);
            Clicks.Add(Scene.Child(page, "Default"), Options.SetToDefault);
            var volumes = new (string, UnityAction<float>)[]
            {
                ("MasterVolume", Options.SetMasterVolume), ("BgmVolume", Options.SetBgmVolume),
                ("SfxVolume", Options.SetSfxVolume), ("VoiceVolume", Options.SetVoiceVolume),
            };
            foreach (var (name, onValueChanged) in volumes)
            {
                Scene.Child(page, name).Add<Slider>().onValueChanged.AddListener(onValueChanged);
            }
            Clicks.Add(Scene.Child(page, "OptionsBack"), () =>
            {
                // Hides the settings directly, as the menu showed them, then reopens the menu.
                page.SetActive(false);
                PageManager.instance.OpenNaninovelPage("MenuUI");
            });
        }

        GameObject Page(GameObject root, string name)
        {
            // Top pages are also hidden pages, so they appear in both lists.
            GameObject page = Hidden(root, name);
            Pages.Add(page);
            return page;
        }

        GameObject Hidden(GameObject parent, string name)
        {
            GameObject go = Scene.Child(parent, name);
            go.SetActive(false);
            AllPages.Add(go);
            return go;
        }

        static void Dropdown(GameObject parent, string name, IEnumerable<string> options, UnityAction<int> onValueChanged)
        {
            var dropdown = Scene.Child(parent, name).Add<Dropdown>();
            dropdown.options = options.Select(o => new Dropdown.OptionData { text = o }).ToList();
            dropdown.onValueChanged.AddListener(onValueChanged);
        }

        static Image Image(GameObject parent, string name) => Scene.Child(parent, name).Add<Image>();

        static Text Text(GameObject parent, string name) => Scene.Child(parent, name).Add<Text>();

        /// <summary>
        /// Names count from 0: Sprites("Back", 2) gives Back0 and Back1.
        /// </summary>
        static List<Sprite> Sprites(string prefix, int count) => Enumerable.Range(0, count).Select(i => new Sprite(prefix + i)).ToList();

        static StoryData Chapter(int chapter, int first, int count) =>
            new StoryData { Chapter = chapter, StoryList = Enumerable.Range(first, count).ToList() };

        static CGProgressLimitData Cg(int limit, params string[] images) =>
            new CGProgressLimitData { Limit = limit, Images = images.Select(n => new Sprite(n)).ToList() };
    }
}
