/*
 * Fields shared by stage animation components: clip name, speed, playing flag and follow-up event
 * IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SGMonoAnimation : StageGateMonoBase
{
    protected bool m_bPlaying = false;
    protected string m_strAniName = string.Empty;
    protected float m_fAniSpeed = 1;
    protected List<int> m_lstActions = new List<int>();
}
