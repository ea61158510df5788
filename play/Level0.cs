using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The objects of the Level_0 scene, Hydra's stage, with their fields as the scene sets them. The
    /// controller and clip assets are not written: each animator's controller fires the animation
    /// events and state behaviours that its clips would.
    /// </summary>
    public class Level0
    {
        public Ambro Player;
        public PlayerControl Control;
        public Hydra Boss;
        public BattleStartCamera Intro;
        public BattleResultPage ResultPage;
        public GameObject Victory;
        public GameObject Fail;
        public HPBar PlayerHP;
        public HPBar BossHP;
        public Image BossHPFill;
        public WeaponUI Weapons;
        public Transform WeaponGroup;
        public Camera MainCamera;
        public Trap Trap;
        public GameObject SkillGroup;

        public static Level0 Build()
        {
            var level = new Level0();
            Scene.SetLayerCollisions();
            var roots = new List<GameObject>();

            // The floor's top is at y -4; walls close the stage at both ends.
            GameObject floor = Scene.Root("Floor", 50, -5, Scene.Ground);
            Scene.Box(floor, 120, 2, false);
            GameObject leftWall = Scene.Root("LeftWall", -1, 1, Scene.Ground);
            Scene.Box(leftWall, 2, 12, false);
            GameObject rightWall = Scene.Root("RightWall", 103, 1, Scene.Ground);
            Scene.Box(rightWall, 2, 12, false);
            roots.AddRange(new[] { floor, leftWall, rightWall });

            // Camera, virtual camera and the confiner shapes.
            GameObject mainCamera = Scene.Root("Main Camera", 5, -2);
            level.MainCamera = mainCamera.Add<Camera>();
            level.MainCamera.orthographicSize = 4.16f;
            GameObject vcamObject = Scene.Root("CM vcam", 5, -2);
            var vcam = vcamObject.Add<CinemachineVirtualCamera>();
            var confiner = vcamObject.Add<CinemachineConfiner2D>();
            GameObject pipeline = Scene.Child(vcamObject, "cm");
            pipeline.Add<CinemachineBasicMultiChannelPerlin>();
            pipeline.Add<CinemachineOrbitalTransposer>();
            GameObject confinerShape = Scene.Root("Confiner");
            var polygon = confinerShape.Add<PolygonCollider2D>();
            polygon.isTrigger = true;
            polygon.points = new[] { new Vector2(0, -8), new Vector2(0, 8), new Vector2(40, 8), new Vector2(40, -8) };
            GameObject borderShape = Scene.Root("BorderRange");
            var borderRange = borderShape.Add<PolygonCollider2D>();
            borderRange.isTrigger = true;
            borderRange.points = polygon.points;
            GameObject cameraControlObject = Scene.Root("CameraControl");
            var cameraControl = cameraControlObject.Add<CameraControl>()
                .Set("Borders", new List<Vector2> { new Vector2(0, 40), new Vector2(20, 60), new Vector2(40, 80), new Vector2(50, 90), new Vector2(60, 100), new Vector2(68, 104) })
                .Set("IsLock", true)
                .Set("polygonCollider2D", polygon)
                .Set("BorderRange", borderRange)
                .Set("vCam", vcam)
                .Set("cinemachineConfiner2D", confiner);
            roots.AddRange(new[] { mainCamera, vcamObject, confinerShape, borderShape, cameraControlObject });

            // The battle UI: HP bars, weapon UI, start banner and result page.
            GameObject canvas = Scene.Root("Canvas", 0, 0, Scene.UI);
            GameObject playerHP = Scene.Child(canvas, "PlayerHP");
            Image playerFill = Scene.Child(playerHP, "Fill").Add<Image>();
            level.PlayerHP = playerHP.Add<HPBar>().Set("Hp_Bar", playerFill);
            GameObject bossHP = Scene.Child(canvas, "BossHP");
            level.BossHPFill = Scene.Child(bossHP, "Fill").Add<Image>();
            level.BossHPFill.fillAmount = 0;
            level.BossHP = bossHP.Add<HPBar>().Set("Hp_Bar", level.BossHPFill);
            bossHP.SetActive(false);

            GameObject weaponUI = Scene.Child(canvas, "WeaponUI");
            GameObject group = Scene.Child(weaponUI, "Group");
            var icons = new List<Image>();
            for (int i = 0; i < 3; i++)
            {
                icons.Add(Scene.Child(group, "Weapon_" + i, i * 1.5f, 0).Add<Image>());
            }
            GameObject tag = Scene.Child(weaponUI, "Tag");
            level.Weapons = weaponUI.Add<WeaponUI>().Set("Weapons", icons).Set("Group", group.transform).Set("Tag", tag.transform);
            level.WeaponGroup = group.transform;

            GameObject banner = Scene.Child(canvas, "BattleStart");
            banner.Add<BattleStartAnim>();
            var bannerClip = new RuntimeAnimatorController();
            bannerClip.AddEvent(null, null, 1.0f, "AnimOver");
            banner.Add<Animator>().runtimeAnimatorController = bannerClip;
            banner.SetActive(false);

            GameObject resultPage = Scene.Child(canvas, "BattleResultPage");
            level.Victory = Scene.Child(resultPage, "Victory");
            level.Victory.SetActive(false);
            level.Fail = Scene.Child(resultPage, "Fail");
            level.Fail.SetActive(false);
            level.ResultPage = resultPage.Add<BattleResultPage>()
                .Set("Vicotry", level.Victory)
                .Set("Fail", level.Fail)
                .Set("Cur_StageName", "Level_0")
                .Set("Win_ScriptName", "1")
                .Set("BossProgress", 0);

            // The stage mask fades in and hands the input to the player.
            GameObject stageMask = Scene.Child(canvas, "StageMask");
            stageMask.Add<StageMask>().Set("Mask", stageMask.Add<Image>());

            GameObject gameManager = Scene.Root("GameManager");
            gameManager.Add<GameManager>()
                .Set("Player_HP", level.PlayerHP)
                .Set("Enemy_HP", level.BossHP)
                .Set("weaponUI", level.Weapons)
                .Set("battleResultPage", level.ResultPage);
            roots.AddRange(new[] { canvas, gameManager });

            // Pools and their prefabs; a prefab is not in the scene, so it is left inactive.
            GameObject pools = Scene.Root("Pools");
            GameObject bulletPrefab = Scene.Root("Bullet", 0, 0, Scene.EnemyAttack);
            bulletPrefab.Add<SpriteRenderer>();
            bulletPrefab.Add<Bullet>().Set("Speed", 6f).Set("Life", 5f);
            Scene.AttackArea(bulletPrefab, 5, Scene.Player, 0.5f, 0.5f);
            Scene.Child(pools, "BulletPool").Add<BulletPool>().Set("Prefab", bulletPrefab.GetComponent<Bullet>());

            GameObject damagePrefab = Scene.Root("Damage", 0, 0, Scene.UI);
            damagePrefab.Add<DamageDisplay>()
                .Set("Damage_txt", damagePrefab.Add<Text>())
                .Set("Color_Img", damagePrefab.Add<Image>())
                .Set("Rb2d", damagePrefab.Add<Rigidbody2D>());
            Scene.Child(pools, "DamagePool").Add<DamagePool>().Set("Prefab", damagePrefab.GetComponent<DamageDisplay>());

            GameObject hitPrefab = Scene.Root("HitEffect", 0, 0, Scene.UI);
            hitPrefab.Add<HitEffect>();
            Scene.Child(pools, "HitEffectPool").Add<HitEffectPool>().Set("Prefab", hitPrefab.GetComponent<HitEffect>());

            GameObject trailPrefab = Scene.Root("TrailObject", 0, 0, Scene.UI);
            trailPrefab.Add<TrailObject>().Set("m_Render", trailPrefab.Add<SpriteRenderer>());
            Scene.Child(pools, "TrailEffectPool").Add<TrailEffectPool>().Set("Prefab", trailPrefab.GetComponent<TrailObject>());
            roots.Add(pools);

            BuildPlayer(level, roots);
            BuildBoss(level, roots);

            // The battle intro starts when the player passes the first point.
            GameObject introObject = Scene.Root("BattleStartCamera");
            GameObject introPoint = Scene.Child(introObject, "Point_0", 60, 0);
            GameObject cameraTarget = Scene.Root("CameraTarget");
            level.Intro = introObject.Add<BattleStartCamera>();
            level.Intro.Target = level.MainCamera;
            level.Intro.Pos_List = new List<Transform> { introPoint.transform };
            level.Intro.Duration_List = new List<float> { 0.5f, 1.5f, 0.5f, 1.0f, 0.5f };
            level.Intro
                .Set("vCam", vcam)
                .Set("battleStartAnim", banner)
                .Set("boss", level.Boss)
                .Set("boss_HPBar", level.BossHP)
                .Set("Camera_Target", cameraTarget.transform);
            cameraControl.Set("cameraScripts", new List<CameraScript> { level.Intro });
            roots.AddRange(new[] { cameraTarget, introObject });

            SceneManager.SetActiveSceneName("Level_0");
            foreach (var root in roots) root.SetActive(true);
            return level;
        }

        static void BuildPlayer(Level0 level, List<GameObject> roots)
        {
            GameObject ambro = Scene.Root("Ambro", 5, -3, Scene.Player);
            var rb = ambro.Add<Rigidbody2D>();
            rb.gravityScale = 3;
            var body = ambro.Add<CapsuleCollider2D>();
            body.size = new Vector2(0.8f, 2);
            level.Player = ambro.Add<Ambro>();
            level.Control = ambro.Add<PlayerControl>();
            level.Control.player = level.Player;

            var check = ambro.GetComponent<PhysicsCheck>();
            check.bottomOffset = new Vector2(0, -1);
            check.LeftOffset = new Vector2(-0.5f, 0);
            check.RightOffset = new Vector2(0.5f, 0);
            check.checkRaduis = 0.2f;
            check.groundLayer = 1 << Scene.Ground;

            GameObject bodyObject = Scene.Child(ambro, "Body");
            var renderer = bodyObject.Add<SpriteRenderer>();
            renderer.sprite = new Sprite("Ambro");
            var animator = bodyObject.Add<Animator>();
            var playerAnimation = bodyObject.Add<PlayerAnimation>();
            GameObject attackArea = Scene.Child(bodyObject, "AttackArea", 0, 0, Scene.PlayerAttack);
            Attack attack = Scene.AttackArea(attackArea, 10, Scene.Enemy, 2f, 1.6f, 1f).Set("IsHitEffect", true).Set("IsShake", true);
            attackArea.SetActive(false);

            var trail = ambro.GetComponent<TrailRenderer>();
            trail.Target = renderer;

            var brightness = new Material("PlayerFlash");
            brightness.SetFloat("_Brightness", 0.5f);
            playerAnimation.Set("mat", brightness).Set("player", level.Player).Set("AttackArea", attackArea);

            Ambro player = level.Player;
            player.rb2D = rb;
            player.m_Render = renderer;
            player.Anim = animator;
            player.physicsCheck = check;
            player.trailRenderer = trail;
            player.maxHealth = player.currentHealth = 100;
            player.invulnerabilityDuration = 1.0f;
            player.walkSpeed = player.curSpeed = 400;
            player.runSpeed = 600;
            player.attackLayer = 1 << Scene.Enemy;
            player.hurtSoundEffects.Add(new AudioClip("SE_AB_Hurt"));
            player.deathSoundEffects.Add(new AudioClip("SE_AB_Dead"));
            player.Set("control", level.Control).Set("m_Attack", attack).Set("Damage_List", new List<int> { 10, 15, 25 });
            player.OnAttack.AddListener(playerAnimation.PlayAttack);

            // What the player's clips do: the attack shows its area, then ends; the hurt state ends.
            var attackFinish = new AttackFinish();
            var hurtAnimation = new HurtAnimation();
            var clips = new RuntimeAnimatorController();
            clips.AddEvent("Attack", null, 0.1f, "ShowAttackArea");
            clips.AddEvent("Attack", null, 0.1f, "Arm_0_Atk_0_SE");
            clips.AddEvent("Attack", null, 0.25f, "HideAttackArea");
            clips.AddEvent("Attack", null, 0.35f, a => attackFinish.OnStateExit(a, default, 0));
            clips.AddEvent("Hurt", null, 0.3f, a => hurtAnimation.OnStateExit(a, default, 0));
            clips.AddEvent("IsRush", true, 0f, "RushSE");
            animator.runtimeAnimatorController = clips;
            roots.Add(ambro);
        }

        static void BuildBoss(Level0 level, List<GameObject> roots)
        {
            GameObject hydra = Scene.Root("Hydra", 90, -2.5f, Scene.Enemy);
            var rb = hydra.Add<Rigidbody2D>();
            rb.gravityScale = 3;
            Scene.Box(hydra, 2, 3, false);
            GameObject launcher = Scene.Child(hydra, "Launcher", -1.2f, 0.8f);
            GameObject skillPos = Scene.Root("Skill_Pos", 95, 1);
            var battlePositions = new List<Transform>();
            foreach (float x in new[] { 78f, 88f, 98f })
            {
                GameObject pos = Scene.Root("BattlePos", x, -2.5f);
                battlePositions.Add(pos.transform);
                roots.Add(pos);
            }
            roots.Add(skillPos);

            // The trap it lays: it glides along the floor, swallows the player it meets and throws them up.
            GameObject trapObject = Scene.Root("Trap", 0, 0, Scene.EnemyAttack);
            Scene.Box(trapObject, 1.2f, 1.5f, true);
            var trapClips = new RuntimeAnimatorController();
            trapClips.AddEvent("FadeOut", null, 0.5f, "FadeOutOver");
            var trapAnimator = trapObject.Add<Animator>();
            trapAnimator.runtimeAnimatorController = trapClips;
            level.Trap = trapObject.Add<Trap>().Set("Speed", 0.08f).Set("Hight", -3f).Set("Damage", 15).Set("Anim", trapAnimator);

            // The skill: a row of magic circles above the arena, each firing a bolt straight down.
            GameObject skillGroup = Scene.Root("SkillGroup", 99, 3, Scene.EnemyAttack);
            var skillObjects = new List<SkillObject>();
            for (int i = 0; i < 6; i++)
            {
                GameObject circle = Scene.Child(skillGroup, "SkillObject_" + i);
                circle.transform.localRotation = Quaternion.Euler(0, 0, 180);
                var magicCircle = Scene.Child(circle, "MagicCircle").Add<SpriteRenderer>();
                GameObject bolt = Scene.Child(circle, "Bullet");
                var boltRenderer = bolt.Add<SpriteRenderer>();
                Scene.AttackArea(bolt, 10, Scene.Player, 0.6f, 0.6f);
                skillObjects.Add(circle.Add<SkillObject>().Set("m_MagicCircle", magicCircle).Set("m_Bullet", boltRenderer).Set("Speed", 6f));
            }
            skillGroup.Add<SkillGroup>().Set("skillObjects", skillObjects).Set("Space", 2f);
            level.SkillGroup = skillGroup;

            GameObject bodyObject = Scene.Child(hydra, "Body");
            var renderer = bodyObject.Add<SpriteRenderer>();
            renderer.sprite = new Sprite("Hydra");
            var animator = bodyObject.Add<Animator>();
            GameObject attackArea = Scene.Child(bodyObject, "AttackArea", 0, 0, Scene.EnemyAttack);
            Scene.AttackArea(attackArea, 15, Scene.Player, 2f, 3f, -1f);
            attackArea.SetActive(false);

            level.Boss = hydra.Add<Hydra>();
            var check = hydra.GetComponent<PhysicsCheck>();
            check.bottomOffset = new Vector2(0, -1.5f);
            check.checkRaduis = 0.2f;
            check.groundLayer = 1 << Scene.Ground;
            bodyObject.Add<HydraAnimation>().Set("enemy", level.Boss).Set("AttackArea", attackArea);

            Hydra boss = level.Boss;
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
            level.Trap.Set("m_Enemy", boss);

            // What Hydra's clips do: teleporting ends its action, the summon lays the trap, the skill
            // raises the circles, and the death clip ends with the body gone.
            var clips = new RuntimeAnimatorController();
            clips.AddEvent("IsTransfer", true, 0.5f, "ActionOver");
            clips.AddEvent("AttackMode_A", true, 0f, "Attack_0_Voice");
            clips.AddEvent("AttackMode_B", true, 0f, "Attack_1_Voice");
            clips.AddEvent("AttackMode_B", true, 0.4f, "Summon");
            clips.AddEvent("IsSkill", true, 0f, "Skill_Voice");
            clips.AddEvent("IsSkill", true, 0.6f, "SpwanSkill");
            clips.AddEvent("IsDead", true, 0f, "Die_Voice");
            clips.AddEvent("IsDead", true, 1.5f, "DeadOver");
            animator.runtimeAnimatorController = clips;
            roots.Add(hydra);
        }

        /// <summary>One line: the player's position and health, the boss's position, health and state, and the result once shown.</summary>
        public string Status()
        {
            string result = Victory.activeSelf ? " result=victory" : Fail.activeSelf ? " result=failure" : "";
            Vector3 p = Player.transform.position;
            Vector3 b = Boss.transform.position;
            return $"t={Time.time:F2} player x={p.x:F2} y={p.y:F2} hp={Player.currentHealth}/{Player.maxHealth} " +
                   $"boss x={b.x:F2} y={b.y:F2} hp={Boss.currentHealth}/{Boss.maxHealth} state={(Boss.isEnable ? Boss.curStateName : "waiting")}{result}";
        }
    }
}
