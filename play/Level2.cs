using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The objects of the Level_2 scene, Ithaqua's stage, with their fields as the scene sets them.
    /// </summary>
    public class Level2 : BossLevel
    {
        public Ithaqua Boss;
        public List<IthaquaClone> Clones = new List<IthaquaClone>();
        public Snowball Snowball;
        public Transform CenterPos;

        readonly PhysicsMaterial2D snow = new PhysicsMaterial2D { name = "Snow", friction = 1 };

        public static Level2 Build()
        {
            var level = new Level2();
            level.BuildStage("Level_2", "21", 2);
            level.BuildBoss();
            level.Finish("Level_2", level.Boss);
            return level;
        }

        /// <summary>Level_0's line, with where the clones that are out stand.</summary>
        public override string Status()
        {
            var clones = Clones.Where(c => c.gameObject.activeSelf && !c.isDead).Select(c => c.transform.position.x.ToString("F2"));
            return base.Status() + (clones.Any() ? " clones x=" + string.Join(",", clones) : "");
        }

        /// <summary>An event of one attack's clip: the attack state plays the clip of the mode set before it.</summary>
        static void OnMode(RuntimeAnimatorController clips, int mode, float time, Action<Animator> action) =>
            clips.AddEvent("IsAttack", true, time, a => { if (a.GetInteger("AttackMode") == mode) action(a); });

        /// <summary>Ithaqua or a clone: a body with renderer, animator and attack area, a trail and a physics check.</summary>
        T Unit<T>(GameObject root, int health, int damage, out GameObject attackArea) where T : EnemyUnit
        {
            var rb = root.Add<Rigidbody2D>();
            rb.gravityScale = 2.5f;
            rb.mass = 1.5f;
            rb.sharedMaterial = snow;
            Scene.Box(root, 1.2f, 3, false);
            GameObject body = Scene.Child(root, "Body");
            var renderer = body.Add<SpriteRenderer>();
            renderer.sprite = new Sprite(root.name);
            var animator = body.Add<Animator>();
            attackArea = Scene.Child(body, "AttackArea", 0, 0, Scene.EnemyAttack);
            Scene.AttackArea(attackArea, damage, Scene.Player, 2.5f, 3f, -1f);
            attackArea.SetActive(false);
            var trail = root.Add<TrailRenderer>();
            trail.Target = renderer;
            trail.enabled = false;

            T unit = root.Add<T>();
            var check = root.GetComponent<PhysicsCheck>();
            check.bottomOffset = new Vector2(0, -1.5f);
            check.checkRaduis = 0.2f;
            check.groundLayer = 1 << Scene.Ground;
            unit.rb2D = rb;
            unit.m_Render = renderer;
            unit.Anim = animator;
            unit.physicsCheck = check;
            unit.maxHealth = unit.currentHealth = health;
            unit.invulnerabilityDuration = 0.25f;
            unit.hurtForce = 0;
            unit.rushForce = 8;
            unit.faceDir = -1;
            unit.attackLayer = 1 << Scene.Player;
            return unit.Set("trailRenderer", trail).Set("AttackArea", attackArea);
        }

        void BuildBoss()
        {
            // The arena is closed above, under the camera's top edge.
            GameObject ceiling = Scene.Root("Ceiling", 51, 9, Scene.Ground);
            Scene.Box(ceiling, 106, 2, false);
            roots.Add(ceiling);

            // Arrows: Ithaqua's single shots and the snowball's volleys.
            GameObject arrowPrefab = Scene.Root("Arrow", 0, 0, Scene.EnemyAttack);
            arrowPrefab.Add<SpriteRenderer>();
            arrowPrefab.Add<Arrow>().Set("Speed", 8f).Set("Life", 5f);
            Scene.AttackArea(arrowPrefab, 10, Scene.Player, 0.6f, 0.6f);
            GameObject arrowPool = Scene.Root("ArrowPool");
            arrowPool.Add<ArrowPool>().Set("Prefab", arrowPrefab.GetComponent<Arrow>());
            GameObject center = Scene.Root("CenterPos", 88, 0.5f);
            CenterPos = center.transform;
            roots.AddRange(new[] { arrowPool, center });
            var spawnPoints = new List<Transform>();
            foreach (float x in new[] { 74f, 78f, 96f, 100f, 72f, 76f, 80f, 94f, 97f, 100f })
            {
                GameObject point = Scene.Root("SpwanPos", x, -2.5f);
                spawnPoints.Add(point.transform);
                roots.Add(point);
            }

            // The snowball hangs above the arena out of reach and is summoned when a weak spell ends.
            GameObject snowball = Scene.Root("Snowball", 80, 1.5f, Scene.Enemy);
            snowball.Add<SpriteRenderer>().sprite = new Sprite("Snowball");
            Snowball = snowball.Add<Snowball>();
            Snowball.Anim = snowball.Add<Animator>();
            Snowball.isEnable = true;

            GameObject ithaqua = Scene.Root("Ithaqua", 92, -2.5f, Scene.Enemy);
            GameObject launcher = Scene.Child(ithaqua, "Launcher", 0, -0.5f);
            Boss = Unit<Ithaqua>(ithaqua, 400, 15, out GameObject attackArea);
            GameObject body = Boss.Anim.gameObject;
            var relay = body.Add<IthaquaAnimation>().Set("ithaqua", Boss).Set("AttackArea", attackArea);
            body.Add<AnimationStateListen>().Set("AttackArea", attackArea);

            // Its clones wait outside the scene's active objects until the skill spawns them.
            var cloneClips = new RuntimeAnimatorController();
            for (int i = 0; i < 6; i++)
            {
                GameObject cloneObject = Scene.Root("IthaquaClone_" + i, 0, 0, Scene.Enemy);
                IthaquaClone clone = Unit<IthaquaClone>(cloneObject, 20, 10, out GameObject cloneArea);
                clone.Set("ithaqua", Boss);
                clone.target = Player;
                clone.Anim.runtimeAnimatorController = cloneClips;
                clone.Anim.gameObject.Add<IthaquaCloneAnimation>().Set("ithaqua", clone).Set("AttackArea", cloneArea);
                clone.Anim.gameObject.Add<AnimationStateListen>().Set("AttackArea", cloneArea);
                Clones.Add(clone);
            }
            Boss.Set("Launcher", launcher.transform)
                .Set("Summon_Obj", snowball)
                .Set("IthaquaClones", Clones)
                .Set("CenterPos", CenterPos)
                .Set("SpwanPos_List", spawnPoints);

            // What a clone's clips do: a slash lunges with the area out, a thrust runs until it ends
            // itself; the death clip ends the move, then the body goes.
            IthaquaCloneAnimation CloneRelay(Animator a) => a.GetComponent<IthaquaCloneAnimation>();
            OnMode(cloneClips, 0, 0.4f, a => CloneRelay(a).Rush());
            OnMode(cloneClips, 0, 0.7f, a => CloneRelay(a).HideAttackArea());
            OnMode(cloneClips, 0, 1.0f, a => CloneRelay(a).ActionOver());
            OnMode(cloneClips, 1, 0.5f, a => CloneRelay(a).Thrust());
            cloneClips.AddEvent("IsDead", true, 0.5f, "ActionOver");
            cloneClips.AddEvent("IsDead", true, 1.0f, "DeadOver");

            // What Ithaqua's clips do. Five slashes, each a lunge, the last one standing; a thrust that
            // ends itself; a jump onto the player ending in a slash; a dodge back before the shot. The
            // other clips end the move as they leave (AnimationFinish); the death clip ends with the body gone.
            var finish = new AnimationFinish();
            var clips = new RuntimeAnimatorController();
            var slashSE = new Action[] { relay.AttackSE_A_0, relay.AttackSE_A_1, relay.AttackSE_A_2, relay.AttackSE_A_3, relay.AttackSE_A_4 };
            for (int i = 0; i < 5; i++)
            {
                Action se = slashSE[i];
                OnMode(clips, 0, 0.3f + 0.3f * i, a => { se(); relay.Rush(); });
            }
            OnMode(clips, 0, 1.9f, a => { relay.AttackSE_A_5(); relay.ShowAttackArea(); });
            OnMode(clips, 0, 2.1f, a => relay.HideAttackArea());
            OnMode(clips, 0, 2.4f, a => finish.OnStateExit(a, default, 0));
            OnMode(clips, 1, 0.3f, a => relay.AttackSE_B_0());
            OnMode(clips, 1, 0.5f, a => relay.Thrust());
            OnMode(clips, 2, 0.3f, a => { relay.AttackSE_C_0(); relay.JumpToTargetPosition(); });
            OnMode(clips, 2, 1.7f, a => relay.ShowAttackArea());
            OnMode(clips, 2, 1.9f, a => relay.HideAttackArea());
            OnMode(clips, 2, 2.2f, a => finish.OnStateExit(a, default, 0));
            OnMode(clips, 3, 0.2f, a => relay.Dodge());
            OnMode(clips, 3, 1.2f, a => finish.OnStateExit(a, default, 0));
            clips.AddEvent("IsDead", true, 2.0f, "DeadOver");
            Boss.Anim.runtimeAnimatorController = clips;
            roots.Add(ithaqua);
        }
    }
}
