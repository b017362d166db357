using System.Collections;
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
    }
}
