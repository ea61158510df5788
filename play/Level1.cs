/*
 * Builds Cthulhu's boss stage in the same order as the other levels: BuildStage, then BuildBoss,
 * then Finish. BuildBoss adds a ceiling, Cthulhu, the wave and three tentacles it summons, and
 * pools for fish, pillars and bubbles. Unit gives each of these its own kinematic body, renderer
 * and animator. ListenedArea gives each a hidden attack area that AnimationStateListen is handed.
 * Prefabs and the tentacle group stay out of roots, so Finish leaves them inactive.
 */
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The objects of the Level_1 scene, Cthulhu's stage, with their fields as the scene sets them.
    /// </summary>
    public class Level1 : BossLevel
    {
        public Cthulhu Boss;
        public GameObject Wave;
        public GameObject Tentacles;

        public static Level1 Build()
        {
            var level = new Level1();
            // The result page gets "11" as the win story and 1 as the boss progress.
            level.BuildStage("Level_1", "11", 1);
            level.BuildBoss();
            level.Finish("Level_1", level.Boss);
            return level;
        }

        /// <summary>An enemy with a kinematic body, a renderer and an animator playing the given clips.</summary>
        static T Unit<T>(GameObject go, int health, RuntimeAnimatorController clips) where T : EnemyUnit
        {
            var unit = go.Add<T>();
            unit.rb2D = go.Add<Rigidbody2D>();
            // Kinematic, so gravity and collisions do not move the body; only the health, hurt
            // force and attack layer are set here, not the ground check.
            unit.rb2D.isKinematic = true;
            unit.m_Render = go.Add<SpriteRenderer>();
            unit.Anim = go.Add<Animator>();
            unit.Anim.runtimeAnimatorController = clips;
            unit.physicsCheck = go.GetComponent<PhysicsCheck>();
            unit.maxHealth = unit.currentHealth = health;
            unit.hurtForce = 0;
            unit.attackLayer = 1 << Scene.Player;
            return unit;
        }

        /// <summary>A hidden attack area that the clips show through AnimationStateListen.</summary>
        static void ListenedArea(GameObject go, int damage, float width, float height, float x = 0)
        {
            // The area's x offset lets a tentacle's area sit on the side it faces.
            GameObject area = Scene.Child(go, "AttackArea", x, 0, Scene.EnemyAttack);
            Scene.AttackArea(area, damage, Scene.Player, width, height);
            area.SetActive(false);
            go.Add<AnimationStateListen>().Set("AttackArea", area);
        }

        void BuildBoss()
        {
            // A ceiling closes the stage, so bubbles bounce within it.
            GameObject ceiling = Scene.Root("Ceiling", 50, 7, Scene.Ground);
            // The ceiling is on the Ground layer, which is the bubbles' wallLayer below.
            Scene.Box(ceiling, 120, 2, false);
            roots.Add(ceiling);

            // What Cthulhu's clips do: the charge sounds and hurts, and the death clip clears the
            // summons and ends with the body gone.
            var clips = new RuntimeAnimatorController();
            clips.AddEvent("Cthulhu_Attack", true, 0f, "Attack_C_SE");
            // The charge's area is shown when Cthulhu_Attack turns on and hidden when it turns
            // off.
            clips.AddEvent("Cthulhu_Attack", true, 0f, "ShowAttackArea");
            clips.AddEvent("Cthulhu_Attack", false, 0f, "HideAttackArea");
            // Death takes back the wave and stops the current action at once, then DeadOver fires
            // at 1.5 seconds.
            clips.AddEvent("IsDead", true, 0f, "UnSummonWave");
            clips.AddEvent("IsDead", true, 0f, "StopAction");
            clips.AddEvent("IsDead", true, 1.5f, "DeadOver");
            GameObject cthulhu = Scene.Root("Cthulhu", 92, -2, Scene.Enemy);
            Scene.Box(cthulhu, 3, 4, true);
            // Cthulhu has 1200 health.
            Boss = Unit<Cthulhu>(cthulhu, 1200, clips);
            Boss.invulnerabilityDuration = 0.25f;
            Boss.faceDir = -1;
            cthulhu.Add<CthulhuAniamtion>();
            cthulhu.Add<Locomotion>();
            ListenedArea(cthulhu, 15, 4, 4);
            GameObject launcher = Scene.Child(cthulhu, "Launcher", -1.5f, 1.5f);

            // The wave rises from under the floor, and the tentacles come up out of it.
            Wave = Scene.Root("Wave", 85, -5);
            // The wave starts at y -5, below the floor the other objects stand on at -3.
            Wave.Add<SpriteRenderer>();
            Tentacles = Scene.Root("Tentacles");
            var tentacleClips = new RuntimeAnimatorController();
            // One AnimationFinish serves all three tentacles; 0.8 seconds into IsAttack it gets
            // the animator that fired the event.
            var finish = new AnimationFinish();
            tentacleClips.AddEvent(null, null, 0.5f, "SetEnable");
            tentacleClips.AddEvent("IsAttack", true, 0f, "Tentacle_SE");
            tentacleClips.AddEvent("IsAttack", true, 0.4f, "ShowAttackArea");
            tentacleClips.AddEvent("IsAttack", true, 0.7f, "HideAttackArea");
            tentacleClips.AddEvent("IsAttack", true, 0.8f, a => finish.OnStateExit(a, default, 0));
            for (int i = 0; i < 3; i++)
            {
                // Tentacles stand at x 74, 80 and 86.
                GameObject tentacle = Scene.Child(Tentacles, "Tentacle_" + i, 74 + 6 * i, -3, Scene.Enemy);
                var unit = Unit<Tentacle>(tentacle, 1, tentacleClips);
                // Facing alternates: tentacles 0 and 2 get -1, tentacle 1 gets 1.
                unit.faceDir = i % 2 == 0 ? -1 : 1;
                unit.detectionDistance = 3;
                tentacle.Add<CthulhuTentacleAnimation>();
                // The area sits 1.5 to the facing side, so tentacle 1's is at +1.5 and the others'
                // at -1.5.
                ListenedArea(tentacle, 10, 1.5f, 3, unit.faceDir * 1.5f);
            }
            // Tentacles is kept out of roots, so it stays inactive until Cthulhu uses it as
            // Skill_Obj; the wave is activated with the scene.
            roots.AddRange(new[] { cthulhu, Wave });
            Boss.Set("Launcher", launcher.transform).Set("Summon_Obj", Wave).Set("Skill_Obj", Tentacles);

            // The pools and their prefabs: fish that dive and raise pillars where they land, and bubbles.
            GameObject pools = Scene.Root("CthulhuPools");
            var fishClips = new RuntimeAnimatorController();
            // A fish ends its transfer action 0.3 seconds in.
            fishClips.AddEvent("IsTransfer", true, 0.3f, "ActionOver");
            GameObject fish = Scene.Root("Fish", 0, 0, Scene.EnemyAttack);
            // A fish has 1 health, moves at speed 8 and hits the player for 10.
            Unit<Fish>(fish, 1, fishClips).Set("Speed", 8f);
            fish.Add<AnimationStateListen>();
            Scene.AttackArea(fish, 10, Scene.Player, 0.8f, 0.8f);
            Scene.Child(pools, "FishPool").Add<FishPool>().Set("Prefab", fish.GetComponent<Fish>());

            var pillarClips = new RuntimeAnimatorController();
            // A pillar's area is live for the first 0.3 seconds of its clip; death hides the
            // pillar.
            pillarClips.AddEvent(null, null, 0f, "ShowAttackArea");
            pillarClips.AddEvent(null, null, 0.3f, "HideAttackArea");
            pillarClips.AddEvent("IsDead", true, 0f, "Hide");
            // On the Enemy layer with 10 health, so a pillar can be hit and destroyed.
            GameObject pillar = Scene.Root("Pillar", 0, 0, Scene.Enemy);
            Scene.Box(pillar, 1, 4, true);
            Unit<Pillar>(pillar, 10, pillarClips);
            ListenedArea(pillar, 10, 1, 4);
            Scene.Child(pools, "PillarPool").Add<PillarPool>().Set("Prefab", pillar.GetComponent<Pillar>());

            GameObject bubble = Scene.Root("Bubble", 0, 0, Scene.EnemyAttack);
            Scene.Box(bubble, 1, 1, true);
            bubble.Add<SpriteRenderer>();
            bubble.Add<Bubble>().Set("m_Enemy", Boss).Set("Speed", 4f).Set("Damage", 10).Set("Anim", bubble.Add<Animator>())
                .Set("wallLayer", (LayerMask)(1 << Scene.Ground)).Set("targetLayer", (LayerMask)(1 << Scene.Player)).checkRaduis = 0.5f;
            Scene.Child(pools, "BubblePool").Add<BubblePool>().Set("Prefab", bubble.GetComponent<Bubble>());
            // Only the pools are added to roots; the fish, pillar and bubble prefabs stay
            // inactive.
            roots.Add(pools);
        }
    }
}
