/*
 * Checks two shared services: the player data's fresh defaults and its reload from the saved
 * preferences after an engine reset, and the damage-number pool's reuse of idle displays.
 */
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The managers and pools the stages rest on.
    /// </summary>
    public class ManagerTests : Fixture
    {
        [Fact]
        public void PlayerDataStartsNewAndIsLoadedFromTheSavedCopyOnTheNextRun()
        {
            PlayerData data = PlayerManager.instance.m_Data;
            // A fresh save has -1 for both progress values and the first-run flag set.
            Assert.Equal(-1, data.Progress);
            Assert.Equal(-1, data.BossProgress);
            Assert.True(data.IsFrist);

            data.Progress = 4;
            data.BossProgress = 1;
            PlayerManager.instance.Save();
            // After the reset, PlayerPrefs.path is pointed back at the fixture's file before the
            // managers are rebuilt, so the new manager reads what Save wrote.
            EngineHost.Reset();
            PlayerPrefs.path = PrefsPath;
            Managers.Build();

            Assert.Equal(4, PlayerManager.instance.m_Data.Progress);
            Assert.Equal(1, PlayerManager.instance.m_Data.BossProgress);
        }

        [Fact]
        public void APoolHandsOutAnIdleObjectBeforeMakingANewOneFromItsPrefab()
        {
            Level0.Build();
            DamageDisplay first = DamagePool.instance.GetObj();
            // An object that has been taken but not used is handed out again.
            Assert.Same(first, DamagePool.instance.GetObj());

            // Showing a number makes the first display busy, so the next request builds a second
            // one.
            first.ShowDamage("12", new Vector3(1, 2, 0), Color.red);
            DamageDisplay second = DamagePool.instance.GetObj();
            Assert.NotSame(first, second);
            // Each copy shows its number on its own text.
            Assert.Same(first.gameObject, ((Text)first.Get("Damage_txt")).gameObject);
            Assert.Same(second.gameObject, ((Text)second.Get("Damage_txt")).gameObject);

            // After 1.1 seconds the first display switches itself off and is handed out again.
            EngineHost.RunSeconds(1.1f);
            Assert.False(first.gameObject.activeSelf);
            Assert.Same(first, DamagePool.instance.GetObj());
        }
    }
}
