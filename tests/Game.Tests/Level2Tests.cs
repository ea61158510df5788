/*
 * Plays Ithaqua's stage from a BossFixture build, checking its four attack modes and shot, the
 * clone skill at two health levels, the weak state and snowball, and its defeat. The constructor
 * raises the player's health for every test so long fights cannot end in death. LiveClones and
 * Strike let tests count and defeat clones and the boss alike.
 */
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Ithaqua's stage, built by the start as the program joins it, played through the keyboard.
    /// </summary>
    public class Level2Tests : BossFixture<Level2>
    {
        public Level2Tests() : base("Level_2")
        {
            level.Player.maxHealth = level.Player.currentHealth = 100000;
        }

        Ithaqua Boss => level.Boss;
        /// <summary>
        /// A clone counts as live only while active and not dead.
        /// </summary>
        IthaquaClone[] LiveClones => level.Clones.Where(c => c.gameObject.activeSelf && !c.isDead).ToArray();

        /// <summary>Steps up to the unit's left and strikes, again until a blow lands.</summary>
        void Strike(EnemyUnit unit)
        {
            // Same approach as stepping up to the boss, for any EnemyUnit, with up to 40 tries; a
            // miss after all tries returns quietly.
            int health = unit.currentHealth;
            for (int i = 0; i < 40 && unit.currentHealth == health; i++)
            {
                WalkTo(unit.transform.position.x - 1.6f);
                Tap("d");
                Tap("j");
                EngineHost.RunSeconds(0.4f);
            }
        }

        [Fact]
        public void IthaquaLungesThrustsJumpsOntoThePlayerAndDodgesBeforeItsShot()
        {
            StartBattle();
            var attackArea = (GameObject)Boss.Get("AttackArea");
            bool lunged = false, thrust = false, airborne = false, jumped = false, dodged = false, shot = false;
            for (int i = 0; i < 6000 && !(lunged && thrust && jumped && dodged && shot); i++)
            {
                EngineHost.RunFrame();
                int mode = (int)Boss.Get("AttackMode");
                // Horizontal speed signed toward the player: with the boss left of the player, a
                // velocity of -4 gives -4, a move away.
                float speed = Boss.rb2D.velocity.x * System.Math.Sign(PlayerPos.x - Boss.transform.position.x);
                if (Boss.curStateName == "Attack")
                {
                    // A lunge is mode 0 with the hit area on, the boss invulnerable and moving
                    // toward the player faster than 3.
                    lunged |= mode == 0 && attackArea.activeSelf && Boss.isInvulnerable && speed > 3;
                    // A thrust is mode 1 with the hit area and trail on, faster than 10 toward the
                    // player.
                    thrust |= mode == 1 && attackArea.activeSelf && Boss.trailRenderer.enabled && speed > 10;
                    // The jump lands it beside the player.
                    jumped |= airborne && Boss.physicsCheck.IsGround && Mathf.Abs(PlayerPos.x - Boss.transform.position.x) < 2.5f;
                    // Updated after the landing check above, so jumped sees the previous frame's
                    // airborne and counts only a landing that follows a mode 2 flight.
                    airborne = mode == 2 && !Boss.physicsCheck.IsGround;
                    // A dodge is mode 3 rising while moving away faster than 3.
                    dodged |= mode == 3 && Boss.rb2D.velocity.y > 0 && speed < -3;
                }
                // The shot comes when the dodge ends, from the launcher toward the player.
                Arrow arrow = Active<Arrow>().FirstOrDefault();
                // Checks only the first arrow seen, so the assertions below run once.
                if (arrow != null && !shot)
                {
                    shot = true;
                    Assert.Equal(3, mode);
                    float x = arrow.transform.position.x;
                    EngineHost.RunSeconds(0.2f);
                    Assert.Equal(-3f, arrow.transform.position.y, 2);
                    // In 0.2 seconds the arrow flies 1.6 units toward the player, 8 per second, at
                    // height -3.
                    Assert.Equal(1.6f, (arrow.transform.position.x - x) * System.Math.Sign(PlayerPos.x - x), 2);
                }
            }
            Assert.True(lunged && thrust && jumped && dodged && shot, $"{lunged} {thrust} {jumped} {dodged} {shot}");
            Assert.True(level.Player.currentHealth < level.Player.maxHealth);
        }

        [Fact]
        public void AtHalfHealthClonesComeAndDieThenItIsWeakAndTheSnowballComes()
        {
            StartBattle();
            // Health 200 makes the next choice the skill.
            Boss.currentHealth = 200;
            RunUntil(() => Boss.curStateName == "Skill");
            RunUntil(() => LiveClones.Length > 0, 100);
            // During the skill the boss stays at (88, 0.5) while four clones appear at 74, 78, 96
            // and 100.
            Assert.Equal(new Vector3(88, 0.5f, 0), Boss.transform.position);
            Assert.Equal(new[] { 74f, 78f, 96f, 100f }, level.Clones.Take(4).Select(c => c.transform.position.x));
            Assert.Equal(4, LiveClones.Length);
            EngineHost.RunSeconds(2);
            Assert.Contains(LiveClones, c => c.curStateName == "Attack");
            Assert.Equal(new Vector3(88, 0.5f, 0), Boss.transform.position);
            // A thrust, at full speed as it starts, ends once the clone has slowed to a stop.
            IthaquaClone thrusting = null;
            // Captures the first clone thrusting at over 16 units per second; its trail is off 0.6
            // seconds later.
            RunUntil(() => (thrusting = LiveClones.FirstOrDefault(c => (int)c.Get("AttackMode") == 1 && Mathf.Abs(c.rb2D.velocity.x) > 16)) != null);
            EngineHost.RunSeconds(0.6f);
            Assert.False(thrusting.trailRenderer.enabled);

            // Weapon index 2, damage 25, shortens the clone kills.
            Tap("3");
            while (LiveClones.Length > 0) Strike(LiveClones[0]);
            // With all clones dead the boss is still in Skill; 1.2 seconds later the clones are
            // deactivated and it is Weak and grounded.
            Assert.Equal("Skill", Boss.curStateName);
            EngineHost.RunSeconds(1.2f);
            Assert.All(level.Clones, c => Assert.False(c.gameObject.activeSelf));
            Assert.Equal("Weak", Boss.curStateName);
            Assert.True(Boss.physicsCheck.IsGround);

            RunUntil(() => Boss.curStateName != "Weak", 400);
            Assert.True(level.Snowball.gameObject.activeSelf);
            // After the weak state the snowball is out and eight arrows gather around x 80.
            RunUntil(() => Active<Arrow>().Length == 8, 600);
            Assert.All(Active<Arrow>(), a => Assert.True(Mathf.Abs(a.transform.position.x - 80) < 1));
        }

        [Fact]
        public void AtAFifthOfItsHealthSixClonesComeFromTheOtherPoints()
        {
            StartBattle();
            // Calls SpwanClone directly at health 80: it raises six clones at the x values below
            // and leaves CloneIndex at 6.
            Boss.currentHealth = 80;
            Boss.SpwanClone();
            Assert.Equal(6, Boss.CloneIndex);
            Assert.Equal(new[] { 72f, 76f, 80f, 94f, 97f, 100f }, LiveClones.Select(c => c.transform.position.x));
        }

        [Fact]
        public void ItsDefeatShowsTheVictoryPageAndTakesTheSnowballAway()
        {
            StartBattle();
            // Weak, with the snowball out, as after the clones.
            Boss.SummonSnowball();
            Boss.currentHealth = 10;
            Boss.actionTimeCounter = 6;
            Boss.SwitchState(NPCState.Weak);
            // With 10 health, one blow of 10 defeats it.
            Strike(Boss);

            Assert.True(Boss.isDead);
            Assert.Equal("Dead", Boss.curStateName);
            Assert.True(level.Victory.activeSelf);
            Assert.False(level.Fail.activeSelf);
            Assert.Contains("SE-win", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
            Assert.Contains("Boss_2_battle voice 06", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
            EngineHost.RunSeconds(0.1f);
            // The snowball is taken away within 0.1 seconds of the defeat, the boss itself after
            // two more.
            Assert.False(level.Snowball.gameObject.activeSelf);
            EngineHost.RunSeconds(2);
            Assert.False(Boss.gameObject.activeSelf);
        }
    }
}
