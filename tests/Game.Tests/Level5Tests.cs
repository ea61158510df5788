/*
 * Plays the Nyarlathotep stage: the first form's floor lightning, light waves and falling balls,
 * its change into the mask when health is set to 150, and the mask's pillars, aimed laser, orbs
 * and defeat. StartBattle here hides the fixture's own; it walks the player through the intro and
 * waits for the boss to be enabled. MeetTheMask builds on it to reach the mask's Attack state,
 * where the last two tests begin. Shot positions and latched flags are gathered frame by frame
 * inside RunUntil predicates, and Travelled turns each list of x positions into a distance.
 */
using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Nyarlathotep's stage, built by the start as the program joins it, played through the keyboard.
    /// </summary>
    public class Level5Tests : BossFixture<Level5>
    {
        /// <summary>
        /// Level_5 is the scene the fixture loads before each test.
        /// </summary>
        public Level5Tests() : base("Level_5")
        {
            // The raised health keeps waits of up to 8000 frames from ending in the player's
            // death.
            level.Player.maxHealth = level.Player.currentHealth = 100000;
        }

        /// <summary>Walks into the battle intro and waits until the boss starts.</summary>
        new void StartBattle()
        {
            // The key is held rather than tapped, so the player keeps walking right on every frame
            // until the intro's IsPlayed flag turns true.
            Keyboard.current.Press("d");
            RunUntil(() => (bool)level.Intro.Get("IsPlayed"));
            Keyboard.current.Release("d");
            // The key is released first, and "3" is tapped only once the boss is enabled.
            RunUntil(() => level.Boss.isEnable);
            Tap("3");
        }

        /// <summary>Jumps up beside the unit and strikes, again until a blow lands.</summary>
        void JumpStrike(EnemyUnit unit)
        {
            // The loop compares against the health taken before it and stops on the first change;
            // after 30 tries it returns without failing, and the caller's asserts report a miss.
            int health = unit.currentHealth;
            for (int i = 0; i < 30 && unit.currentHealth == health; i++)
            {
                WalkTo(unit.transform.position.x - 1.6f);
                Tap("d");
                // The jump comes first and the strike 0.3 seconds later so the blow is struck in
                // the air; the 0.8 second wait lets the player land before the next try or the
                // caller's checks.
                Tap("space");
                EngineHost.RunSeconds(0.3f);
                Tap("j");
                EngineHost.RunSeconds(0.8f);
            }
        }

        /// <summary>Brings the first form to half health and waits until the mask, flown to the centre, starts choosing.</summary>
        void MeetTheMask()
        {
            StartBattle();
            // The boss is waited into an idle, grounded state before its health drops, which is
            // the state the change test records its position from.
            RunUntil(() => level.Boss.curStateName == "Idle" && level.Boss.physicsCheck.IsGround);
            // Setting health to 150 triggers the change into the mask.
            level.Boss.currentHealth = 150;
            RunUntil(() => level.Mask.gameObject.activeSelf);
            RunUntil(() => level.Mask.curStateName == "Attack");
        }

        /// <summary>How far left of where it was first seen a shot has gone.</summary>
        static float Travelled(List<float> xs) => xs.Count == 0 ? 0 : xs[0] - xs.Min();

        [Fact]
        public void NyarlathotepRunsLightningAlongTheFloorSendsItsLightWaveAndDropsBallsInFlight()
        {
            StartBattle();
            var bolts = new List<float>();
            var waves = new List<float>();
            bool falling = false;
            RunUntil(() =>
            {
                // Every frame appends the x of each active shot, so the lists mix all shots of a
                // kind.
                bolts.AddRange(Active<Floor_Lightning>().Select(b => b.transform.position.x));
                waves.AddRange(Active<LightWave>().Select(w => w.transform.position.x));
                // A ball counts as falling when it points down (up.y below -0.9) while still above
                // y = -2.
                falling |= Active<Air_LightningBall>().Any(b => b.transform.up.y < -0.9f && b.transform.position.y > -2);
                // The wait ends once both spans exceed 10 and a falling ball has been seen, or
                // fails after 8000 frames.
                return Travelled(bolts) > 10 && Travelled(waves) > 10 && falling;
            }, 8000);

            // Both run along the floor towards the player, who stands to the boss's left.
            Assert.True(Travelled(bolts) > 10);
            Assert.True(Travelled(waves) > 10);
            Assert.True(falling);
            // Health below the maximum shows at least one of these attacks landed.
            Assert.True(level.Player.currentHealth < level.Player.maxHealth);
            Assert.Contains("BOSS_5_LightWave_Spawn", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
        }

        [Fact]
        public void AtHalfHealthNyarlathotepTurnsIntoTheMaskWhichRaisesTheGlassFloorsAndFliesToTheCentre()
        {
            StartBattle();
            // The status line names the boss, and after the change it names the mask instead.
            Assert.Contains("boss Nyarlathotep x=", level.Status());
            RunUntil(() => level.Boss.curStateName == "Idle" && level.Boss.physicsCheck.IsGround);
            // The boss's position is recorded while idle and grounded so the mask's x can be
            // checked against it.
            Vector3 where = level.Boss.transform.position;
            level.Boss.currentHealth = 150;
            RunUntil(() => level.Mask.gameObject.activeSelf);

            Assert.False(level.Boss.gameObject.activeSelf);
            Assert.Equal(where.x, level.Mask.transform.position.x, 1);
            Assert.All(level.GlassFloors, g => Assert.True(g.gameObject.activeSelf));
            Assert.Contains("BOSS_5_ChangeMask", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
            Assert.Contains("boss NyarlathotepMask x=", level.Status());

            // After 3.5 seconds the mask sits exactly at the centre and has begun attacking.
            EngineHost.RunSeconds(3.5f);
            Assert.Equal(new Vector3(86, 1.5f, 0), level.Mask.transform.position);
            Assert.Equal("Attack", level.Mask.curStateName);
        }

        [Fact]
        public void TheMaskSendsPillarsThatBreakTheGlassAimsItsLaserAtThePlayerAndHidesBehindOrbsUntilTheyFall()
        {
            MeetTheMask();
            // The flags only latch true across frames; fired keeps the last beam seen shooting.
            bool pillars = false, aimed = false;
            LightningLaserPoint fired = null;
            RunUntil(() =>
            {
                // Pillars count only when exactly two are active at once.
                pillars |= Active<LightningPillar>().Length == 2;
                // Only the laser point with Index 0, the first segment, is checked.
                var beam = Active<LightningLaserPoint>().FirstOrDefault(p => p.Index == 0);
                // While it aims, the first segment points at the player.
                aimed |= beam != null && !beam.ShootLine.activeSelf && Mathf.Abs(Vector2.SignedAngle(beam.transform.up, PlayerPos - beam.transform.position)) < 1;
                if (beam != null && beam.ShootLine.activeInHierarchy) fired = beam;
                // The wait ends once both pillars, a fired beam and all orbs have been seen
                // active.
                return pillars && fired != null && level.Orbs.All(o => o.gameObject.activeSelf);
            }, 6000);

            Assert.True(pillars);
            Assert.True(aimed);
            // Once the shot is over, so is its attack area.
            RunUntil(() => !fired.ShootLine.activeSelf);
            Assert.False(((GameObject)fired.Get("AttackArea")).activeSelf);
            // At least one glass floor is gone after the pillars and laser.
            Assert.Contains(level.GlassFloors, g => !g.gameObject.activeSelf);
            Assert.True(level.Player.currentHealth < level.Player.maxHealth);

            // The orbs shoot down, and the mask takes no hurt while one is left.
            RunUntil(() => Active<LightningBullet>().Length > 0);
            // The first bullet points straight down.
            Assert.True(Active<LightningBullet>()[0].transform.up.y < -0.9f);
            // Three orbs are struck first, so the mask is checked while one is still left.
            foreach (var orb in level.Orbs.Take(3)) JumpStrike(orb);
            Assert.True(level.Mask.isInvulnerable);
            JumpStrike(level.Orbs[3]);
            Assert.All(level.Orbs, o => Assert.True(o.isDead));
            // After 1.1 seconds from the last orb's death, the mask is hurtable again and the orbs
            // are inactive.
            EngineHost.RunSeconds(1.1f);
            Assert.False(level.Mask.isInvulnerable);
            Assert.All(level.Orbs, o => Assert.False(o.gameObject.activeSelf));
        }

        [Fact]
        public void TheMasksDefeatShowsTheVictoryPage()
        {
            MeetTheMask();
            // The mask is waited into an idle, hurtable state before health drops to 10, so a
            // single landed blow finishes it.
            RunUntil(() => !level.Mask.isInvulnerable && level.Mask.curStateName == "Idle");
            level.Mask.currentHealth = 10;
            JumpStrike(level.Mask);

            Assert.True(level.Mask.isDead);
            Assert.Equal("Dead", level.Mask.curStateName);
            Assert.True(level.Victory.activeSelf);
            Assert.Contains("SE-win", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
            Assert.EndsWith("result=victory", level.Status());
            // Two seconds after the defeat, the mask is switched off.
            EngineHost.RunSeconds(2);
            Assert.False(level.Mask.gameObject.activeSelf);
        }
    }
}
