using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class MfsTests
    {
        // Frames until the wolf's state is id (at most max); the wolf's distances to the player on the way.
        static bool RunUntil(Role wolf, CONTROL_STATE id, int max, List<float> dis)
        {
            for (int i = 0; i < max; i++)
            {
                Game.Frames(1);
                dis.Add(Vector3.Distance(wolf.GetPos(), global::Player.Instance.GetPos()));
                if (wolf.modMFS.GetCurrentStateId() == id)
                    return true;
            }
            return false;
        }

        // The Dancer tree (6) of monster 106 circles in from afar, side-steps around the
        // player at mid range, falls back when he comes close and goes weak at low blood.
        [Fact]
        public void DancerTreeCirclesInSideStepsFallsBackAndWeakens()
        {
            global::Player p = Game.StartOnGround();
            Monster wolf = (Monster)Game.Spawn(106, new Vector3(0f, 0.1f, 10f), 180f);
            ModAttribute att = (ModAttribute)wolf.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            List<float> dis = new List<float>();

            Assert.True(RunUntil(wolf, CONTROL_STATE.WALK_SURROUND, 10, dis), "no surround");
            Assert.True(RunUntil(wolf, CONTROL_STATE.HORIZONTAL, 150, dis), "no side-step");
            Assert.InRange(dis[dis.Count - 1], 4.5f, 5.2f);              // it spiralled in to the inner ring (5)
            Assert.True(Mathf.Abs(wolf.GetPos().x) > 1f, "went straight: " + wolf.GetPos());
            // Side-steps go round the player: the angle turns while the distance holds.
            float turned = 0f;
            for (int i = 0; i < 60; i++)
            {
                Vector3 from = wolf.GetPos() - p.GetPos();
                Game.Frames(1);
                Vector3 to = wolf.GetPos() - p.GetPos();
                if (wolf.modMFS.GetCurrentStateId() == CONTROL_STATE.HORIZONTAL)
                    turned += Vector3.Angle(new Vector3(from.x, 0f, from.z), new Vector3(to.x, 0f, to.z));
                Assert.InRange(to.magnitude, 4f, 6f);
            }
            Assert.True(turned > 30f, "side-steps turned " + turned);

            p.SetPos(wolf.GetPos() + (p.GetPos() - wolf.GetPos()).normalized * 1.5f);
            dis.Clear();
            Assert.True(RunUntil(wolf, CONTROL_STATE.FALL_BACK, 10, dis), "no fall-back");
            Game.Frames(30);
            Assert.True(Vector3.Distance(wolf.GetPos(), p.GetPos()) > 2.5f, "still close: " + Vector3.Distance(wolf.GetPos(), p.GetPos()));

            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 30f, true);
            Assert.True(RunUntil(wolf, CONTROL_STATE.WEAKNESS, 10, dis), "no weakness");
            Vector3 weak = wolf.GetPos();
            Game.Frames(30);
            Assert.Equal(CONTROL_STATE.WEAKNESS, wolf.modMFS.GetCurrentStateId());
            Assert.True(Vector3.Distance(weak, wolf.GetPos()) < 0.1f);
        }
    }
}
