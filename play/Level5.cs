using System.Collections.Generic;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The objects of the Level_5 scene: Nyarlathotep, its mask form that takes its place at half
    /// health, and their attacks, with their fields as the scene sets them.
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

        /// <summary>The status line names the form that is fighting.</summary>
        public override string Status()
        {
            if (Mask.gameObject.activeSelf) Fighting = Mask;
            return base.Status().Replace(" boss ", $" boss {Fighting.name} ");
        }

        void BuildBoss()
        {
            Boss = Unit<Nyarlathotep>("Nyarlathotep", 90, -2.5f, 3, 300, out GameObject body);
            GameObject launcher = Scene.Child(Boss.gameObject, "Launcher", -1.5f, -1.5f);
            Boss.Launcher = launcher.transform;

            // Lightning struck down from above that then runs along the floor; the light wave; the balls it drops in flight.
            GameObject floorGroup = Scene.Root("Floor_LightningGroup");
            var bolts = new List<Floor_Lightning>();
            var boltClips = new RuntimeAnimatorController();
            boltClips.AddEvent(null, null, 0f, "IdleSE");
            for (int i = 0; i < 4; i++)
            {
                GameObject bolt = Shot(floorGroup, "Floor_Lightning", 10, 1, 3.2f, -1.6f, out GameObject area);
                bolt.Add<Animator>().runtimeAnimatorController = boltClips;
                bolt.Add<FloorLightningAnimtion>();
                bolts.Add(bolt.Add<Floor_Lightning>().Set("Speed", 6f).Set("Life", 5f).Set("AttackArea", area));
            }
            floorGroup.Add<Floor_LightningGroup>().Set("nyarlathotep", Boss).Set("Floor_Lightnings", bolts);

            GameObject wave = Shot(null, "LightWave", 15, 1.5f, 2, 1, out GameObject waveArea);
            var waveClips = new RuntimeAnimatorController();
            waveClips.AddEvent(null, null, 0.5f, "ShootSE");
            wave.Add<Animator>().runtimeAnimatorController = waveClips;
            wave.Add<LightWaveAnimation>();
            var lightWave = wave.Add<LightWave>().Set("nyarlathotep", Boss).Set("Speed", 8f).Set("Life", 3f).Set("SpwanTime", 0.5f).Set("AttackArea", waveArea);

            GameObject ballGroup = Scene.Root("Air_LightningBallGroup");
            var balls = new List<Air_LightningBall>();
            for (int i = 0; i < 9; i++)
            {
                GameObject ball = Shot(ballGroup, "Air_LightningBall", 10, 0.6f, 0.6f, 0, out GameObject area);
                balls.Add(ball.Add<Air_LightningBall>().Set("Speed", 8f).Set("Life", 2f).Set("AttackArea", area));
            }
            var ballShooter = ballGroup.Add<Air_LightningBallGroup>().Set("nyarlathotep", Boss).Set("Air_LightningBalls", balls);

            GameObject aPos = Scene.Root("A_Pos", 78, 0.5f), bPos = Scene.Root("B_Pos", 98, 0.5f), center = Scene.Root("CenterPos", 88, 0.5f);
            Boss.Set("Floor_Lightning", floorGroup.GetComponent<Floor_LightningGroup>()).Set("Light_Wave", lightWave).Set("Air_LightningBalls", ballShooter)
                .Set("A_Pos", aPos.transform).Set("B_Pos", bPos.transform).Set("CenterPos", center.transform);
            roots.AddRange(new[] { floorGroup, ballGroup, aPos, bPos, center, Boss.gameObject });

            // What its clips do: each attack clip fires its shot, the flight drops balls, and the mask clip ends in the second form.
            var anim = body.Add<NyarlathotepAnimation>().Set("nyarlathotep", Boss).Set("nyarlathotepMask", Mask);
            var clips = new RuntimeAnimatorController();
            clips.AddEvent("IsAttack", true, 0.6f, a => { if (a.GetInteger("AttackMode") == 0) anim.ShootFloorLightning(); else if (a.GetInteger("AttackMode") == 2) anim.ShootLightWave(); });
            clips.AddEvent("IsAttack", true, 2.5f, a => { if (a.GetInteger("AttackMode") == 2) anim.ShootLightWaveOver(); });
            foreach (float t in new[] { 1f, 2f, 3f })
            {
                clips.AddEvent("IsAttack", true, t, a => { if (a.GetInteger("AttackMode") == 1) { anim.ShootAirLightningBallSE(); anim.ShootAirLightningBall(); } });
            }
            clips.AddEvent("IsMask", true, 0f, "ChangeToMaskSE");
            clips.AddEvent("IsMask", true, 2f, "TransformOver");
            Boss.Anim.runtimeAnimatorController = clips;
        }

        void BuildMask()
        {
            // Inactive until the first form's transformation ends; its state machine is switched on in the scene.
            Mask = Unit<NyarlathotepMask>("NyarlathotepMask", 90, -2.5f, 3, 300, out GameObject body);
            Mask.isEnable = true;
            GameObject aPos = Scene.Root("Mask_A_Pos", 74, -2.5f), bPos = Scene.Root("Mask_B_Pos", 98, -2.5f), center = Scene.Root("Mask_CenterPos", 86, 1.5f);
            roots.AddRange(new[] { aPos, bPos, center });

            // Glass floors to stand on, and a lightning-ball enemy floating beside each, in jumping reach.
            var glassClips = new RuntimeAnimatorController();
            glassClips.AddEvent("IsDead", true, 0.5f, "Hide");
            var orbClips = new RuntimeAnimatorController();
            orbClips.AddEvent(null, null, 0f, "IdleSE");
            orbClips.AddEvent("IsDead", true, 0f, "DeadSE");
            orbClips.AddEvent("IsDead", true, 1f, "DeadOver");
            foreach (float x in new[] { 74f, 80f, 92f, 98f })
            {
                GameObject glass = Scene.Root("GlassFloor", x, -1, Scene.Ground);
                Scene.Box(glass, 3, 0.5f, false);
                GameObject glassBody = Scene.Child(glass, "Body");
                var glassAnimator = glassBody.Add<Animator>();
                glassAnimator.runtimeAnimatorController = glassClips;
                glassBody.Add<GlassFloorAnimation>().Set("Obj", glass).Set("Anim", glassAnimator);
                GlassFloors.Add(glass.Add<GlassFloor>().Set("Anim", glassAnimator));

                var orb = Unit<LightningBallEnemy>("LightningBallEnemy", x - 3, 1, 1, 20, out GameObject orbBody);
                orb.rb2D.isKinematic = true;
                orb.Set("nyarlathotepMask", Mask).Anim.runtimeAnimatorController = orbClips;
                orbBody.Add<LightningBallEnemyAnimation>();
                orbBody.Add<AnimationStateListen>();
                Orbs.Add(orb);
            }
            GameObject orbGroup = Scene.Root("LightningBallEnemyGroup");
            var orbs = orbGroup.Add<LightningBallEnemyGroup>().Set("LightningBallEnemys", Orbs).Set("Timer", 30f);

            GameObject bullet = Shot(null, "LightningBullet", 8, 0.5f, 0.5f, 0, out GameObject bulletArea);
            bullet.Add<LightningBullet>().Set("Speed", 5f).Set("Life", 3f).Set("AttackArea", bulletArea);
            GameObject pools = Scene.Root("Level5Pools");
            Scene.Child(pools, "LightningBulletPool").Add<LightningBulletPool>().Set("Prefab", bullet.GetComponent<LightningBullet>());
            Scene.Child(pools, "LightningLaserPointPool").Add<LightningLaserPointPool>().Set("Prefab", LaserPoint());

            // Two pillars that run from the mask along the floor both ways, breaking the glass.
            GameObject pillarGroup = Scene.Root("LightningPillarGroup", 86, -2.25f);
            var pillars = new List<LightningPillar>();
            foreach (int dir in new[] { 1, -1 })
            {
                GameObject pillar = Shot(pillarGroup, "LightningPillar", 15, 1, 3.5f, 0, out GameObject area);
                area.Add<FloorAttack>().Set("targetLayer", (LayerMask)(1 << Scene.Ground));
                pillars.Add(pillar.Add<LightningPillar>().Set("Speed", 8f).Set("Life", 2.5f).Set("AttackArea", area));
            }
            var pillarShooter = pillarGroup.Add<LightningPillarGroup>().Set("LightningPillars", pillars);

            GameObject spawnPoint = Scene.Child(Mask.gameObject, "LaserSpawnPoint");
            spawnPoint.SetActive(false);
            GameObject laser = Scene.Root("LightningLaser");
            var laserShooter = laser.Add<LightningLaser>().Set("nyarlathotepMask", Mask).Set("Player", Player)
                .Set("SpawnPoint", spawnPoint.transform).Set("LightningLaser_Point", LaserPoint());
            roots.AddRange(new[] { orbGroup, pools, pillarGroup, laser });

            GameObject attackArea = Scene.Child(body, "AttackArea", 0, 0, Scene.EnemyAttack);
            Scene.AttackArea(attackArea, 15, Scene.Player, 2, 3);
            attackArea.SetActive(false);
            Mask.Set("GlassFloors", GlassFloors).Set("LightningPillars", pillarShooter).Set("LightningBallEnemys", orbs).Set("m_LightningLaser", laserShooter)
                .Set("A_Pos", aPos.transform).Set("B_Pos", bPos.transform).Set("CenterPos", center.transform);

            // What its clips do: each attack clip fires its attack, the skill sweeps the stage with the body's attack area, the death clip ends with the body gone.
            var anim = body.Add<Nyarlathotep_MaskAnimation>().Set("nyarlathotepMask", Mask).Set("AttackArea", attackArea);
            body.Add<AnimationStateListen>();
            var clips = new RuntimeAnimatorController();
            clips.AddEvent("IsAttack", true, 0f, a => { if (a.GetInteger("AttackMode") == 0) anim.Attack_A_Start_SE(); });
            clips.AddEvent("IsAttack", true, 0.8f, a =>
            {
                if (a.GetInteger("AttackMode") == 0) anim.ShootLightningPillar();
                else if (a.GetInteger("AttackMode") == 1) anim.ShootLightningBallEenemy();
                else anim.ShootLightningLaser();
            });
            clips.AddEvent("IsSkill", true, 0f, "SkillSE");
            clips.AddEvent("IsSkill", true, 0.5f, "SkillMove");
            clips.AddEvent("IsSkill", true, 0.5f, a => anim.ShowAttackArea());
            clips.AddEvent("IsSkill", false, 0f, a => anim.HideAttackArea());
            clips.AddEvent("IsDead", true, 2f, "DeadOver");
            Mask.Anim.runtimeAnimatorController = clips;
        }

        /// <summary>A unit of the stage (left inactive) with its body and the fields the scene sets on each.</summary>
        static T Unit<T>(string name, float x, float y, float height, int health, out GameObject body) where T : EnemyUnit
        {
            GameObject go = Scene.Root(name, x, y, Scene.Enemy);
            var rb = go.Add<Rigidbody2D>();
            rb.gravityScale = 3;
            Scene.Box(go, System.Math.Min(height, 2), height, false);
            body = Scene.Child(go, "Body");
            T unit = go.Add<T>();
            unit.rb2D = rb;
            unit.m_Render = body.Add<SpriteRenderer>();
            unit.Anim = body.Add<Animator>();
            unit.physicsCheck = go.GetComponent<PhysicsCheck>();
            unit.physicsCheck.bottomOffset = new Vector2(0, -height / 2);
            unit.physicsCheck.checkRaduis = 0.2f;
            unit.physicsCheck.groundLayer = 1 << Scene.Ground;
            unit.maxHealth = unit.currentHealth = health;
            unit.invulnerabilityDuration = 0.25f;
            unit.hurtForce = 0;
            unit.faceDir = -1;
            unit.attackLayer = 1 << Scene.Player;
            return unit;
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

        /// <summary>One segment of the laser: the aim line (half a unit long, stretched to the hit), the beam on it with its
        /// attack area in twenty boxes along it, and the marks at both ends.</summary>
        static LightningLaserPoint LaserPoint()
        {
            GameObject point = Scene.Root("LightningLaserPoint", 0, 0, Scene.EnemyAttack);
            GameObject line = Scene.Child(point, "Line");
            GameObject shootLine = Scene.Child(line, "ShootLine");
            GameObject area = Scene.Child(shootLine, "AttackArea");
            for (int i = 0; i < 20; i++) Scene.Box(area, 0.6f, 0.025f, true, 0, 0.0125f + i * 0.025f);
            area.Add<Attack>().Set("damage", 15).Set("targetLayer", (LayerMask)(1 << Scene.Player));
            shootLine.SetActive(false);
            GameObject shootPos = Scene.Child(point, "ShootPos");
            shootPos.SetActive(false);
            var segment = point.Add<LightningLaserPoint>().Set("obstacleLayer", (LayerMask)(1 << Scene.Ground)).Set("AttackArea", area);
            segment.Line = line.Add<SpriteRenderer>();
            segment.ShootLine = shootLine;
            segment.TargetPos = Scene.Child(point, "TargetPos").Add<SpriteRenderer>();
            segment.ShootPos = shootPos;
            segment.Max_Index = 2;
            return segment;
        }
    }
}
