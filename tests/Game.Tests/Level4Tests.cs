/*
 * Drives the Cthugha stage with keyboard taps and engine frames to check the boss's sickle throws
 * and jump, its half-health phase with fireballs and a dragon head, and its defeat. Each test
 * starts with StartBattle and then either samples the boss every frame or sets its health directly
 * to force a phase change. Private fields such as AttackMode, AttackArea and Boom are read by name
 * through Get. The sickle test folds each frame's readings into running extremes and flags, and
 * asserts on them only after the loop.
 */
using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Cthugha's stage, built by the start as the program joins it, played through the keyboard.
    /// </summary>
    public class Level4Tests : BossFixture<Level4>
    {
        /// <summary>
        /// Level_4 is the scene the fixture loads before each test.
        /// </summary>
        public Level4Tests() : base("Level_4")
        {
            // The raised health keeps the long sampling loops, up to 6000 frames, from ending in
            // the player's death.
            level.Player.maxHealth = level.Player.currentHealth = 100000;
        }

        Cthugha Boss => level.Boss;

        [Fact]
        public void CthughaThrowsItsSickleStraightAndArcedAndJumpsOnThePlayer()
        {
            StartBattle();
            WalkTo(84);
            // The extremes start at MinValue and MaxValue so the first sampled sickle position
            // always replaces them; aim will hold the player's x at the moment a jump began.
            float straightTop = float.MinValue, arcTop = float.MinValue, nearest = float.MaxValue, aim = 0;
            bool jumping = false, jumped = false, struck = false;
            int health = level.Player.currentHealth;
            // The loop stops once a jump has finished and both throw kinds have been seen above a
            // height of -3, or after 6000 frames; if either was never seen, the asserts below
            // fail.
            for (int i = 0; i < 6000 && !(jumped && straightTop > -3 && arcTop > -3); i++)
            {
                // The player steps back in when a blow knocks them out of its reach.
                if (PlayerPos.x < 83.5f && !level.Player.isHurt) Tap("d");
                else EngineHost.RunFrame();
                // The code treats AttackMode 0 as the straight throw and 2 as the jump; any other
                // value while the sickle is out counts as the arced throw.
                int mode = (int)Boss.Get("AttackMode");
                // This reads jumping from the previous frame, so it must run before jumping is
                // updated; it latches true on the first frame the boss leaves Attack after a jump.
                jumped |= jumping && Boss.curStateName != "Attack";
                // Because jumping still holds the previous frame's value here, aim is taken only
                // on the frame the jump starts.
                if (!jumping && mode == 2 && Boss.curStateName == "Attack") aim = PlayerPos.x;
                jumping = mode == 2 && Boss.curStateName == "Attack";
                // The sickle and the attack area are sampled only while the boss is in Attack.
                if (Boss.curStateName != "Attack") continue;
                if (level.Sickle.gameObject.activeSelf)
                {
                    Vector3 s = level.Sickle.transform.position;
                    // nearest keeps the smallest x the sickle reached across both throw kinds.
                    nearest = System.Math.Min(nearest, s.x);
                    if (mode == 0) straightTop = Mathf.Max(straightTop, s.y);
                    else arcTop = Mathf.Max(arcTop, s.y);
                }
                // struck latches if the boss's attack area was switched on on any sampled frame.
                struck |= ((GameObject)Boss.Get("AttackArea")).activeSelf;
            }
            // Both throws fly 8 ahead at the height of the launch; the arced one rises 2 higher on the way.
            Assert.Equal(82f, nearest, 1);
            Assert.Equal(-2f, straightTop, 2);
            Assert.Equal(0f, arcTop, 1);
            Assert.True(level.Player.currentHealth < health);

            // The jump lands where the player stood, strikes there and stays.
            Assert.True(jumped && struck);
            // The landing x must be within half a unit of aim, where the player stood when the
            // jump began.
            Assert.InRange(Boss.transform.position.x - aim, -0.5f, 0.5f);
            float landed = Boss.transform.position.x;
            // The x must still match to two decimals half a second later, so the boss does not
            // slide after landing.
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(landed, Boss.transform.position.x, 2);
        }

        [Fact]
        public void AtHalfHealthCthughaFliesToTheCentreShootsFireballsSummonsADragonHeadAndFallsWeak()
        {
            StartBattle();
            RunUntil(() => Boss.curStateName == "Idle");
            // Health is set straight to 150 instead of being fought down, after the boss has
            // reached Idle, and the test then expects Transfer.
            Boss.currentHealth = 150;
            RunUntil(() => Boss.curStateName == "Transfer");
            RunUntil(() => Boss.curStateName == "Attack");
            // The exact position is the point the boss must fly to before attacking.
            Assert.Equal(new Vector3(87, 1.5f, 0), Boss.transform.position);

            // The fireball flies at the player and bursts on the floor into flames spreading both ways.
            RunUntil(() => level.FireBall_R.gameObject.activeSelf || level.FireBall_B.gameObject.activeSelf, 100);
            // Either fireball may be the one launched, so the test follows whichever is active.
            Fireball ball = level.FireBall_R.gameObject.activeSelf ? level.FireBall_R : level.FireBall_B;
            RunUntil(() => ((GameObject)ball.Get("Boom")).activeSelf, 300);
            // The ball's x when its burst first appears is the origin for the flame offsets.
            float x = ball.transform.position.x;
            Assert.Equal(-3.75f, ((GameObject)ball.Get("Boom")).transform.position.y, 2);
            var flames = new HashSet<float>();
            for (int i = 0; i < 30; i++)
            {
                EngineHost.RunFrame();
                // Offsets are rounded to whole numbers and kept in a set, so the same flame seen
                // on many frames counts once; a flame at x + 2.96 counts as 3.
                foreach (var f in Object.FindObjectsOfType<FireBallHitObject>()) flames.Add((float)System.Math.Round(f.transform.position.x - x));
            }
            // Eight offsets with none at 0: flames one to four steps out on each side of the
            // burst.
            Assert.Equal(new HashSet<float> { -4, -3, -2, -1, 1, 2, 3, 4 }, flames);
            Assert.False(ball.gameObject.activeSelf);

            // Then the skill: a dragon head breathes a stream of fireballs, and Cthugha falls weak.
            RunUntil(() => Boss.curStateName == "Skill");
            RunUntil(() => level.Heads.Any(h => h.gameObject.activeSelf), 100);
            // Single also asserts that exactly one head is active.
            DargonHead head = level.Heads.Single(h => h.gameObject.activeSelf);
            RunUntil(() => Boss.curStateName == "Weak", 100);
            // Big fireballs are counted at the moment Weak begins.
            Assert.InRange(Object.FindObjectsOfType<BigFireBall>().Length, 5, 12);
            EngineHost.RunSeconds(1);
            // Cthugha is on the ground one second into Weak; 3.5 seconds later the head is gone,
            // Cthugha is still weak, and afterwards it returns to Transfer.
            Assert.True(Boss.physicsCheck.IsGround);
            EngineHost.RunSeconds(3.5f);
            Assert.False(head.gameObject.activeSelf);
            Assert.Equal("Weak", Boss.curStateName);
            RunUntil(() => Boss.curStateName == "Transfer", 200);
        }

        [Fact]
        public void CthughaIsDefeatedIntoTheVictoryPage()
        {
            StartBattle();
            // At 10 health a few landed blows finish it.
            Boss.currentHealth = 10;
            for (int i = 0; i < 30 && !Boss.isDead; i++)
            {
                // Each try stands 1.6 left of the boss, faces right and strikes, then waits 0.4
                // seconds for the blow to land; it stops at 30 tries or on death.
                WalkTo(Boss.transform.position.x - 1.6f);
                Tap("d");
                Tap("j");
                EngineHost.RunSeconds(0.4f);
            }
            Assert.True(Boss.isDead);
            Assert.True(level.Victory.activeSelf);
            Assert.Contains("Boss_4_battle voice 08", Naninovel.Engine.GetService<Naninovel.AudioService>().Played);
            // The status line ends with the waiting state and the victory result.
            Assert.EndsWith("state=waiting result=victory", level.Status());
        }
    }
}
