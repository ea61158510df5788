/*
 * Sets up the Level_4 scene: Build lays out the stage, then BuildBoss creates Cthugha with its
 * physics body, sprite, animator, attack area and trail, plus the sickle it throws, a pool of big
 * fireballs, two hidden dragon heads and two fireballs with their floor flames. Components are
 * linked both ways through Set calls that take string field names, so the boss, its
 * CthughaAnimation event handler and the sickle all point at each other. Clip events are keyed on
 * animator parameters, and the attack events also filter on the AttackMode integer, so one
 * IsAttack state drives five attacks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The objects of the Level_4 scene, Cthugha's stage, with their fields as the scene sets them.
    /// </summary>
    public class Level4 : BossLevel
    {
        const int FireBallLayer = 11; // meets the floor the fireballs burst on

        public Cthugha Boss;
        public Sickle Sickle;
        public Fireball FireBall_R, FireBall_B;
        public List<DargonHead> Heads = new List<DargonHead>();

        public static Level4 Build()
        {
            var level = new Level4();
            level.BuildStage("Level_4", "28", 4);
            level.BuildBoss();
            // Finish receives level.Boss, so BuildBoss must run first; otherwise it would be
            // handed null.
            level.Finish("Level_4", level.Boss);
            return level;
        }

        /// <summary>A fireball with its burst and four flames each way along the floor, all waiting inactive.</summary>
        static Fireball FireBall(string name)
        {
            GameObject ball = Scene.Root(name, 0, 0, FireBallLayer);
            var hits = new[] { new List<FireBallHitObject>(), new List<FireBallHitObject>() };
            // Eight flames split by i % 2: even i (0, 2, 4, 6) go to hits[0], which becomes
            // R_Hit_Obj, and odd i go to hits[1], which becomes L_Hit_Obj, so each side gets four.
            for (int i = 0; i < 8; i++)
            {
                GameObject flame = Scene.Root(name + "_Hit", 0, -3.5f, Scene.EnemyAttack);
                Scene.AttackArea(flame, 5, Scene.Player, 0.8f, 1f);
                hits[i % 2].Add(flame.Add<FireBallHitObject>().Set("Life", 0.4f));
            }
            GameObject area = Scene.Child(ball, "AttackArea", 0, 0, Scene.EnemyAttack), boom = Scene.Child(ball, "Boom");
            boom.SetActive(false);
            Scene.AttackArea(area, 10, Scene.Player, 0.6f, 0.6f);
            // The Box2D field takes whatever Scene.Box returns for the ball's 0.6 by 0.6 box, and
            // targetLayer is the Ground bit, so the ball reacts to the floor.
            return ball.Add<Fireball>().Set("AttackArea", area).Set("Speed", 6f).Set("Life", 5f)
                .Set("Box2D", Scene.Box(ball, 0.6f, 0.6f, true)).Set("Boom", boom).Set("Anim", Scene.Child(ball, "Anim"))
                .Set("R_Hit_Obj", hits[0]).Set("L_Hit_Obj", hits[1]).Set("targetLayer", (LayerMask)(1 << Scene.Ground));
        }

        void BuildBoss()
        {
            // Passing false re-enables collisions between FireBallLayer and Ground, so the
            // fireballs can actually meet the floor.
            Physics2D.IgnoreLayerCollision(FireBallLayer, Scene.Ground, false);
            GameObject cthugha = Scene.Root("Cthugha", 90, -2.5f, Scene.Enemy);
            var rb = cthugha.Add<Rigidbody2D>();
            rb.gravityScale = 2;
            Scene.Box(cthugha, 2, 3, false);
            GameObject center = Scene.Root("CenterPos", 87, 1.5f);
            GameObject headA = Scene.Root("DargonHeadPos_A", 78, 2), headB = Scene.Root("DargonHeadPos_B", 100, 2);
            roots.AddRange(new[] { center, headA, headB });

            // The sickle it throws, whose clip plays its sound, and the pool of big fireballs a dragon head breathes.
            GameObject sickle = Scene.Root("Sickle", 0, 0, Scene.EnemyAttack);
            Scene.AttackArea(sickle, 10, Scene.Player, 1f, 1f);
            var sickleClip = new RuntimeAnimatorController();
            sickleClip.AddEvent(null, null, 0f, "SickleSE");
            sickle.Add<Animator>().runtimeAnimatorController = sickleClip;
            Sickle = sickle.Add<Sickle>();
            GameObject big = Scene.Root("BigFireBall", 0, 0, Scene.EnemyAttack), bigArea = Scene.Child(big, "AttackArea");
            Scene.AttackArea(bigArea, 5, Scene.Player, 0.8f, 0.8f);
            GameObject pool = Scene.Root("BigFireBallPool");
            pool.Add<BigFireBallPool>().Set("Prefab", big.Add<BigFireBall>().Set("AttackArea", bigArea).Set("Speed", 8f).Set("Life", 3f));
            roots.Add(pool);

            // A dragon head waits hidden at each of its positions.
            foreach (GameObject pos in new[] { headA, headB })
            {
                GameObject head = Scene.Child(pos, "DargonHead");
                head.SetActive(false);
                // The head is made inactive before its components are added. The fire gets the
                // player as its target now, and its dargonHead link is set just below, once the
                // DargonHead exists.
                var fire = Scene.Child(head, "BreathingFire").Add<BreathingFire>().Set("Target", Player.transform);
                Heads.Add(head.Add<DargonHead>().Set("breathingFire", fire));
                // GetComponent returns the DargonHead added on the line above, because it is the
                // only one on this head.
                fire.Set("dargonHead", head.GetComponent<DargonHead>());
            }

            GameObject bodyObject = Scene.Child(cthugha, "Body");
            var renderer = bodyObject.Add<SpriteRenderer>();
            renderer.sprite = new Sprite("Cthugha");
            var animator = bodyObject.Add<Animator>();
            GameObject attackArea = Scene.Child(bodyObject, "AttackArea", 0, 0, Scene.EnemyAttack);
            Scene.AttackArea(attackArea, 15, Scene.Player, 3f, 3f);
            attackArea.SetActive(false);

            Cthugha boss = Boss = cthugha.Add<Cthugha>();
            // The check is looked up only after Add<Cthugha>, and this file never adds a
            // PhysicsCheck itself, so moving this lookup above that call may find none.
            var check = cthugha.GetComponent<PhysicsCheck>();
            check.bottomOffset = new Vector2(0, -1.5f);
            check.checkRaduis = 0.2f;
            check.groundLayer = 1 << Scene.Ground;
            var events = bodyObject.Add<CthughaAnimation>()
                .Set("cthugha", boss).Set("AttackArea", attackArea).Set("dargonHeads", Heads).Set("sickle", Sickle.Set("cthugha", boss));

            boss.rb2D = rb;
            rb.sharedMaterial = new PhysicsMaterial2D { name = "Floor", friction = 1 };
            boss.m_Render = renderer;
            boss.Anim = animator;
            boss.physicsCheck = check;
            boss.trailRenderer = cthugha.Add<TrailRenderer>();
            boss.trailRenderer.Target = renderer;
            // The chained assignment starts the boss at full health, 300 of 300.
            boss.maxHealth = boss.currentHealth = 300;
            boss.invulnerabilityDuration = 0.25f;
            boss.hurtForce = 0;
            boss.faceDir = -1;
            boss.attackLayer = 1 << Scene.Player;
            // FireBall_R and FireBall_B are assigned inside the Set arguments, so the level's
            // fields and the boss's fields hold the same two fireballs.
            boss.Set("Launcher", Scene.Child(cthugha, "Launcher", -1f, 0.8f).transform).Set("CenterPos", center.transform)
                .Set("DargonHeadPos_A", headA.transform).Set("DargonHeadPos_B", headB.transform)
                .Set("FireBall_R", FireBall_R = FireBall("FireBall_R")).Set("FireBall_B", FireBall_B = FireBall("FireBall_B"))
                .Set("AttackArea", attackArea);

            // What Cthugha's clips do. By attack mode: 0 and 1 throw the sickle (its return ends the action),
            // 2 jumps at the player and strikes on landing, 3 and 4 shoot a fireball. The skill shows a head.
            var clips = new RuntimeAnimatorController();
            // Each event fires on every pass through IsAttack but runs its action only for the
            // matching mode. For mode 2 that gives a jump at 0.3, the area shown at 1.3, hidden at
            // 1.5 and ActionOver at 1.8, while modes 3 and 4 only reach ShootFireBall at 0.5.
            void Attack(int mode, float time, System.Action action) =>
                clips.AddEvent("IsAttack", true, time, a => { if (a.GetInteger("AttackMode") == mode) action(); });
            Attack(0, 0.5f, events.ShootSickle_A);
            Attack(1, 0.5f, events.ShootSickle_B);
            Attack(2, 0.3f, events.JumpToPlayer);
            Attack(2, 1.3f, events.ShowAttackArea);
            Attack(2, 1.5f, events.HideAttackArea);
            Attack(2, 1.8f, events.ActionOver);
            Attack(3, 0.5f, events.ShootFireBall);
            Attack(4, 0.5f, events.ShootFireBall);
            clips.AddEvent("IsMove", true, 1f, "ActionOver");
            clips.AddEvent("IsSkill", true, 0.5f, "ShowDragonHead");
            clips.AddEvent("IsSkill", true, 1.5f, "ActionOver");
            // The animator added above has no controller until here, after every event has been
            // registered.
            animator.runtimeAnimatorController = clips;
            roots.Add(cthugha);
        }
    }
}
