using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Program.Tests
{
    public class CoreScratchTests
    {
        ITestOutputHelper o;
        public CoreScratchTests(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Scratch()
        {
            Game.Start(5);
            Player p = Player.Instance;
            foreach (KeyCode k in new[]{KeyCode.W, KeyCode.D, KeyCode.UpArrow}) {
            Input.HoldKey(k);
            Game.Frames(30); o.WriteLine(k + " pos " + p.GetPos() + " state " + p.modMFS.GetCurrentStateId());
            Input.ReleaseKey(k); Game.Frames(3);
            }
        }
    }
}
