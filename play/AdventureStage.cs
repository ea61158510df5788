using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The objects of a Stage_N scene, an adventure stage between the boss fights, each built the same plain
    /// way: the shared floor, walls, camera and player; the stage mask, title and music; two portals; three
    /// NPCs with the talk icon and dialog they find; an object shown by progress; and a dialogue trigger.
    /// </summary>
    public class AdventureStage : StageBase
    {
        const int Interactable = 12; // the layer of the NPCs, portals and trigger, which meets the player's

        public const int Count = 8; // the map's stage buttons load Stage_1 .. Stage_8

        public TeleportPoint[] Points;
        public NPC_Character Talker, StoryTeller, Melissa;
        public TalkIcon Icon;
        public TalkDialog Dialog;
        public StageTitle Title;
        public StageBGM Music;
        public Image Mask;
        public GameObject Limited;
        public DialogueTrigger Trigger;

        /// <summary>Stage N: its point 0 leads to point 1 of the next stage (the last to the first), its point 1 to the map.</summary>
        public static AdventureStage Build(int n)
        {
            var stage = new AdventureStage();
            stage.BuildWorld();
            stage.BuildObjects(n, "Stage_" + (n % Count + 1));
            stage.BuildPlayer();
            // A 3D box as well, which the dialogue trigger's 3D collider meets.
            stage.Player.gameObject.Add<BoxCollider>().size = new Vector3(0.8f, 2, 1);
            foreach (var root in stage.roots) root.SetActive(true);
            return stage;
        }

        void BuildObjects(int n, string next)
        {
            Physics2D.IgnoreLayerCollision(Scene.Player, Interactable, false);
            GameObject canvas = Scene.Root("Canvas", 0, 0, Scene.UI);
            GameObject mask = Scene.Child(canvas, "StageMask");
            mask.Add<StageMask>().Set("Mask", Mask = mask.Add<Image>());

            GameObject title = Scene.Child(canvas, "StageTitle");
            GameObject top = Scene.Child(title, "Top", 0, 6), below = Scene.Child(title, "Below", 0, -6);
            Text titleText = Scene.Child(title, "Title").Add<Text>();
            titleText.text = "Stage " + n;
            Title = title.Add<StageTitle>().Set("topPos", Scene.Child(title, "TopPos", 0, 3).transform).Set("belowPos", Scene.Child(title, "BelowPos", 0, -3).transform)
                .Set("mask_Img", Scene.Child(title, "Mask").Add<Image>()).Set("top_Img", top.Add<Image>()).Set("below_Img", below.Add<Image>()).Set("title_txt", titleText);

            GameObject music = Scene.Root("StageBGM");
            Music = music.Add<StageBGM>().Set("BGM_Name", "BGM_Adventure");

            // Point 0, where the stage is entered, tells story 4 when due; point 1 leads to the map.
            Points = new[] { Point(0, 8, 1, next, 4), Point(1, 95, -1, "Map") };

            // The talk icon and dialog, which every NPC finds when it starts.
            GameObject icon = Scene.Root("TalkIcon", 0, -20, Scene.UI);
            Icon = icon.Add<TalkIcon>().Set("Info_txt", Scene.Child(icon, "Info").Add<Text>());
            GameObject dialog = Scene.Root("TalkDialog", 0, 0, Scene.UI);
            Dialog = dialog.Add<TalkDialog>().Set("Info_txt", Scene.Child(dialog, "Info").Add<Text>());
            Talker = Npc("Villager", 20);
            StoryTeller = Npc("Elder", 35, 3);
            Melissa = Npc("Melissa", 50);

            // A signpost shown while Progress is under 3.
            Limited = Scene.Root("Signpost", 65, -3);
            Limited.Add<SpriteRenderer>().sprite = new Sprite("Signpost");
            var limit = Limited.Add<ProgressLimit>();
            limit.LimitProgress = 3;
            limit.m_Comparison = ProgressLimit.Comparison.GREATER_THAN;

            GameObject trigger = Scene.Root("DialogueTrigger", 80, -3, Interactable);
            var box = trigger.Add<BoxCollider>();
            box.size = new Vector3(2, 4, 2);
            box.isTrigger = true;
            Trigger = trigger.Add<DialogueTrigger>();
            Trigger.ScriptName = "Stage_" + n;
            Trigger.Label = "Trigger";
            roots.AddRange(new[] { canvas, music, icon, dialog, Limited, trigger });
        }

        /// <summary>A portal on the floor, its trigger off until its first half second has passed; with a story index, it tells that story when due.</summary>
        TeleportPoint Point(int id, float x, int target, string stageName, params int[] stories)
        {
            GameObject go = Scene.Root("TeleportPoint_" + id, x, -3, Interactable);
            BoxCollider2D box = Scene.Box(go, 2, 2, true);
            box.enabled = false;
            var point = go.Add<TeleportPoint>().Set("Box2D", box).Set("targetLayer", (LayerMask)(1 << Scene.Player))
                .Set("IsStory", stories.Length > 0).Set("StoryIndex", new List<int>(stories));
            point.ID = id;
            point.TargetID = target;
            point.StageName = stageName;
            roots.Add(go);
            return point;
        }

        /// <summary>An NPC whose talk script is its name; with story indexes, it tells a due story instead.</summary>
        NPC_Character Npc(string name, float x, params int[] stories)
        {
            GameObject go = Scene.Root(name, x, -3, Interactable);
            Scene.Box(go, 3, 2, true);
            go.Add<SpriteRenderer>().sprite = new Sprite(name);
            var npc = go.Add<NPC_Character>().Set("targetLayer", (LayerMask)(1 << Scene.Player));
            npc.scriptName = name;
            npc.IsStory = stories.Length > 0;
            npc.StoryIndex = new List<int>(stories);
            roots.Add(go);
            return npc;
        }

        /// <summary>The non-boss line with the player's position, and the NPC the talk icon shows over.</summary>
        public string Status()
        {
            Vector3 p = Player.transform.position;
            var target = (NPC_Character)Icon.Get("target");
            string talk = Icon.isActiveAndEnabled && target != null ? " talk=" + target.name : "";
            return $"{NaninovelUI.Status()} player x={p.x:F2} y={p.y:F2}{talk}";
        }
    }
}
