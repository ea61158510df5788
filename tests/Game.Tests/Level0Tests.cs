/*
 * Plays Hydra's stage from a BossFixture build by tapping and holding keys and stepping frames,
 * checking the intro hand-over, walking, jumping, dashing, weapon switching, damage both ways, the
 * boss's moves, its skill and its defeat. Private fields are read through Get and states are
 * compared by name, so renaming either breaks these tests. Waits on boss behaviour are
 * frame-bounded loops, and assertions after them fail when the bound runs out.
 */
using System.Linq;
using Cinemachine;
using Play;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Hydra's stage, built by the start as the program joins it, played through the keyboard.
    /// </summary>
    public class Level0Tests : BossFixture<Level0>
    {
        public Level0Tests() : base("Level_0")
        {
        }

        /// <summary>Steps up to the boss's left and strikes, again until a blow lands (the boss's shots and trap get in the way).</summary>
        void AttackBossFromLeft()
        {
            // Repeats the approach until the boss's health changes or 30 tries pass; a miss after
            // all tries returns quietly and leaves the caller's assertions to fail.
            int health = level.Boss.currentHealth;
            for (int i = 0; i < 30 && level.Boss.currentHealth == health; i++)
            {
                // Standing 1.6 left of the boss, a d tap turns the player right before the j
                // strike.
                WalkTo(level.Boss.transform.position.x - 1.6f);
                Tap("d");
                Tap("j");
                EngineHost.RunSeconds(0.4f);
            }
        }

        [Fact]
        public void WalkingPastTheFirstPointPlaysTheBattleIntro()
        {
            Keyboard.current.Press("d");
            // Holds d until the intro flags itself played, up to 1000 frames.
            for (int i = 0; i < 1000 && !(bool)level.Intro.Get("IsPlayed"); i++) EngineHost.RunFrame();
            Keyboard.current.Release("d");
            // During the intro the player's input and the boss are both switched off.
            Assert.False(level.Control.inputControl.asset.enabled);
            Assert.False(level.Boss.isEnable);

            var cameraTarget = (Transform)level.Intro.Get("Camera_Target");
            float farthest = 0;
            bool bannerShown = false;
            // Tracks how far right the camera target gets and whether the battle-start banner ever
            // appears, until the boss is enabled.
            for (int i = 0; i < 1000 && !level.Boss.isEnable; i++)
            {
                EngineHost.RunFrame();
                farthest = Mathf.Max(farthest, cameraTarget.position.x);
                bannerShown |= Object.FindObjectOfType<BattleStartAnim>() != null;
            }

            // The camera reaches the boss's x to one decimal place and then comes back below 61.
            Assert.Equal(level.Boss.transform.position.x, farthest, 1);
            Assert.True(cameraTarget.position.x < 61);
            Assert.True(bannerShown);
            // The boss's HP bar starts full.
            Assert.Equal(1f, level.BossHPFill.fillAmount, 3);
            Assert.True(level.Control.inputControl.asset.enabled);
            Assert.Equal(71f, PlayerPos.x, 2);
            Assert.Same(level.Player.transform, Object.FindObjectOfType<CinemachineVirtualCamera>().Follow);
            Assert.Equal("BOSS_bgm_00", ZalveTor.AudioManager.instance.CurBGM);
            EngineHost.RunSeconds(1.1f);
            // About a second after the hand-over the boss has left Idle on its own.
            Assert.NotEqual("Idle", level.Boss.curStateName);
        }

        [Fact]
        public void PlayerWalksJumpsOnlyFromTheGroundAndDashes()
        {
            float start = PlayerPos.x;
            Hold("d", 1f);
            // One second of d moves about 7.5 to 8.5 units.
            Assert.InRange(PlayerPos.x - start, 7.5f, 8.5f);
            // A short a tap turns the player; facing left shows as faceDir -1 and an x scale of -1
            // on the sprite.
            Hold("a", 0.1f);
            Assert.Equal(-1, level.Player.faceDir);
            Assert.Equal(-1f, level.Player.Anim.transform.localScale.x);

            Tap("space");
            EngineHost.RunSeconds(0.2f);
            // Vertical speed 0.2 seconds into the jump, kept to compare with after a second space
            // press.
            float rising = level.Player.rb2D.velocity.y;
            Assert.True(PlayerPos.y > -2.5f);
            Tap("space");
            // A second jump in the air adds no lift: the speed only keeps falling.
            Assert.True(level.Player.rb2D.velocity.y < rising);
            EngineHost.RunSeconds(2);
            Assert.True(level.Player.physicsCheck.IsGround);
            // Landing settles at y -3, the ground height in this stage.
            Assert.Equal(-3f, PlayerPos.y, 1);

            // A dash needs the player free: not while attacking.
            Tap("j");
            // k pressed straight after j is ignored while the attack runs.
            Tap("k");
            Assert.False(level.Player.isRush);
            EngineHost.RunSeconds(0.5f);

            // The player still faces left from the earlier a tap, so the dash is measured as a
            // move of more than 4 units to the left.
            start = PlayerPos.x;
            Tap("k");
            Assert.True(level.Player.isRush);
            Assert.True(level.Player.isInvulnerable);
            EngineHost.RunSeconds(0.3f);
            Assert.NotEmpty(Active<TrailObject>());
            EngineHost.RunSeconds(1f);
            Assert.True(start - PlayerPos.x > 4f);
            // 1.3 seconds after starting, the dash, its invulnerability and the trail are all off
            // again.
            Assert.False(level.Player.isRush);
            Assert.False(level.Player.isInvulnerable);
            Assert.False(level.Player.trailRenderer.enabled);
        }

        [Fact]
        public void SwitchingWeaponsSetsTheDamageAndSlidesTheWeaponUI()
        {
            // The player's private Attack holds the damage that the weapon keys change.
            var attack = (Attack)level.Player.Get("m_Attack");
            // Key 3 selects weapon index 2, whose damage is 25.
            Tap("3");
            Assert.Equal(25, attack.damage);
            Assert.Equal(2, level.Player.curArm);
            EngineHost.RunSeconds(0.6f);
            // After 0.6 seconds the weapon strip has slid to x -3 and the chosen icon is opaque at
            // scale 1.25 while the first icon is faded out.
            Assert.Equal(-3f, level.WeaponGroup.localPosition.x, 2);
            var icons = (System.Collections.Generic.List<UnityEngine.UI.Image>)level.Weapons.Get("Weapons");
            Assert.Equal(1f, icons[2].color.a, 2);
            Assert.Equal(1.25f, icons[2].transform.localScale.x, 2);
            Assert.Equal(0f, icons[0].color.a, 2);

            // Weapons switch only on the ground.
            Tap("space");
            EngineHost.RunSeconds(0.1f);
            // Pressing 2 in the air leaves weapon index 2 and damage 25 in place.
            Tap("2");
            Assert.Equal(2, level.Player.curArm);
            Assert.Equal(25, attack.damage);
        }

        [Fact]
        public void AnAttackHurtsTheBossAndShowsTheDamageAndHPBar()
        {
            StartBattle();
            AttackBossFromLeft();

            // No weapon was switched, so one blow of 10 takes the boss from 300 to 290.
            Assert.Equal(290, level.Boss.currentHealth);
            EngineHost.RunSeconds(0.3f);
            // The boss's numbers are white; the player's are red.
            var text = Assert.Single(Active<DamageDisplay>().Select(d => (UnityEngine.UI.Text)d.Get("Damage_txt")), t => t.color == Color.white);
            Assert.Equal("10", text.text);
            // The bar fill is 290/300, about 0.967.
            Assert.Equal(290f / 300f, level.BossHPFill.fillAmount, 3);
            Assert.True(ZalveTor.AudioManager.instance.IsLoaded);
        }

        [Fact]
        public void ThePlayerIsHurtIsInvulnerableForAWhileAndDiesIntoTheFailurePage()
        {
            // Takes a pooled bullet, places it distance units right of the player and aims it at
            // the player.
            void Shoot(float distance = 3)
            {
                Bullet bullet = BulletPool.instance.GetObj();
                bullet.transform.position = PlayerPos + new Vector3(distance, 0, 0);
                bullet.gameObject.SetActive(true);
                bullet.Init(level.Player.transform);
            }

            Shoot();
            EngineHost.RunSeconds(0.6f);
            // One bullet costs 5 of the player's 100 health.
            Assert.Equal(95, level.Player.currentHealth);
            Assert.True(level.Player.isInvulnerable);
            Assert.Equal("5", ((UnityEngine.UI.Text)Assert.Single(Active<DamageDisplay>()).Get("Damage_txt")).text);

            // A second bullet at 1 unit while still invulnerable does no harm.
            Shoot(1);
            EngineHost.RunSeconds(0.6f);
            Assert.Equal(95, level.Player.currentHealth);
            // The HP bar shows 95/100, a fill of 0.95.
            Assert.Equal(0.95f, ((UnityEngine.UI.Image)level.PlayerHP.Get("Hp_Bar")).fillAmount, 3);
            Assert.False(level.Player.isHurt);

            // Shots 1.1 seconds apart outlast invulnerability, so 19 more hits of 5 take 95 to 0.
            for (int i = 0; i < 19; i++)
            {
                Shoot();
                EngineHost.RunSeconds(1.1f);
            }
            Assert.True(level.Player.isDead);
            Assert.True(level.Fail.activeSelf);
            Assert.False(level.Victory.activeSelf);
            // Death hands input away from the player.
            Assert.False(level.Control.inputControl.asset.enabled);
            Assert.Contains("SE-lose", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);

            // The dead take no more hits.
            Shoot();
            EngineHost.RunSeconds(1.1f);
            // Health stays at 0 instead of going lower.
            Assert.Equal(0, level.Player.currentHealth);
        }

        [Fact]
        public void HydraShootsLaysItsTrapMovesUsesItsSkillAtHalfHealthIsWeakAndIsDefeated()
        {
            // Enough health that the long fight cannot end in the player's death.
            level.Player.maxHealth = level.Player.currentHealth = 100000;
            StartBattle();
            var states = new System.Collections.Generic.HashSet<string>();
            var positions = new System.Collections.Generic.HashSet<float>();
            bool shot = false, trapped = false;
            // Runs until a bullet and the trap have both been seen and the boss has stood at more
            // than two x positions, up to 3000 frames.
            for (int i = 0; i < 3000 && !(shot && trapped && positions.Count > 2); i++)
            {
                EngineHost.RunFrame();
                states.Add(level.Boss.curStateName);
                positions.Add(level.Boss.transform.position.x);
                shot |= Active<Bullet>().Length > 0;
                trapped |= level.Trap.gameObject.activeSelf;
            }
            Assert.True(shot);
            Assert.True(trapped);
            Assert.Contains("Transfer", states);
            // Every x seen in those frames is one of four points, so the boss is never observed
            // between them.
            Assert.Subset(new System.Collections.Generic.HashSet<float> { 78, 88, 90, 98 }, positions);

            // Exactly half health is low: the next choice is the skill.
            for (int i = 0; i < 1000 && level.Boss.curStateName != "Idle"; i++) EngineHost.RunFrame();
            // 150 is half of the boss's 300, so its next choice after Idle is the skill.
            level.Boss.currentHealth = 150;
            for (int i = 0; i < 1000 && level.Boss.curStateName != "Skill"; i++) EngineHost.RunFrame();
            // The skill places the boss at (95, 1).
            Assert.Equal(new Vector3(95, 1, 0), level.Boss.transform.position);
            WalkTo(93.4f);
            Assert.True(level.SkillGroup.activeSelf);
            // After the skill the boss goes Weak and, a second later, is on the ground.
            for (int i = 0; i < 1000 && level.Boss.curStateName != "Weak"; i++) EngineHost.RunFrame();
            EngineHost.RunSeconds(1);
            Assert.True(level.Boss.physicsCheck.IsGround);
            Assert.Equal("Weak", level.Boss.curStateName);

            // With 10 health left, one blow of 10 defeats it.
            level.Boss.currentHealth = 10;
            AttackBossFromLeft();
            Assert.True(level.Boss.isDead);
            Assert.Equal("Dead", level.Boss.curStateName);
            Assert.True(level.Victory.activeSelf);
            Assert.Contains("SE-win", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
            EngineHost.RunSeconds(2);
            // Two seconds after the defeat the boss is deactivated.
            Assert.False(level.Boss.gameObject.activeSelf);
        }

        [Fact]
        public void HydraNeverMovesToThePositionNearestThePlayer()
        {
            // Puts the player at x 97, next to point 98.
            level.Player.transform.position = new Vector3(97, -3, 0);
            for (int i = 0; i < 20; i++)
            {
                // Calls Transfer directly 20 times; it never picks 98, and from the other points,
                // all left of 97, the boss faces right toward the player.
                level.Boss.Transfer();
                Assert.NotEqual(98f, level.Boss.transform.position.x);
                Assert.Equal(1, level.Boss.faceDir);
            }
        }
    }
}
