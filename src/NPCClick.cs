/*
 * Makes an NPC clickable. A click on the NPC (OnMouseDown) marks it as the one the player is
 * dealing with: _bCall is set, so NPC walking behaviours hold still while the player talks to it,
 * and is cleared once the player moves farther than TALK_DISTANCE away or another NPC is clicked.
 */
using UnityEngine;

public class NPCClick : MonoBehaviour
{
    public const float TALK_DISTANCE = 6.0f;

    public static bool _bCall = false;
    public static NPCClick Current;

    public NpcInfo NI;

    void OnMouseDown()
    {
        Current = this;
        _bCall = true;
    }

    void Update()
    {
        if (Current != this || !_bCall)
        {
            return;
        }
        Player player = Player.Instance;
        if (player == null || Vector3.Distance(player.GetPos(), transform.position) > TALK_DISTANCE)
        {
            _bCall = false;
            Current = null;
        }
    }

    void OnDestroy()
    {
        if (Current == this)
        {
            _bCall = false;
            Current = null;
        }
    }
}
