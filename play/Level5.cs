using System;
using System.Collections.Generic;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The objects of the Level_5 scene: Nyarlathotep, the mask form that takes its place at half health,
    /// and their attacks, with their fields as the scene sets them.
    /// </summary>
    public class Level5 : BossLevel
    {
        public Nyarlathotep Boss;
        public NyarlathotepMask Mask;
        public readonly List<GlassFloor> GlassFloors = new List<GlassFloor>();
        public readonly List<LightningBallEnemy> Orbs = new List<LightningBallEnemy>();

        public static Level5 Build()
        {
            var level = new Level5();
            level.BuildStage("Level_5", "End", 5);
            // The lightning pillars break the glass floors they pass.
            Physics2D.IgnoreLayerCollision(Scene.Ground, Scene.EnemyAttack, false);
            level.BuildMask();
            level.BuildBoss();
            level.Finish("Level_5", level.Boss);
            return level;
        }

        /// <summary>The status line names the form that is fighting, and where the mask's orbs that are out stand.</summary>
        public override string Status()
        {
            // The first form leaves the stage only when the mask takes its place.
            if (!Boss.gameObject.activeSelf) Fighting = Mask;
            return base.Status().Replace(" boss ", $" boss {Fighting.name} ") + Out("orbs", Orbs);
        }

        void BuildBoss()
        {
            Boss = Unit<Nyarlathotep>("Nyarlathotep", 90, -2.5f, 3, 300, out GameObject body);
            Boss.Launcher = Scene.Child(Boss.gameObject, "Launcher", -1.5f, -1.5f).transform;

            // Lightning struck from above that runs along the floor, the light wave, and the balls it drops in flight.
            var bolts = new List<Floor_Lightning>();
            GameObject boltGroup = Group("Floor_LightningGroup", 4, 5, 1, 2.4f, -2f, (bolt, area) =>
            {
                bolt.Add<FloorLightningAnimtion>();
                Clips(bolt).AddEvent(null, null, 0f, "IdleSE");
                bolts.Add(bolt.Add<Floor_Lightning>().Set("Speed", 6f).Set("Life", 5f).Set("AttackArea", area));
            });
            var balls = new List<Air_LightningBall>();
            GameObject ballGroup = Group("Air_LightningBallGroup", 9, 5, 0.6f, 0.6f, 0, (ball, area) =>
                balls.Add(ball.Add<Air_LightningBall>().Set("Speed", 8f).Set("Life", 2f).Set("AttackArea", area)));
            GameObject wave = Shot(null, "LightWave", 10, 1.5f, 2, 1, out GameObject waveArea);
            wave.Add<LightWaveAnimation>();
            Clips(wave).AddEvent(null, null, 0.5f, "ShootSE");
            Boss.Set("Floor_Lightning", boltGroup.Add<Floor_LightningGroup>().Set("nyarlathotep", Boss).Set("Floor_Lightnings", bolts))
                .Set("Air_LightningBalls", ballGroup.Add<Air_LightningBallGroup>().Set("nyarlathotep", Boss).Set("Air_LightningBalls", balls))
                .Set("Light_Wave", wave.Add<LightWave>().Set("nyarlathotep", Boss).Set("Speed", 8f).Set("Life", 3f).Set("SpwanTime", 0.5f).Set("AttackArea", waveArea))
                .Set("A_Pos", Pos("A_Pos", 78, 0.5f)).Set("B_Pos", Pos("B_Pos", 98, 0.5f)).Set("CenterPos", Pos("CenterPos", 88, 0.5f));
            roots.AddRange(new[] { boltGroup, ballGroup, Boss.gameObject });

            // What its clips do: each attack fires its shot, the flight drops balls, the mask clip ends in the second form.
            var anim = body.Add<NyarlathotepAnimation>().Set("nyarlathotep", Boss).Set("nyarlathotepMask", Mask);
            RuntimeAnimatorController clips = Clips(body);
            clips.AddEvent("IsAttack", true, 0.6f, a => { if (Mode(a) == 0) anim.ShootFloorLightning(); else if (Mode(a) == 2) anim.ShootLightWave(); });
            clips.AddEvent("IsAttack", true, 2.5f, a => { if (Mode(a) == 2) anim.ShootLightWaveOver(); });
            for (int t = 1; t <= 3; t++) clips.AddEvent("IsAttack", true, t, a => { if (Mode(a) == 1) { anim.ShootAirLightningBallSE(); anim.ShootAirLightningBall(); } });
            clips.AddEvent("IsMask", true, 0f, "ChangeToMaskSE");
            clips.AddEvent("IsMask", true, 2f, "TransformOver");
        }

        void BuildMask()
        {
            // Inactive until the first form's transformation ends; the scene leaves its state machine on.
            Mask = Unit<NyarlathotepMask>("NyarlathotepMask", 90, -2.5f, 3, 300, out GameObject body);
            Mask.isEnable = true;

            // Glass floors to stand on, each with a lightning-ball enemy floating nearer the middle, in jumping reach.
            foreach (float x in new[] { 72f, 80f, 92f, 100f })
            {
                GameObject glass = Scene.Root("GlassFloor", x, -1, Scene.Ground);
                Scene.Box(glass, 3, 0.5f, false);
                GameObject glassBody = Scene.Child(glass, "Body");
                Clips(glassBody).AddEvent("IsDead", true, 0.5f, "Hide");
                glassBody.Add<GlassFloorAnimation>().Set("Obj", glass).Set("Anim", glassBody.GetComponent<Animator>());
                GlassFloors.Add(glass.Add<GlassFloor>().Set("Anim", glassBody.GetComponent<Animator>()));

                var orb = Unit<LightningBallEnemy>("LightningBallEnemy", x < 86 ? x + 4 : x - 4, 1, 1, 20, out GameObject orbBody).Set("nyarlathotepMask", Mask);
                orb.rb2D.isKinematic = true;
                orbBody.Add<LightningBallEnemyAnimation>();
                orbBody.Add<AnimationStateListen>();
                RuntimeAnimatorController orbClips = Clips(orbBody);
                orbClips.AddEvent(null, null, 0f, "IdleSE");
                orbClips.AddEvent("IsDead", true, 0f, "DeadSE");
                orbClips.AddEvent("IsDead", true, 1f, "DeadOver");
                Orbs.Add(orb);
            }
            GameObject orbGroup = Scene.Root("LightningBallEnemyGroup");
            GameObject bullet = Shot(null, "LightningBullet", 5, 0.5f, 0.5f, 0, out GameObject bulletArea);
            GameObject pools = Scene.Root("Level5Pools");
            Scene.Child(pools, "LightningBulletPool").Add<LightningBulletPool>().Set("Prefab", bullet.Add<LightningBullet>().Set("Speed", 5f).Set("Life", 3f).Set("AttackArea", bulletArea));
            Scene.Child(pools, "LightningLaserPointPool").Add<LightningLaserPointPool>().Set("Prefab", LaserPoint());

            // Two pillars that run from the mask along the floor both ways; the aimed laser starts from the mask.
            var pillars = new List<LightningPillar>();
            GameObject pillarGroup = Group("LightningPillarGroup", 2, 10, 1, 3.5f, 0, (pillar, area) =>
            {
                area.Add<FloorAttack>().Set("targetLayer", (LayerMask)(1 << Scene.Ground));
                pillars.Add(pillar.Add<LightningPillar>().Set("Speed", 8f).Set("Life", 2.5f).Set("AttackArea", area));
            });
            pillarGroup.transform.position = new Vector3(86, -2.25f, 0);
            GameObject spawnPoint = Scene.Child(Mask.gameObject, "LaserSpawnPoint");
            spawnPoint.SetActive(false);
            GameObject laser = Scene.Root("LightningLaser");
            roots.AddRange(new[] { orbGroup, pools, pillarGroup, laser });

            GameObject attackArea = Scene.Child(body, "AttackArea", 0, 0, Scene.EnemyAttack);
            Scene.AttackArea(attackArea, 15, Scene.Player, 2, 3);
            attackArea.SetActive(false);
            Mask.Set("GlassFloors", GlassFloors).Set("LightningPillars", pillarGroup.Add<LightningPillarGroup>().Set("LightningPillars", pillars))
                .Set("LightningBallEnemys", orbGroup.Add<LightningBallEnemyGroup>().Set("LightningBallEnemys", Orbs).Set("Timer", 30f))
                .Set("m_LightningLaser", laser.Add<LightningLaser>().Set("nyarlathotepMask", Mask).Set("Player", Player)
                    .Set("SpawnPoint", spawnPoint.transform).Set("LightningLaser_Point", LaserPoint()))
                .Set("A_Pos", Pos("Mask_A_Pos", 74, -2.5f)).Set("B_Pos", Pos("Mask_B_Pos", 98, -2.5f)).Set("CenterPos", Pos("Mask_CenterPos", 86, 1.5f));

            // What its clips do: each attack fires its attack, the skill sweeps the stage with the body's attack area, the death clip ends with the body gone.
            var anim = body.Add<Nyarlathotep_MaskAnimation>().Set("nyarlathotepMask", Mask).Set("AttackArea", attackArea);
            body.Add<AnimationStateListen>();
            RuntimeAnimatorController clips = Clips(body);
            clips.AddEvent("IsAttack", true, 0f, a => { if (Mode(a) == 0) anim.Attack_A_Start_SE(); });
            clips.AddEvent("IsAttack", true, 0.8f, a =>
            {
                if (Mode(a) == 0) anim.ShootLightningPillar();
                else if (Mode(a) == 1) anim.ShootLightningBallEenemy();
                else anim.ShootLightningLaser();
            });
            clips.AddEvent("IsSkill", true, 0f, "SkillSE");
            clips.AddEvent("IsSkill", true, 0.5f, "SkillMove");
            clips.AddEvent("IsSkill", true, 0.5f, a => anim.ShowAttackArea());
            clips.AddEvent("IsSkill", false, 0f, a => anim.HideAttackArea());
            clips.AddEvent("IsDead", true, 2f, "DeadOver");
        }

        static int Mode(Animator animator) => animator.GetInteger("AttackMode");

        /// <summary>The object's animator (added if missing), with a controller for its clips' events.</summary>
        static RuntimeAnimatorController Clips(GameObject go)
        {
            Animator animator = go.GetComponent<Animator>() ?? go.Add<Animator>();
            return animator.runtimeAnimatorController = new RuntimeAnimatorController();
        }

        Transform Pos(string name, float x, float y)
        {
            GameObject pos = Scene.Root(name, x, y);
            roots.Add(pos);
            return pos.transform;
        }

        /// <summary>A unit of the stage, left inactive, with its body, its animator and the fields the scene sets on each.</summary>
        static T Unit<T>(string name, float x, float y, float height, int health, out GameObject body) where T : EnemyUnit
        {
            GameObject go = Scene.Root(name, x, y, Scene.Enemy);
            body = Scene.Child(go, "Body");
            T unit = Enemy<T>(go, body, height, health);
            unit.hurtForce = 0;
            return unit;
        }

        /// <summary>A root holding a number of shots.</summary>
        static GameObject Group(string name, int count, int damage, float width, float height, float y, Action<GameObject, GameObject> shot)
        {
            GameObject group = Scene.Root(name);
            for (int i = 0; i < count; i++)
            {
                shot(Shot(group, name.Replace("Group", ""), damage, width, height, y, out GameObject area), area);
            }
            return group;
        }

        /// <summary>A shot, not in play until fired, with its attack area (off) at height y.</summary>
        static GameObject Shot(GameObject parent, string name, int damage, float width, float height, float y, out GameObject area)
        {
            GameObject go = parent == null ? Scene.Root(name, 0, 0, Scene.EnemyAttack) : Scene.Child(parent, name, 0, 0, Scene.EnemyAttack);
            go.SetActive(false);
            area = Scene.Child(go, "AttackArea", 0, y);
            Scene.AttackArea(area, damage, Scene.Player, width, height);
            area.SetActive(false);
            return go;
        }

        /// <summary>A laser segment: the aim line (half a unit long, stretched to the hit), the beam on it with its attack
        /// area in twenty boxes along it, and the marks at both ends.</summary>
        static LightningLaserPoint LaserPoint()
        {
            GameObject point = Scene.Root("LightningLaserPoint", 0, 0, Scene.EnemyAttack);
            GameObject line = Scene.Child(point, "Line");
            GameObject shootLine = Scene.Child(line, "ShootLine");
            GameObject area = Scene.Child(shootLine, "AttackArea");
            for (int i = 0; i < 20; i++) Scene.Box(area, 0.6f, 0.025f, true, 0, 0.0125f + i * 0.025f);
            area.Add<Attack>().Set("damage", 10).Set("targetLayer", (LayerMask)(1 << Scene.Player));
            shootLine.SetActive(false);
            var segment = point.Add<LightningLaserPoint>().Set("obstacleLayer", (LayerMask)(1 << Scene.Ground)).Set("AttackArea", area);
            segment.Line = line.Add<SpriteRenderer>();
            segment.ShootLine = shootLine;
            segment.TargetPos = Scene.Child(point, "TargetPos").Add<SpriteRenderer>();
            segment.ShootPos = Scene.Child(point, "ShootPos");
            segment.ShootPos.SetActive(false);
            segment.Max_Index = 2;
            return segment;
        }
    }
}
