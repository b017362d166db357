/*
 * Signals a MOVIE command and carries no data beyond the forced flag.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述电影
/// </summary>

public class ControlEventMovie : ControlEventBase {
    public ControlEventMovie(Boolean Forced) : base(Forced) {
        m_iInputId = CONTROL_INPUT.MOVIE;
        m_bForced = Forced;
    }
}
