/*
 * Builds Hydra's boss stage in three steps: BuildStage makes the shared battle scene, BuildBoss
 * adds Hydra and the objects it attacks with, and Finish hands Hydra to the intro and activates
 * every object collected in roots. Objects must be added to roots before Finish to be activated,
 * so BuildBoss has to run between the other two. Hydra is given its launcher, trap, skill group,
 * skill position and battle positions, and its body's animator fires the events that run its
 * actions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The objects of the Level_0 scene, Hydra's stage, with their fields as the scene sets them.
    /// </summary>
    public class Level0 : BossLevel
    {
        public Hydra Boss;
        public Trap Trap;
        public GameObject SkillGroup;

        public static Level0 Build()
        {
            var level = new Level0();
            // The result page gets "1" as the win story and 0 as the boss progress it leaves.
            level.BuildStage("Level_0", "1", 0);
            level.BuildBoss();
            // Boss must already be set here, since Finish stores it as Fighting, which the intro
            // and Status read.
            level.Finish("Level_0", level.Boss);
            return level;
        }

        void BuildBoss()
        {
            GameObject hydra = Scene.Root("Hydra", 90, -2.5f, Scene.Enemy);
            var rb = hydra.Add<Rigidbody2D>();
            rb.gravityScale = 3;
            Scene.Box(hydra, 2, 3, false);
            GameObject launcher = Scene.Child(hydra, "Launcher", -1.2f, 0.8f);
            GameObject skillPos = Scene.Root("Skill_Pos", 95, 1);
            var battlePositions = new List<Transform>();
            // Three battle positions at x 78, 88 and 98, passed as BattlePos_List; each is added
            // to roots so Finish activates it.
            foreach (float x in new[] { 78f, 88f, 98f })
            {
                GameObject pos = Scene.Root("BattlePos", x, -2.5f);
                battlePositions.Add(pos.transform);
                roots.Add(pos);
            }
            roots.Add(skillPos);

            // The trap it lays: it glides along the floor, swallows the player it meets and throws them up.
            GameObject trapObject = Scene.Root("Trap", 0, 0, Scene.EnemyAttack);
            // The trap is kept out of roots, so Finish does not activate it; Hydra holds it as
            // Summon_Obj.
            Scene.Box(trapObject, 1.2f, 1.5f, true);
            var trapClips = new RuntimeAnimatorController();
            // The FadeOut state fires FadeOutOver half a second in.
            trapClips.AddEvent("FadeOut", null, 0.5f, "FadeOutOver");
            var trapAnimator = trapObject.Add<Animator>();
            trapAnimator.runtimeAnimatorController = trapClips;
            Trap = trapObject.Add<Trap>().Set("Speed", 0.08f).Set("Hight", -3f).Set("Damage", 15).Set("Anim", trapAnimator);

            // The skill: a row of magic circles above the arena, each firing a bolt straight down.
            GameObject skillGroup = Scene.Root("SkillGroup", 99, 3, Scene.EnemyAttack);
            var skillObjects = new List<SkillObject>();
            for (int i = 0; i < 6; i++)
            {
                GameObject circle = Scene.Child(skillGroup, "SkillObject_" + i);
                // Half a turn about z, so each circle's local up points down.
                circle.transform.localRotation = Quaternion.Euler(0, 0, 180);
                var magicCircle = Scene.Child(circle, "MagicCircle").Add<SpriteRenderer>();
                GameObject bolt = Scene.Child(circle, "Bullet");
                var boltRenderer = bolt.Add<SpriteRenderer>();
                // Each bolt hits the player layer for 10 damage over a 0.6 by 0.6 area.
                Scene.AttackArea(bolt, 10, Scene.Player, 0.6f, 0.6f);
                skillObjects.Add(circle.Add<SkillObject>().Set("m_MagicCircle", magicCircle).Set("m_Bullet", boltRenderer).Set("Speed", 6f));
            }
            skillGroup.Add<SkillGroup>().Set("skillObjects", skillObjects).Set("Space", 2f);
            SkillGroup = skillGroup;

            GameObject bodyObject = Scene.Child(hydra, "Body");
            var renderer = bodyObject.Add<SpriteRenderer>();
            renderer.sprite = new Sprite("Hydra");
            var animator = bodyObject.Add<Animator>();
            // The body's attack area does 15 damage over 2 by 3 and starts hidden; HydraAnimation
            // is handed it below.
            GameObject attackArea = Scene.Child(bodyObject, "AttackArea", 0, 0, Scene.EnemyAttack);
            Scene.AttackArea(attackArea, 15, Scene.Player, 2f, 3f, -1f);
            attackArea.SetActive(false);

            Boss = hydra.Add<Hydra>();
            var check = hydra.GetComponent<PhysicsCheck>();
            // An offset of -1.5 is half the 3-high box, so the ground check sits at Hydra's feet.
            check.bottomOffset = new Vector2(0, -1.5f);
            check.checkRaduis = 0.2f;
            check.groundLayer = 1 << Scene.Ground;
            bodyObject.Add<HydraAnimation>().Set("enemy", Boss).Set("AttackArea", attackArea);

            Hydra boss = Boss;
            boss.rb2D = rb;
            boss.m_Render = renderer;
            boss.Anim = animator;
            boss.physicsCheck = check;
            boss.maxHealth = boss.currentHealth = 300;
            boss.invulnerabilityDuration = 0.25f;
            boss.hurtForce = 0;
            boss.faceDir = -1;
            boss.attackLayer = 1 << Scene.Player;
            boss.Set("Launcher", launcher.transform)
                .Set("Summon_Obj", trapObject)
                .Set("Skill_Obj", skillGroup)
                .Set("Skill_Pos", skillPos.transform)
                .Set("BattlePos_List", battlePositions);
            // The trap gets Hydra back, so each refers to the other.
            Trap.Set("m_Enemy", boss);

            // What Hydra's clips do: teleporting ends its action, the summon lays the trap, the skill
            // raises the circles, and the death clip ends with the body gone.
            var clips = new RuntimeAnimatorController();
            clips.AddEvent("IsTransfer", true, 0.5f, "ActionOver");
            clips.AddEvent("AttackMode_A", true, 0f, "Attack_0_Voice");
            clips.AddEvent("AttackMode_B", true, 0f, "Attack_1_Voice");
            // AttackMode_B plays its voice at once and lays the trap 0.4 seconds later.
            clips.AddEvent("AttackMode_B", true, 0.4f, "Summon");
            clips.AddEvent("IsSkill", true, 0f, "Skill_Voice");
            clips.AddEvent("IsSkill", true, 0.6f, "SpwanSkill");
            clips.AddEvent("IsDead", true, 0f, "Die_Voice");
            // Death plays its voice at once and ends with DeadOver at 1.5 seconds.
            clips.AddEvent("IsDead", true, 1.5f, "DeadOver");
            animator.runtimeAnimatorController = clips;
            roots.Add(hydra);
        }
    }
}
