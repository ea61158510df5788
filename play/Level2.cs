using System;
using System.Collections.Generic;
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
            return base.Status() + Out("clones", Clones);
        }

        /// <summary>An event of one attack's clip (the attack state plays the clip of the mode set before it).</summary>
        static void OnMode(RuntimeAnimatorController clips, int mode, float time, Action<Animator> action) =>
            clips.AddEvent("IsAttack", true, time, a => { if (a.GetInteger("AttackMode") == mode) action(a); });

        /// <summary>As above, sending the named events to the animator's object, as a clip does.</summary>
        static void OnMode(RuntimeAnimatorController clips, int mode, float time, params string[] events) =>
            OnMode(clips, mode, time, a =>
            {
                foreach (string e in events)
                {
                    foreach (var b in a.gameObject.GetComponents<MonoBehaviour>()) b.GetType().GetMethod(e)?.Invoke(b, null);
                }
            });

        /// <summary>Ithaqua or a clone: a body with renderer, animator, clip events and attack area, a trail and a physics check.</summary>
        T Unit<T, TRelay>(GameObject root, int health, int damage, RuntimeAnimatorController clips) where T : EnemyUnit where TRelay : MonoBehaviour
        {
            var rb = root.Add<Rigidbody2D>();
            rb.gravityScale = 2.5f;
            rb.mass = 1.5f;
            rb.sharedMaterial = snow;
            Scene.Box(root, 1.2f, 3, false);
            GameObject body = Scene.Child(root, "Body");
            var renderer = body.Add<SpriteRenderer>();
            var animator = body.Add<Animator>();
            animator.runtimeAnimatorController = clips;
            GameObject attackArea = Scene.Child(body, "AttackArea", 0, 0, Scene.EnemyAttack);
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
            unit.attackLayer = 1 << Scene.Player;
            body.Add<TRelay>().Set("ithaqua", unit).Set("AttackArea", attackArea);
            body.Add<AnimationStateListen>().Set("AttackArea", attackArea);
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
            Snowball = snowball.Add<Snowball>();
            Snowball.Anim = snowball.Add<Animator>();
            Snowball.isEnable = true;

            GameObject ithaqua = Scene.Root("Ithaqua", 92, -2.5f, Scene.Enemy);
            GameObject launcher = Scene.Child(ithaqua, "Launcher", 0, -0.5f);
            var clips = new RuntimeAnimatorController();
            Boss = Unit<Ithaqua, IthaquaAnimation>(ithaqua, 400, 15, clips);

            // Its clones wait outside the scene's active objects until the skill spawns them.
            var cloneClips = new RuntimeAnimatorController();
            for (int i = 0; i < 6; i++)
            {
                GameObject cloneObject = Scene.Root("IthaquaClone_" + i, 0, 0, Scene.Enemy);
                IthaquaClone clone = Unit<IthaquaClone, IthaquaCloneAnimation>(cloneObject, 20, 10, cloneClips).Set("ithaqua", Boss);
                clone.target = Player;
                Clones.Add(clone);
            }
            Boss.Set("Launcher", launcher.transform)
                .Set("Summon_Obj", snowball)
                .Set("IthaquaClones", Clones)
                .Set("CenterPos", center.transform)
                .Set("SpwanPos_List", spawnPoints);

            // What a clone's clips do: a slash lunges with the area out, a thrust runs until it ends
            // itself; the death clip ends the move, then the body goes.
            OnMode(cloneClips, 0, 0.4f, "Rush");
            OnMode(cloneClips, 0, 0.7f, "HideAttackArea");
            OnMode(cloneClips, 0, 1.0f, "ActionOver");
            OnMode(cloneClips, 1, 0.5f, "Thrust");
            cloneClips.AddEvent("IsDead", true, 0.5f, "ActionOver");
            cloneClips.AddEvent("IsDead", true, 1.0f, "DeadOver");

            // What Ithaqua's clips do: five slashes, each a lunge, the last one standing; a thrust that
            // ends itself; a jump onto the player ending in a slash; a dodge back before the shot. The
            // others end the move as they leave (AnimationFinish); the death clip ends with the body gone.
            var finish = new AnimationFinish();
            for (int i = 0; i < 5; i++) OnMode(clips, 0, 0.3f + 0.3f * i, "AttackSE_A_" + i, "Rush");
            OnMode(clips, 0, 1.9f, "AttackSE_A_5", "ShowAttackArea");
            OnMode(clips, 0, 2.1f, "HideAttackArea");
            OnMode(clips, 1, 0.3f, "AttackSE_B_0");
            OnMode(clips, 1, 0.5f, "Thrust");
            OnMode(clips, 2, 0.3f, "AttackSE_C_0", "JumpToTargetPosition");
            OnMode(clips, 2, 1.7f, "ShowAttackArea");
            OnMode(clips, 2, 1.9f, "HideAttackArea");
            OnMode(clips, 3, 0.2f, "Dodge");
            foreach (var (mode, end) in new[] { (0, 2.4f), (2, 2.2f), (3, 1.2f) })
            {
                OnMode(clips, mode, end, a => finish.OnStateExit(a, default, 0));
            }
            clips.AddEvent("IsDead", true, 2.0f, "DeadOver");
            roots.Add(ithaqua);
        }
    }
}
