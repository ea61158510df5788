/*
 * Plays Cthulhu's stage from a BossFixture build, checking the fish dive and pillar, the bubble
 * trap, the charge, the wave with its tentacles, the weak state that clears the summons, and the
 * defeat. The player is often placed by setting its position directly, so each attack can be met
 * at a chosen spot, and waits go through RunUntil, which fails the test if its frame bound runs
 * out. Sound checks read the names Naninovel's audio service has played.
 */
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Cthulhu's stage, built by the start as the program joins it, played through the keyboard.
    /// </summary>
    public class Level1Tests : BossFixture<Level1>
    {
        public Level1Tests() : base("Level_1")
        {
        }

        [Fact]
        public void FishDiveAtThePlayerAndRaiseAPillarThatHurtsAndBreaks()
        {
            // Before the battle the status line reports the boss at (92, -2) with 1200 of 1200
            // health, waiting.
            Assert.Contains("boss x=92.00 y=-2.00 hp=1200/1200 state=waiting", status());
            level.Player.maxHealth = level.Player.currentHealth = 100000;
            StartBattle();
            // Fish come out of the launcher, then dive from x -7..14 only: the player meets them there.
            RunUntil(() => FishPool.instance.Fishs.Count == 2);
            // x 8 lies within the fishes' dive range, so a pillar rises beside the player.
            WalkTo(8);
            RunUntil(() => Active<Pillar>().Length > 0);
            Pillar pillar = Active<Pillar>()[0];
            // The pillar stands at y -2, within two units of the player's x 8.
            Assert.Equal(-2f, pillar.transform.position.y);
            Assert.InRange(pillar.transform.position.x, 6f, 10f);
            Assert.True(level.Player.currentHealth < 100000);
            Assert.Contains("Boss_1_Pillar_Spawn", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);

            // One blow breaks it, and it sinks away.
            RunUntil(() => !level.Player.isInvulnerable && !level.Player.isFrozen);
            // Puts the player 1.8 left of the pillar and one unit lower, on the ground at y -3.
            level.Player.transform.position = pillar.transform.position + new Vector3(-1.8f, -1, 0);
            // A short d hold turns the player right toward the pillar before striking.
            Hold("d", 0.1f);
            Tap("j");
            EngineHost.RunSeconds(0.4f);
            Assert.True(pillar.isDead);
            // Within another 1.3 seconds the broken pillar has sunk and is deactivated.
            EngineHost.RunSeconds(1.3f);
            Assert.False(pillar.gameObject.activeSelf);
        }

        [Fact]
        public void ABubbleTrapsThePlayerForThreeSecondsThenHurtsAndLetsGo()
        {
            StartBattle();
            RunUntil(() => Active<Bubble>().Length > 0);
            Bubble bubble = Active<Bubble>()[0];
            // Moves a live bubble onto the player to trigger the trap without waiting for it to
            // drift there.
            bubble.transform.position = PlayerPos + new Vector3(0.5f, 0, 0);
            EngineHost.RunSeconds(0.1f);
            Assert.True(level.Player.isFrozen);
            Assert.False(level.Control.inputControl.asset.enabled);
            // The bubble stays 0.65 above the trapped player.
            Assert.Equal(PlayerPos.y + 0.65f, bubble.transform.position.y, 2);

            float x = PlayerPos.x;
            // While trapped, held keys and a jump move the player nowhere.
            Hold("d", 1);
            Tap("space");
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(x, PlayerPos.x, 2);
            // About 2.6 seconds in the player is still at 100; by about 3.1 seconds the trap has
            // dealt 10 and let go.
            Assert.Equal(100, level.Player.currentHealth);
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(90, level.Player.currentHealth);
            Assert.False(level.Player.isFrozen);
            Assert.False(bubble.gameObject.activeSelf);
            Hold("d", 0.5f);
            // Freed, half a second of d moves the player more than 3 units.
            Assert.True(PlayerPos.x > x + 3);
        }

        [Fact]
        public void TheChargeTheWaveAndTentaclesThenTheWeakStateClearsTheSummons()
        {
            level.Player.maxHealth = level.Player.currentHealth = 100000;
            StartBattle();
            // The player waits among the fish, so pillars stand when the wave comes.
            level.Player.transform.position = new Vector3(8, -3, 0);
            // Waits up to 1000 frames for the charge animation flag.
            RunUntil(() => level.Boss.Anim.GetBool("Cthulhu_Attack"), 1000);
            // Places the player 2.5 left of the boss and a unit lower, in the charge's path.
            level.Player.transform.position = level.Boss.transform.position + new Vector3(-2.5f, -1, 0);
            int health = level.Player.currentHealth;
            EngineHost.RunSeconds(3);
            // Three seconds of the charge take at least 15 health.
            Assert.True(level.Player.currentHealth <= health - 15);
            Assert.Contains("Boss_1_Attack_C", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);

            // Eight seconds on, the wave rises and the tentacles strike the player who comes near.
            level.Player.transform.position = new Vector3(71, -3, 0);
            // The tentacles come out with the wave risen to y -3, while the boss is in Attack.
            RunUntil(() => level.Tentacles.activeSelf, 1000);
            Assert.Equal(-3f, level.Wave.transform.position.y, 2);
            Assert.Equal("Attack", level.Boss.curStateName);
            health = level.Player.currentHealth;
            // A tentacle strike costs exactly 10, within 200 frames.
            RunUntil(() => level.Player.currentHealth == health - 10, 200);
            Assert.Contains("Boss_1_Skill", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
            // Pillars from the earlier fish phase are still standing when the wave comes.
            Assert.NotEmpty(PillarPool.instance.Pillars);

            // Going Weak hides the tentacles, clears bubbles and the pillar pool and disables
            // every fish.
            RunUntil(() => level.Boss.curStateName == "Weak", 300);
            Assert.False(level.Tentacles.activeSelf);
            Assert.Empty(Active<Bubble>());
            Assert.Empty(PillarPool.instance.Pillars);
            Assert.All(FishPool.instance.Fishs, f => Assert.False(f.isEnable));
            EngineHost.RunSeconds(1.5f);
            // 1.5 seconds later the wave has sunk to y -5 and no pillar is left active.
            Assert.Equal(-5f, level.Wave.transform.position.y, 2);
            Assert.Empty(Active<Pillar>());

            // After five seconds weak, the cycle starts over with the fish.
            EngineHost.RunSeconds(4.6f);
            Assert.Equal("Attack", level.Boss.curStateName);
            // AttackMode 0 is the fish phase that begins the cycle.
            Assert.Equal(0, level.Boss.Get("AttackMode"));
        }

        [Fact]
        public void CthulhuIsDefeatedIntoTheVictoryPageAndItsSummonsAreCleared()
        {
            level.Player.maxHealth = level.Player.currentHealth = 100000;
            StartBattle();
            // x 8 draws both bubbles and pillars before the boss is attacked.
            level.Player.transform.position = new Vector3(8, -3, 0);
            RunUntil(() => Active<Bubble>().Length > 0 && Active<Pillar>().Length > 0);
            Assert.NotEmpty(Active<Fish>());
            level.Player.transform.position = new Vector3(85, -3, 0);

            level.Boss.currentHealth = 10;
            for (int i = 0; i < 30 && !level.Boss.isDead; i++)
            {
                // A bubble may trap the player between tries, so each try first waits until the
                // player is free.
                RunUntil(() => !level.Player.isFrozen);
                WalkTo(level.Boss.transform.position.x - 2.5f);
                Tap("d");
                Tap("j");
                EngineHost.RunSeconds(0.4f);
            }
            Assert.Equal("Dead", level.Boss.curStateName);
            Assert.True(level.Victory.activeSelf);
            // The status line reports the result as victory.
            Assert.Contains("result=victory", status());
            Assert.Contains("SE-win", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
            EngineHost.RunSeconds(0.1f);
            // Fish and bubbles are gone within 0.1 seconds, pillars only after a further 1.5
            // seconds as they sink.
            Assert.Empty(Active<Fish>());
            Assert.Empty(Active<Bubble>());
            EngineHost.RunSeconds(1.5f);
            Assert.Empty(Active<Pillar>());
            Assert.False(level.Boss.gameObject.activeSelf);
        }
    }
}
