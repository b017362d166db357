using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class StartTests
    {
        int steps;

        IEnumerator Count()
        {
            steps++;
            yield return null;
            steps++;
            yield return new WaitForSeconds(0.1f);
            steps++;
        }

        [Fact]
        public void MainStartsAndRunsCoroutinesAcrossFrames()
        {
            global::Main main = Game.Start();
            Assert.Same(main, global::Main.Instance);
            Assert.Equal("Main", main.gameObject.name);

            global::Main.Instance.StartCoroutine(Count());
            Assert.Equal(1, steps);
            Game.Frames(1);
            Assert.Equal(2, steps);
            Game.Frames(5);
            Assert.Equal(3, steps);
        }

        // The host's `place`: a designer's fragment (a death zone with its trigger box) is built into the level, and
        // the player who walks into it dies through the zone's own trigger message.
        [Fact]
        public void PlacedDeathZoneKillsThePlayerWhoWalksIntoIt()
        {
            global::Player player = Game.StartOnGround();
            string file = Path.Combine(Path.GetTempPath(), "deathzone.json");
            File.WriteAllText(file, "{\"name\":\"DeathZone\",\"components\":[{\"type\":\"BoxCollider\",\"isTrigger\":true," +
                "\"size\":[2,3,2]},{\"type\":\"StageTriggerMonsterDie\",\"m_Type\":\"Player\"}]}");
            GameObject zone = EngineHost.Place(file, new Vector3(4, 0, 0));
            Assert.Equal("DeathZone", zone.name);
            Game.Frames(5);
            Assert.False(player.IsDead() || player.IsDieing());
            Input.HoldKey(KeyCode.D);
            Game.Frames(60);
            Input.ReleaseKey(KeyCode.D);
            Assert.True(player.IsDead() || player.IsDieing());
        }

        // A logged exception starts the bug reporter in the data folder, and the day's log file goes on:
        // a warning logged after it reaches the file too.
        [Fact]
        public void TheDaysLogFileGoesOnAfterALoggedException()
        {
            Game.Start();
            string mark = Guid.NewGuid().ToString("N");
            Debug.LogException(new InvalidOperationException("thrown " + mark));
            Debug.LogWarning("after " + mark);
            global::Main.Quit();
            DateTime now = DateTime.Now;
            string text = File.ReadAllText(Path.Combine("Log", "game_" + now.Year + "_" + now.Month + "_" + now.Day + ".log"));
            Assert.Contains("Exception : InvalidOperationException: thrown " + mark, text);
            Assert.Contains("Warning : after " + mark, text);
        }
    }
}
