using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// ShubNiggurath's stage, built by the start as the program joins it, played through the keyboard.
    /// </summary>
    public class Level3Tests : BossFixture<Level3>
    {
        public Level3Tests() : base("Level_3")
        {
            // The fights below are about the boss's rules, not the player's health.
            level.Player.maxHealth = level.Player.currentHealth = 100000;
            Tap("3");
        }

        /// <summary>Steps up to the unit's left, faces it and strikes once.</summary>
        void StrikeFromLeft(Transform unit)
        {
            WalkTo(unit.position.x - 1.6f);
            Tap("d");
            Tap("j");
            EngineHost.RunSeconds(0.4f);
        }

        /// <summary>The laser shows where it will fire, before its line does.</summary>
        bool LaserWarmsUp() => level.Laser.gameObject.activeSelf && !((Transform)level.Laser.Get("Line")).gameObject.activeSelf;

        /// <summary>Goes after the unit and strikes it until it dies.</summary>
        void Slay(EnemyUnit unit)
        {
            for (int i = 0; i < 1000 && !unit.isDead; i++)
            {
                Vector3 gap = unit.transform.position - PlayerPos;
                string toward = gap.x > 0 ? "d" : "a";
                Tap(toward);
                if (Mathf.Abs(gap.x) < 1.8f && Mathf.Abs(gap.y) < 1.2f)
                {
                    Tap("j");
                    EngineHost.RunSeconds(0.3f);
                }
            }
            Assert.True(unit.isDead);
        }

        /// <summary>Runs until the laser is gone, and tells the blows the player took meanwhile.</summary>
        List<int> LaserDamage()
        {
            var blows = new List<int>();
            for (int i = 0; i < 300 && level.Laser.gameObject.activeSelf; i++)
            {
                int health = level.Player.currentHealth;
                EngineHost.RunFrame();
                if (level.Player.currentHealth < health) blows.Add(health - level.Player.currentHealth);
            }
            return blows;
        }

        BreastTower RaisedTower() => level.Towers.FirstOrDefault(t => t.gameObject.activeSelf);

        static List<BreastPlatform> Platforms(BreastTower tower) => (List<BreastPlatform>)tower.Get("Platform_List");

        /// <summary>Waits for the boss to raise a tower and strikes its platforms until the tower falls.</summary>
        void BreakTower()
        {
            RunUntil(() => RaisedTower() != null && !Platforms(RaisedTower())[0].isInvulnerable, 3000);
            BreastTower tower = RaisedTower();
            List<BreastPlatform> platforms = Platforms(tower);
            for (int i = 0; i < 60 && tower.CurIndex < platforms.Count; i++)
            {
                // Only the lowest platform standing can be hurt; the ones above wait their turn.
                Assert.True(level.Boss.isInvulnerable);
                Assert.Equal(level.Boss.maxHealth, level.Boss.currentHealth);
                Assert.All(platforms.Skip(tower.CurIndex + 1), p => Assert.True(p.isInvulnerable && p.currentHealth == p.maxHealth));
                Assert.All(platforms.Take(tower.CurIndex), p => Assert.False(p.gameObject.activeSelf && !p.isDead));
                StrikeFromLeft(tower.transform);
            }
            Assert.Equal(platforms.Count, tower.CurIndex);
        }

        [Fact]
        public void TheTowerKeepsItInvulnerableUntilItsPlatformsAreBrokenFromTheBottomUpThenLeavesItWeak()
        {
            StartBattle();
            BreakTower();
            Assert.Equal("Weak", level.Boss.curStateName);
            EngineHost.RunSeconds(0.5f);
            Assert.Null(RaisedTower());
            Assert.False(level.Boss.isInvulnerable);

            int health = level.Boss.currentHealth;
            StrikeFromLeft(level.Boss.transform);
            Assert.Equal(health - 25, level.Boss.currentHealth);
            EngineHost.RunSeconds(0.5f);
            Assert.Equal((health - 25) / 300f, level.BossHPFill.fillAmount, 2);
            // Six seconds weak on the ground, then back to its moves.
            RunUntil(() => level.Boss.curStateName != "Weak", 400);
        }

        [Fact]
        public void LandMinionsChaseThePlayerAndDieAndTheTowerLaserSweepsTheFloor()
        {
            StartBattle();
            var summon = (LandBreastSummon)level.Boss.Get("LandBreasts");
            RunUntil(() => summon.LandBreasts.Count > 0);
            LandBreast minion = summon.LandBreasts[0];
            float gap = Mathf.Abs(minion.transform.position.x - PlayerPos.x);
            EngineHost.RunSeconds(3);
            Assert.True(minion.physicsCheck.IsGround);
            Assert.True(Mathf.Abs(minion.transform.position.x - PlayerPos.x) < gap - 2);
            int health = level.Player.currentHealth;
            RunUntil(() => level.Player.currentHealth < health, 500);
            Assert.Equal(health - 5, level.Player.currentHealth);

            Slay(minion);
            EngineHost.RunSeconds(0.6f);
            Assert.False(minion.gameObject.activeSelf);
            Assert.Same(minion, LandBreastPool.instance.GetObj());

            // The laser warms up, then its line sweeps the floor from one end to the other and hurts whom it crosses.
            WalkTo(86);
            var target = (Transform)level.Laser.Get("Target");
            RunUntil(LaserWarmsUp, 3000);
            RunUntil(() => !LaserWarmsUp(), 200);
            float start = target.position.x;
            Assert.Contains(15, LaserDamage());
            Assert.Equal(start < 86 ? 102 : 70, target.position.x, 1);
            Assert.InRange(Mathf.Abs(target.position.x - start), 30, 32);
            RunUntil(() => level.Boss.curStateName == "Idle", 10);
        }

        [Fact]
        public void BelowHalfItSendsFlyingMinionsSweepsItsCircleLaserAndIsDefeatedIntoTheVictoryPage()
        {
            level.Boss.currentHealth = 150;
            level.Boss.isInvulnerable = false;
            StartBattle();
            var summon = (AirBreastSummon)level.Boss.Get("AirBreasts");
            RunUntil(() => summon.AirBreasts.Count > 0);
            AirBreast minion = summon.AirBreasts[0];
            // It flies to just above the player's middle.
            RunUntil(() => Vector2.Distance(minion.transform.position, PlayerPos + new Vector3(0, 0.5f, 0)) < 1.5f);

            // No tower left: it flies to the centre and sweeps the circle laser down on the player's side, each time
            // after sending a minion, which the player strikes down first.
            bool hit = false;
            for (int i = 0; i < 4 && !hit; i++)
            {
                RunUntil(LaserWarmsUp, 1000);
                Assert.Equal(((Transform)level.Boss.Get("CenterPos")).position, level.Boss.transform.position);
                foreach (AirBreast flying in summon.AirBreasts.Where(m => m.gameObject.activeSelf).ToList()) Slay(flying);
                WalkTo(76);
                hit = LaserDamage().Contains(15);
            }
            Assert.True(hit);
            Assert.True(minion.isDead);

            level.Boss.currentHealth = 10;
            for (int i = 0; i < 30 && !level.Boss.isDead; i++) StrikeFromLeft(level.Boss.transform);
            Assert.Equal("Dead", level.Boss.curStateName);
            Assert.True(level.Victory.activeSelf);
            Assert.False(level.Fail.activeSelf);
            Assert.Contains("SE-win", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
            Assert.Contains("Boss_3_battle voice 04", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
        }

        [Fact]
        public void FelledOnItsWayToTheCentreItFiresNoLaser()
        {
            level.Boss.currentHealth = 150;
            level.Boss.isInvulnerable = false;
            StartBattle();
            RunUntil(() => level.Boss.Anim.GetBool("IsFly"));
            level.Boss.Hurt(150);
            EngineHost.RunSeconds(1.5f);
            Assert.Equal("Dead", level.Boss.curStateName);
            Assert.False(level.Laser.gameObject.activeSelf);
        }
    }
}
