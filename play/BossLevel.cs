using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// What every boss stage's scene holds: floor and walls, the camera control and the battle intro, the
    /// HP bars, weapon UI and result page, the pools they use, and the player. A level adds its boss and
    /// objects between BuildStage and Finish. The controller and clip assets are not written: each
    /// animator's controller fires the animation events and state behaviours that its clips would.
    /// </summary>
    public class BossLevel
    {
        public Ambro Player;
        public PlayerControl Control;
        public EnemyUnit Fighting;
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

        protected readonly List<GameObject> roots = new List<GameObject>();
        CinemachineVirtualCamera vcam;
        CameraControl cameraControl;
        GameObject banner;

        /// <summary>The stage the boss is fought on, up to the boss; the result page names the level, its win story and the boss progress it leaves.</summary>
        protected void BuildStage(string stageName, string winScript, int bossProgress)
        {
            Scene.SetLayerCollisions();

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
            MainCamera = mainCamera.Add<Camera>();
            MainCamera.orthographicSize = 4.16f;
            GameObject vcamObject = Scene.Root("CM vcam", 5, -2);
            vcam = vcamObject.Add<CinemachineVirtualCamera>();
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
            cameraControl = cameraControlObject.Add<CameraControl>()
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
            PlayerHP = playerHP.Add<HPBar>().Set("Hp_Bar", playerFill);
            GameObject bossHP = Scene.Child(canvas, "BossHP");
            BossHPFill = Scene.Child(bossHP, "Fill").Add<Image>();
            BossHPFill.fillAmount = 0;
            BossHP = bossHP.Add<HPBar>().Set("Hp_Bar", BossHPFill);
            bossHP.SetActive(false);

            GameObject weaponUI = Scene.Child(canvas, "WeaponUI");
            GameObject group = Scene.Child(weaponUI, "Group");
            var icons = new List<Image>();
            for (int i = 0; i < 3; i++)
            {
                icons.Add(Scene.Child(group, "Weapon_" + i, i * 1.5f, 0).Add<Image>());
            }
            GameObject tag = Scene.Child(weaponUI, "Tag");
            Weapons = weaponUI.Add<WeaponUI>().Set("Weapons", icons).Set("Group", group.transform).Set("Tag", tag.transform);
            WeaponGroup = group.transform;

            banner = Scene.Child(canvas, "BattleStart");
            banner.Add<BattleStartAnim>();
            var bannerClip = new RuntimeAnimatorController();
            bannerClip.AddEvent(null, null, 1.0f, "AnimOver");
            banner.Add<Animator>().runtimeAnimatorController = bannerClip;
            banner.SetActive(false);

            GameObject resultPage = Scene.Child(canvas, "BattleResultPage");
            Victory = Scene.Child(resultPage, "Victory");
            Victory.SetActive(false);
            Fail = Scene.Child(resultPage, "Fail");
            Fail.SetActive(false);
            ResultPage = resultPage.Add<BattleResultPage>()
                .Set("Vicotry", Victory)
                .Set("Fail", Fail)
                .Set("Cur_StageName", stageName)
                .Set("Win_ScriptName", winScript)
                .Set("BossProgress", bossProgress);
            // Victory goes on to the win story; a failure tries again or leaves for the map or the menu.
            Clicks.Add(Scene.Child(Victory, "PlayStory"), ResultPage.PlayStory);
            Clicks.Add(Scene.Child(Fail, "Again"), ResultPage.Again);
            Clicks.Add(Scene.Child(Fail, "BackToMap"), ResultPage.BackToMap);
            Clicks.Add(Scene.Child(Fail, "BackToMenu"), ResultPage.BackToMenu);

            // The stage mask fades in and hands the input to the player.
            GameObject stageMask = Scene.Child(canvas, "StageMask");
            stageMask.Add<StageMask>().Set("Mask", stageMask.Add<Image>());

            GameObject gameManager = Scene.Root("GameManager");
            gameManager.Add<GameManager>()
                .Set("Player_HP", PlayerHP)
                .Set("Enemy_HP", BossHP)
                .Set("weaponUI", Weapons)
                .Set("battleResultPage", ResultPage);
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

            BuildPlayer();
        }

        void BuildPlayer()
        {
            GameObject ambro = Scene.Root("Ambro", 5, -3, Scene.Player);
            var rb = ambro.Add<Rigidbody2D>();
            rb.gravityScale = 3;
            var body = ambro.Add<CapsuleCollider2D>();
            body.size = new Vector2(0.8f, 2);
            Player = ambro.Add<Ambro>();
            Control = ambro.Add<PlayerControl>();
            Control.player = Player;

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
            playerAnimation.Set("mat", brightness).Set("player", Player).Set("AttackArea", attackArea);

            Ambro player = Player;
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
            player.Set("control", Control).Set("m_Attack", attack).Set("Damage_List", new List<int> { 10, 15, 25 });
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

        /// <summary>The battle intro, which starts the boss when the player passes x 60; then the scene wakes.</summary>
        protected void Finish(string stageName, EnemyUnit boss)
        {
            Fighting = boss;
            GameObject introObject = Scene.Root("BattleStartCamera");
            GameObject introPoint = Scene.Child(introObject, "Point_0", 60, 0);
            GameObject cameraTarget = Scene.Root("CameraTarget");
            Intro = introObject.Add<BattleStartCamera>();
            Intro.Target = MainCamera;
            Intro.Pos_List = new List<Transform> { introPoint.transform };
            Intro.Duration_List = new List<float> { 0.5f, 1.5f, 0.5f, 1.0f, 0.5f };
            Intro
                .Set("vCam", vcam)
                .Set("battleStartAnim", banner)
                .Set("boss", boss)
                .Set("boss_HPBar", BossHP)
                .Set("Camera_Target", cameraTarget.transform);
            cameraControl.Set("cameraScripts", new List<CameraScript> { Intro });
            roots.AddRange(new[] { cameraTarget, introObject });

            SceneManager.SetActiveSceneName(stageName);
            foreach (var root in roots) root.SetActive(true);
        }

        /// <summary>One line: the player's position and health, the boss's position, health and state, and the result once shown.</summary>
        public virtual string Status()
        {
            string result = Victory.activeSelf ? " result=victory" : Fail.activeSelf ? " result=failure" : "";
            Vector3 p = Player.transform.position;
            Vector3 b = Fighting.transform.position;
            return $"t={Time.time:F2} player x={p.x:F2} y={p.y:F2} hp={Player.currentHealth}/{Player.maxHealth} " +
                   $"boss x={b.x:F2} y={b.y:F2} hp={Fighting.currentHealth}/{Fighting.maxHealth} state={(Fighting.isEnable ? Fighting.curStateName : "waiting")}{result}";
        }
    }
}
