/*
 * Exercises GameTimer, a refilling counter saved in PlayerPrefs under its id plus _value and
 * _lostValueStamp, and GameTimerMan, which holds timers by id. Tests seed those keys, make a timer
 * through Init, run frames, and read the value, the remaining span and the change events.
 */
using System;
using Melmera.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Melmera.Tests
{
    public class GameTimerTests : World
    {
        /// <summary>
        /// Each timer here refills one unit per 300 seconds, up to 5.
        /// </summary>
        static GameTimer Timer(string id, bool forceMax = true, DataSaveLocation save = DataSaveLocation.LOCAL)
        {
            return new GameObject(id).AddComponent<GameTimer>().Init(id, TimeSpan.FromSeconds(300), 5, forceMax, 0.5f, save);
        }

        [Fact]
        public void RefillsOneUnitPerIntervalSinceTheSavedLossStamp()
        {
            PlayerPrefs.SetInt("refill_value", 2);
            PlayerPrefs.SetString("refill_lostValueStamp", DateTime.UtcNow.AddSeconds(-650).ToString());
            var timer = Timer("refill");
            Run(2);
            // 650 seconds since the loss hold two whole 300-second intervals, so 2 + 2 = 4.
            Assert.Equal(4, timer.value);
            // The 50 seconds already spent on the third interval leave about 250, inside the 240
            // to 300 window.
            Assert.True(timer.remainingSpan < TimeSpan.FromSeconds(300) && timer.remainingSpan > TimeSpan.FromSeconds(240));

            // An unreadable stamp refills to full, even where the count of units overflows.
            PlayerPrefs.SetInt("lost_value", 2);
            PlayerPrefs.SetString("lost_lostValueStamp", "not a date");
            var lost = new GameObject("lost").AddComponent<GameTimer>();
            lost.intervalMultiplier = 2;
            lost.Init("lost", TimeSpan.FromSeconds(1), 5, true);
            Run(2);
            Assert.Equal(5, lost.value);
        }

        [Fact]
        public void AddSetAndFillFireTheChangeAndSaveForTheNextTimer()
        {
            var timer = Timer("use");
            int fired = 0;
            // The handler receives the change rather than the new value: -3 here, and 1 - 5 = -4
            // after Set(1) below.
            timer.onValueChange += v => fired = v;

            timer.Add(-3);
            Assert.Equal(2, timer.value);
            Assert.Equal(-3, fired);
            var again = Timer("use");
            Run(1);
            // A timer made with the same id reads back the saved value and loss stamp after a
            // frame.
            Assert.Equal(2, again.value);
            Assert.Equal(timer.lostValueTimeStamp.ToString(), again.lostValueTimeStamp.ToString());

            timer.Fill();
            Assert.Equal(5, timer.value);
            timer.Set(1);
            Assert.Equal(1, timer.value);
            Assert.Equal(-4, fired);
        }

        [Fact]
        public void KeepsTheExcessWithoutForceMaxSavesNothingForNoneAndInitsOnce()
        {
            var loose = Timer("loose", forceMax: false);
            loose.Add(-3);
            loose.Add(4);
            // Without forceMax the count passes the cap: 5 - 3 + 4 = 6.
            Assert.Equal(6, loose.value);

            // Dropping from above the cap starts the refill clock anew.
            PlayerPrefs.SetInt("over_value", 6);
            PlayerPrefs.SetString("over_lostValueStamp", DateTime.UtcNow.AddSeconds(-650).ToString());
            var over = Timer("over", forceMax: false);
            over.Add(-3);
            Run(1, 0.6f);
            // The seeded stamp is 650 seconds old. Had it been kept, two intervals would have
            // refilled 3 to 5.
            Assert.Equal(3, over.value);

            var unsaved = Timer("unsaved", save: DataSaveLocation.NONE);
            unsaved.Add(-1);
            Assert.False(PlayerPrefs.HasKey("unsaved_value"));

            // A second Init returns the same component and leaves id and maxValue as first set.
            Assert.Same(loose, loose.Init("other", TimeSpan.FromSeconds(1), 9, true));
            Assert.Equal("loose", loose.id);
            Assert.Equal(5, loose.maxValue);
        }

        [Fact]
        public void ManagerCreatesFetchesDisablesAndKeepsTimersAcrossScenes()
        {
            Player.AddScene("A", () => new GameObject("timers").AddComponent<GameTimerMan>());
            Player.AddScene("B", () => new GameObject("other"));
            SceneManager.LoadScene("A");
            var man = GameTimerMan.instance;
            var second = new GameObject("second").AddComponent<GameTimerMan>();
            Run(1);
            // The second manager is destroyed within a frame; Unity's == null is true for
            // destroyed objects.
            Assert.True(second == null);

            man.CreateTimer("stamina", TimeSpan.FromSeconds(60), 5, true);
            var timer = man.GetTimer("stamina");
            // Timers are components on the manager's own GameObject, and an unknown id gives null.
            Assert.Same(man.gameObject, timer.gameObject);
            Assert.Null(man.GetTimer("unknown"));
            man.CreateTimer("stamina", TimeSpan.FromSeconds(1), 9, true);
            Assert.Single(man.GetComponents<GameTimer>());
            // Creating an id that already exists adds no component and keeps the first maxValue.
            Assert.Equal(5, man.GetTimer("stamina").maxValue);

            man.DisableTimer("stamina");
            Assert.False(timer.enabled);
            Assert.Same(timer, man.GetTimer("stamina"));
            // GetTimer enables a disabled timer again before returning it.
            Assert.True(timer.enabled);

            SceneManager.LoadScene("B");
            Run(1);
            Assert.True(timer != null);
            // LoadScene destroys every object not kept by DontDestroyOnLoad, so both surviving
            // shows the manager's object is kept.
            Assert.Same(man, GameTimerMan.instance);
        }
    }
}
