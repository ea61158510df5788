using System.Collections.Generic;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The objects of the Level_3 scene, ShubNiggurath's stage, with their fields as the scene sets them.
    /// </summary>
    public class Level3 : BossLevel
    {
        public ShubNiggurath Boss;
        public List<BreastTower> Towers = new List<BreastTower>();
        public Laser Laser;

        public static Level3 Build()
        {
            var level = new Level3();
            level.BuildStage("Level_3", "26", 3);
            level.BuildBoss();
            level.Finish("Level_3", level.Boss);
            return level;
        }

        /// <summary>A unit with its sprite and animator on a Body child or on itself.</summary>
        static T Unit<T>(GameObject go, float height, bool onBody, int health, RuntimeAnimatorController clips) where T : EnemyUnit
        {
            T unit = Enemy<T>(go, onBody ? Scene.Child(go, "Body") : go, height, health);
            unit.Anim.runtimeAnimatorController = clips;
            unit.curSpeed = 150;
            return unit;
        }

        /// <summary>A minion prefab with its attack area and pool; its clips sound the spawn and end the death clip with DeadOver.</summary>
        T Minion<T, TPool, TAnimation>(GameObject pools, string name, string unitField, RuntimeAnimatorController clips)
            where T : EnemyUnit where TPool : ObjectPool<TPool, T> where TAnimation : MonoBehaviour
        {
            clips.AddEvent(null, null, 0f, "SpwanSE");
            clips.AddEvent("IsDead", true, 0.5f, "DeadOver");
            T unit = Unit<T>(Scene.Root(name, 0, 0, Scene.Enemy), 1, true, 20, clips);
            GameObject area = Scene.Child(unit.Anim.gameObject, "AttackArea", 0, 0, Scene.EnemyAttack);
            Scene.AttackArea(area, 5, Scene.Player, 1, 1);
            unit.Set("AttackArea", area);
            unit.Anim.gameObject.Add<TAnimation>().Set(unitField, unit);
            Scene.Child(pools, name + "Pool").Add<TPool>().Set("Prefab", unit);
            return unit;
        }

        void BuildBoss()
        {
            GameObject shub = Scene.Root("ShubNiggurath", 90, -2.5f, Scene.Enemy);
            GameObject launcher = Scene.Child(shub, "Launcher", 0, 1);
            // What its clips do: the teleport ends its action.
            var clips = new RuntimeAnimatorController();
            clips.AddEvent("IsTransfer", true, 0.5f, "ActionOver");
            ShubNiggurath boss = Boss = Unit<ShubNiggurath>(shub, 3, true, 300, clips);
            boss.Anim.gameObject.Add<ShubNiggurathAnimation>().Set("shubNiggurath", boss);
            // Untouchable until a tower is broken.
            boss.isInvulnerable = true;
            boss.hurtForce = 0;
            boss.faceDir = -1;

            // Two towers of five platforms, one at each side; each platform's death clip drops the tower, then ends.
            foreach (float x in new[] { 96f, 78f })
            {
                GameObject towerObject = Scene.Root("BreastTower", x, -2.5f, Scene.Enemy);
                GameObject terrain = Scene.Child(towerObject, "TerrainHit", 0, -5);
                terrain.Add<SpriteRenderer>().sprite = new Sprite("TerrainHit");
                BreastTower tower = towerObject.Add<BreastTower>();
                var platforms = new List<BreastPlatform>();
                for (int i = 0; i < 5; i++)
                {
                    var platformClips = new RuntimeAnimatorController();
                    platformClips.AddEvent("IsDead", true, 0.1f, "TerrainHitMove");
                    platformClips.AddEvent("IsDead", true, 0.3f, "ActionOver");
                    // The events go to the platform itself, so its animator sits on it.
                    BreastPlatform platform = Unit<BreastPlatform>(Scene.Child(towerObject, "BreastPlatform_" + i, 0, i), 1, false, 30, platformClips);
                    platform.rb2D.isKinematic = true;
                    platform.hurtForce = 0;
                    platforms.Add(platform.Set("breastTower", tower));
                }
                tower.Set("shubNiggurath", boss).Set("Platform_List", platforms).Set("TerrainHit", terrain.transform);
                Towers.Add(tower);
            }

            // The minions, their pools and their summoners.
            GameObject pools = Scene.Root("BreastPools");
            var airClips = new RuntimeAnimatorController();
            airClips.AddEvent("IsMove", true, 0f, "FlySE");
            AirBreast air = Minion<AirBreast, AirBreastPool, AirBreastAnimation>(pools, "AirBreast", "Air_Breast", airClips);
            air.rb2D.isKinematic = true;
            Minion<LandBreast, LandBreastPool, LandBreastAnimation>(pools, "LandBreast", "Land_Breast", new RuntimeAnimatorController());
            var airSummon = Scene.Root("AirBreastSummon").Add<AirBreastSummon>()
                .Set("RangeX", new Vector2(76, 100)).Set("RangeY", new Vector2(0, 2)).Set("AirBreasts", new List<AirBreast>());
            var landSummon = Scene.Root("LandBreastSummon").Add<LandBreastSummon>()
                .Set("RangeX", new Vector2(76, 100)).Set("RangeY", new Vector2(-3, -3)).Set("LandBreasts", new List<LandBreast>());
            foreach (MonoBehaviour summon in new MonoBehaviour[] { airSummon, landSummon })
            {
                summon.Set("shubNiggurath", boss).Set("Target", Player);
            }

            // The laser: a line from the launcher to its target, cut by the ground. Its attack area is a box along
            // the line; the physics stand-in's boxes do not turn, so the box is laid as short boxes along it.
            GameObject laserObject = Scene.Root("Laser", 0, 0, Scene.EnemyAttack);
            GameObject line = Scene.Child(laserObject, "Line");
            GameObject attackArea = Scene.Child(line, "AttackArea");
            for (int i = 0; i < 20; i++)
            {
                Scene.AttackArea(Scene.Child(attackArea, "Part_" + i, 0, (i + 0.5f) / 40), 15, Scene.Player, 0.6f, 1f / 40);
            }
            GameObject laserTarget = Scene.Root("LaserTarget");
            Laser = laserObject.Add<Laser>()
                .Set("shubNiggurath", boss)
                .Set("Target", laserTarget.transform)
                .Set("Line", line.transform)
                .Set("Spawn", Scene.Child(laserObject, "Spawn").transform)
                .Set("Hit", Scene.Child(laserObject, "Hit").transform)
                .Set("SpawnPos", Scene.Child(laserObject, "SpawnPos").transform)
                .Set("obstacleLayer", (LayerMask)(1 << Scene.Ground))
                .Set("AttackArea", attackArea);

            GameObject center = Scene.Root("CenterPos", 86, -2.5f);
            GameObject a = Scene.Root("A_Pos", 70, -4.5f);
            GameObject b = Scene.Root("B_Pos", 102, -4.5f);
            boss.Set("Launcher", launcher.transform)
                .Set("AirBreasts", airSummon)
                .Set("LandBreasts", landSummon)
                .Set("CenterPos", center.transform)
                .Set("A_Pos", a.transform)
                .Set("B_Pos", b.transform)
                .Set("breastTowers", Towers)
                .Set("m_Laser", Laser)
                .Set("LaserTarget", laserTarget.transform);
            roots.AddRange(new[] { shub, pools, airSummon.gameObject, landSummon.gameObject, laserTarget, center, a, b });
        }
    }
}
