using System.Collections.Generic;
using System.Linq;
using Naninovel.UI;
using Play;
using UnityEngine;
using UnityEngine.Events;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Menu scene's pages as Naninovel's UI holds them, kept across loads: the map with eight stage
    /// buttons, the menu and transition pages, the gallery (story list, story page, CG, skin and
    /// character info pages) and the settings. Every page starts hidden; the PageManager knows the four
    /// top pages by name. Each button calls what the scene's button calls, and is found by its name.
    /// </summary>
    public class MenuScene
    {
        public static readonly Vector2[] Resolutions = { new Vector2(1280, 720), new Vector2(1600, 900) };

        public readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
        public readonly List<GameObject> Pages = new List<GameObject>();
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

        public static MenuScene Build()
        {
            var scene = new MenuScene();
            GameObject root = Scene.Root("NaninovelUI", layer: Scene.UI);
            scene.BuildMap(scene.Page(root, "MapUI"));
            scene.Page(root, "MenuUI");
            scene.Page(root, "TransitionUI");
            scene.BuildLibrary(scene.Page(root, "CGLibraryUI"));
            scene.BuildOptions(Hidden(root, "OptionsUI"));
            root.SetActive(true);
            Object.DontDestroyOnLoad(root);
            PageManager.instance.Set("Pages", new List<GameObject>(scene.Pages));
            SceneManager.SetActiveSceneName("Menu");
            return scene;
        }

        /// <summary>A level's battle result page, built alone with its serialized fields; its buttons join Buttons.</summary>
        public BattleResultPage AddBattleResult(string stage, string winScript, int bossProgress)
        {
            GameObject root = Scene.Root("BattleResultPage", layer: Scene.UI);
            var page = root.Add<BattleResultPage>()
                .Set("Vicotry", Scene.Child(root, "Victory")).Set("Fail", Scene.Child(root, "Fail"))
                .Set("Cur_StageName", stage).Set("Win_ScriptName", winScript).Set("BossProgress", bossProgress);
            AddButton(Scene.Child(root, "Again"), page.Again);
            AddButton(Scene.Child(root, "BackToMap"), page.BackToMap);
            AddButton(Scene.Child(root, "BackToMenu"), page.BackToMenu);
            AddButton(Scene.Child(root, "PlayStory"), page.PlayStory);
            root.SetActive(true);
            SceneManager.SetActiveSceneName(stage);
            return page;
        }

        /// <summary>A player can click a button that is active, interactable and whose graphic takes the pointer.</summary>
        public static bool Clickable(Button button)
        {
            Graphic graphic = button.GetComponent<Graphic>();
            return button.interactable && button.isActiveAndEnabled && (graphic == null || graphic.raycastTarget);
        }

        public bool Clickable(string name) => Clickable(Buttons[name]);

        public void Click(string name)
        {
            Assert.True(Clickable(name), name + " cannot be clicked");
            Buttons[name].onClick.Invoke();
        }

        public string OpenPages() => string.Join(" ", Pages.Where(p => p.activeSelf).Select(p => p.name));

        void BuildMap(GameObject page)
        {
            MapUI map = page.Add<MapUI>();
            for (int i = 0; i < 8; i++)
            {
                GameObject go = Scene.Child(page, "StageButton" + i, i * 2);
                Image icon = Scene.Child(go, "Stage" + i).Add<Image>();
                var stage = go.Add<StageButton>();
                stage.Set("StageID", i + 1).Set("Btn", AddButton(icon.gameObject, stage.OnClick)).Set("Stage_Icon", icon)
                    .Set("Title_txt", Text(go, "Title")).Set("Stage_Field", Image(go, "Field")).Set("Stage_txt", Text(go, "Name"))
                    .Set("Complete_Img", Image(go, "Complete")).Set("New_Img", Image(go, "New")).Set("SelectPoint", Image(go, "SelectPoint"));
                Stages.Add(stage);
            }
            map.Set("stageButtons", new List<StageButton>(Stages));
        }

        void BuildLibrary(GameObject page)
        {
            Library = page.Add<CGLibraryUI>();
            BuildStory(Hidden(page, "Story"));
            GameObject storyMenu = Hidden(page, "StoryMenu");
            StoryMenu = storyMenu.Add<StoryMenuPage>().Set("storyPage", Story)
                .Set("storyDatas", new List<StoryData> { Chapter(1, 1, 10), Chapter(2, 11, 4) });
            AddButton(Scene.Child(storyMenu, "Chapter1"), () => StoryMenu.SelectChapter(0));
            AddButton(Scene.Child(storyMenu, "Chapter2"), () => StoryMenu.SelectChapter(1));
            BuildGallery(Hidden(page, "CGMenu"));
            BuildSkin(Hidden(page, "CharacterSkin"));
            CharacterInfo = Hidden(page, "CharacterInfo").Add<CGLibraryPage>();
            Library.Set("Pages", new List<CGLibraryPage> { StoryMenu, Story, CGMenu, Skin, CharacterInfo });
        }

        void BuildStory(GameObject page)
        {
            Story = page.Add<StoryPage>();
            for (int i = 0; i < 8; i++)
            {
                GameObject go = Scene.Child(page, "Story" + i);
                var button = go.Add<StoryButton>();
                button.Set("m_Btn", AddButton(go, button.OnClick)).Set("Lock_Img", Image(go, "Lock")).Set("Title_txt", Text(go, "Title"));
                Stories.Add(button);
            }
            GameObject pev = Scene.Child(page, "StoryPev");
            pev.SetActive(false);
            Story.Set("Title_txt", StoryTitle = Text(page, "Title")).Set("storyButtons", new List<StoryButton>(Stories))
                .Set("Next_Btn", AddButton(Scene.Child(page, "StoryNext"), Story.Next)).Set("Pev_Btn", AddButton(pev, Story.Pev));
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
                preview.Set("m_Img", image).Set("m_Btn", AddButton(go, preview.OnClick));
                previews.Add(preview);
                Previews.Add(image);
            }
            GameObject view = Hidden(page, "CGView");
            CGView = view.Add<CGView>();
            CGImage = Scene.Child(view, "CGNext").Add<Image>();
            AddButton(CGImage.gameObject, CGView.NextCG);
            CGView.Set("View", CGImage).Set("Skip_Btn", AddButton(Scene.Child(view, "CGSkip"), CGView.Skip));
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
            AddButton(Scene.Child(page, "NextFace"), Skin.NextFace);
            AddButton(Scene.Child(page, "PevFace"), Skin.PevFace);
            AddButton(Scene.Child(page, "NextSkin"), Skin.NextSkin);
            AddButton(Scene.Child(page, "PevSkin"), Skin.PevSkin);
            AddButton(Scene.Child(page, "NextBackground"), Skin.NextBackground);
            AddButton(Scene.Child(page, "PevBackground"), Skin.PevBackground);
            AddButton(Scene.Child(page, "ShowSkinView"), Skin.ShowSkinView);
            AddButton(Scene.Child(page, "SkinBack"), Skin.Back);
        }

        void BuildOptions(GameObject page)
        {
            Options = page.Add<OptionsUI>();
            GameObject go = Scene.Child(page, "Fullscreen");
            FullscreenOn = Scene.Child(go, "On");
            FullscreenOff = Scene.Child(go, "Off");
            var toggle = go.Add<CustomToggle>().Set("On_Obj", FullscreenOn).Set("Off_Obj", FullscreenOff).Set("optionsUI", Options);
            AddButton(go, toggle.OnClick);
            Options.Set("Fullscreen_Toggle", toggle).Set("Resolution_List", new List<Vector2>(Resolutions));
        }

        GameObject Page(GameObject root, string name)
        {
            GameObject page = Hidden(root, name);
            Pages.Add(page);
            return page;
        }

        Button AddButton(GameObject go, UnityAction onClick)
        {
            if (go.GetComponent<Graphic>() == null) go.Add<Image>();
            var button = go.Add<Button>();
            button.onClick.AddListener(onClick);
            Buttons.Add(go.name, button);
            return button;
        }

        static GameObject Hidden(GameObject parent, string name)
        {
            GameObject go = Scene.Child(parent, name);
            go.SetActive(false);
            return go;
        }

        static Image Image(GameObject parent, string name) => Scene.Child(parent, name).Add<Image>();

        static Text Text(GameObject parent, string name) => Scene.Child(parent, name).Add<Text>();

        static List<Sprite> Sprites(string prefix, int count) => Enumerable.Range(0, count).Select(i => new Sprite(prefix + i)).ToList();

        static StoryData Chapter(int chapter, int first, int count) =>
            new StoryData { Chapter = chapter, StoryList = Enumerable.Range(first, count).ToList() };

        static CGProgressLimitData Cg(int limit, params string[] images) =>
            new CGProgressLimitData { Limit = limit, Images = images.Select(n => new Sprite(n)).ToList() };
    }
}
