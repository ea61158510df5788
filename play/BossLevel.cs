using System.Collections.Generic;
using System.Linq;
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
    public class BossLevel : StageBase
    {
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

        GameObject banner;

        /// <summary>The stage the boss is fought on, up to the boss; the result page names the level, its win story and the boss progress it leaves.</summary>
        protected void BuildStage(string stageName, string winScript, int bossProgress)
        {
            BuildWorld();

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

        /// <summary>An enemy on the enemy layer: a solid box of the height (1 wide, 2 if taller), a body that falls and
        /// checks the ground under it, and its sprite and animator on the object given (a Body child or itself).</summary>
        protected static T Enemy<T>(GameObject go, GameObject body, float height, int health) where T : EnemyUnit
        {
            Scene.Box(go, height < 2 ? 1 : 2, height, false);
            var renderer = body.Add<SpriteRenderer>();
            renderer.sprite = new Sprite(go.name);
            T unit = go.Add<T>();
            unit.rb2D = go.Add<Rigidbody2D>();
            unit.rb2D.gravityScale = 3;
            unit.m_Render = renderer;
            unit.Anim = body.Add<Animator>();
            unit.physicsCheck = go.GetComponent<PhysicsCheck>();
            unit.physicsCheck.bottomOffset = new Vector2(0, -height / 2);
            unit.physicsCheck.checkRaduis = 0.2f;
            unit.physicsCheck.groundLayer = 1 << Scene.Ground;
            unit.maxHealth = unit.currentHealth = health;
            unit.invulnerabilityDuration = 0.25f;
            unit.attackLayer = 1 << Scene.Player;
            return unit;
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

        /// <summary>A part of the line: where the units that are out stand, or nothing while none is.</summary>
        protected static string Out(string label, IEnumerable<EnemyUnit> units)
        {
            var xs = units.Where(u => u.gameObject.activeSelf && !u.isDead).Select(u => u.transform.position.x.ToString("F2"));
            return xs.Any() ? $" {label} x={string.Join(",", xs)}" : "";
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
