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
            o.WriteLine("pos " + p.GetPos() + " scene " + SceneManager.scenenInfo.name + " level " + Application.loadedLevelName + " state " + p.modMFS.GetCurrentStateId());
            Input.HoldKey(KeyCode.D);
            for (int i = 0; i < 20; i++) { Game.Frames(10); o.WriteLine("pos " + p.GetPos() + " scene " + SceneManager.scenenInfo.name + " state " + p.modMFS.GetCurrentStateId()); }
            Input.ReleaseKey(KeyCode.D);
            foreach (TeleportManager t in Object.FindObjectsOfType<TeleportManager>()) o.WriteLine("tp " + t.transform.position + " col " + t.collider + " " + (t.collider != null ? t.collider.bounds.ToString() : ""));
            o.WriteLine("player col " + p.gameObject.collider + " tag " + p.gameObject.tag);
        }
    }
}
