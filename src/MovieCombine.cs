/*
 * Builds movie playback from parts. MovieCombine holds the enable and stop flags that gate each
 * part's Update, plus a start flag for one-time setup. MovieComplex runs its dialog, player,
 * effect, camera and sound parts together each frame and runs its event part at the end.
 * MovieContent plays a list of frames in order, writes each with a type tag, and restores normal
 * play when the last frame finishes. Binary Read in each class takes values in the order its Write
 * emits them, with nested parts handled recursively.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class MovieCombine : IMovieBase
{
     public bool Enable 
    {
        get
        {
            return m_bEnable;
        }
    }

    /// <summary>
    /// Set by subclasses on their first running Update to run one-time setup; Clear resets it so
    /// that setup runs again.
    /// </summary>
    protected bool m_bStart = false;
    /// <summary>
    /// Loaded from data; a disabled part reports done at once.
    /// </summary>
    protected bool m_bEnable = false;
    /// <summary>
    /// Set by StopMovie and cleared only by Clear.
    /// </summary>
    protected bool m_bStopMovie = false;

    public virtual void Write(CSerializer cs)
    {
        
        cs.Write(m_bEnable);
    }

    public virtual void Read(CSerializer cs)
    {
        
        m_bEnable = cs.ReadBool();
    }

    public virtual void TextRead(List<string> infoList, ref int index)
    {
        
        // Convert.ToBoolean accepts only True or False text, in any case, and throws
        // FormatException on anything else.
        m_bEnable = System.Convert.ToBoolean( infoList[index++] ); 
    }

    public virtual void Clear()
    {
        m_bStart = false;
        m_bStopMovie = false;
    }

    public virtual void Destroy()
    {

    }

    public virtual void StopMovie()
    {
        m_bStopMovie = true;
    }

    /// <summary>
    /// Subclasses call this first and stop when it returns false.
    /// </summary>
    public virtual bool Update()
    {
        if (!m_bEnable) return false;
        if (m_bStopMovie) return false;
        return true;
    }
};

public class MovieComplex : MovieCombine
{
    MovieSound m_cSound = new MovieSound();
    MovieEffect m_cEffect = new MovieEffect();
    MovieDialog m_cDialog = new MovieDialog();
    MoviePlayerComposite m_cPlayer = new MoviePlayerComposite();
    MovieCamera m_cCamera = new MovieCamera();
    MovieEvent m_cEvent = new MovieEvent();

    public override void Destroy()
    {
        base.Destroy();
        m_cSound.Destroy();
        m_cEffect.Destroy();
        m_cDialog.Destroy();
        m_cPlayer.Destroy();
        m_cCamera.Destroy();
        m_cEvent.Destroy();
    }

    public override void Clear()
    {
        base.Clear();
        m_cDialog.Clear();
        m_cPlayer.Clear();
        m_cEffect.Clear();
        m_cCamera.Clear();
        m_cSound.Clear();
        m_cEvent.Clear();
    }

    /// <summary>
    /// The event part is written last, as Read and TextRead load it.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        m_cDialog.Write(cs);
        m_cPlayer.Write(cs);
        m_cEffect.Write(cs);
        m_cCamera.Write(cs);
        m_cSound.Write(cs);
        m_cEvent.Write(cs);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_cDialog.Read(cs);
        m_cPlayer.Read(cs);
        m_cEffect.Read(cs);
        m_cCamera.Read(cs);
        m_cSound.Read(cs);
        m_cEvent.Read(cs);
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_cDialog.TextRead(infoList, ref index);
        m_cPlayer.TextRead(infoList, ref index);
        m_cEffect.TextRead(infoList, ref index);
        m_cCamera.TextRead(infoList, ref index);
        m_cSound.TextRead(infoList, ref index);
        m_cEvent.TextRead(infoList, ref index);
        
    }

    /// <summary>
    /// True only when the dialog part is enabled and holds at least one dialog.
    /// </summary>
    public bool IsDialogFrame()
    {
        if (!m_cDialog.Enable) return false;
        return m_cDialog.GetDialogCount() > 0;
    }

    /// <summary>
    /// When disabled or stopped, the event part still gets one Update and every part is destroyed.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update()) { m_cEvent.Update(); Destroy(); Debug.Log("End One Frame Movie Complex "); return false; };
        if (!m_bEnable) return false;
        if (!m_bStart)
        {
            m_bStart = true;
            Start();
        }
        // Each part's result is stored before the test, so all five parts are updated every frame
        // instead of stopping at the first one still running.
        bool bCamera = m_cCamera.Update();
        bool bDialog = m_cDialog.Update();
        bool bPlayer = m_cPlayer.Update();
        bool bEffect = m_cEffect.Update();
        bool bSound = m_cSound.Update();

        // The frame lasts while any part is running. The event part is not counted here and only
        // runs in End.
        if (!bDialog && !bPlayer && !bEffect && !bCamera && !bSound)
        {
            End();
            return false;
        }

        // update frame should dependent dialog
        if (IsDialogFrame() && !bDialog)
        {
            // When the frame has dialog, the end of the dialog ends the frame even if the camera,
            // player, effect or sound parts are still running.
            End();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Hides the game GUI, puts every role except dead or dying monsters into the movie control
    /// state, locks the player's camera and disables hotkeys. MovieContent.Update restores the GUI,
    /// hotkeys and role states after the last frame.
    /// </summary>
    void Start()
    {
        Debug.Log("in the complex");
        Singleton<EZGUIManager>.GetInstance().GUIForMovie(false);
        List<Role> lstRoles = SceneManager.RoleMan.GetAllRoles();
        foreach (Role role in lstRoles)
        {
            if (role._roleType == ROLE_TYPE.RT_MONSTER)
            {
                if (role.IsDead() || role.IsDieing()) continue;
            }
			//没死的movie主角，都set idle
            {
                ModControlMFS mcm = (ModControlMFS)role.GetModule(MODULE_TYPE.MT_CONTROL_MFS);

                if (mcm != null)
                {
                    mcm.ChangeState(new ControlEventMovie(true));
                }
            }
        }

        // Expects the current player's role to exist and to have a camera module.
        Role role1 = SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        ModCamera mc = (ModCamera)role1.GetModule(MODULE_TYPE.MT_CAMERA);
        mc.isLockCamera = true;
		
        KeyManager.hotKeyEnabled = false;
    }

    void End()
    {
        m_cEvent.Update();
        Destroy();
        Debug.Log("End One Frame Movie Complex ");
    }
}

public class MovieQTE
{
	public string m_strKey = string.Empty;
	public int m_iIndex = 0;
}

/// <summary>
/// A whole movie: it plays its frames in order, then updates its event part on each call after the
/// last frame.
/// </summary>
public class MovieContent
{
    int m_iId = 0;
    string m_strName;

    bool m_bEnable = false;

    MovieEvent m_cEvent;

    /// <summary>
    /// Index of the frame now playing; it equals m_lstFrames.Count after the last frame.
    /// </summary>
    int m_iFrameIndex = 0;
    List<MovieCombine> m_lstFrames = new List<MovieCombine>();
    public int Id { get { return m_iId; } }
    public string Name { get { return m_strName; } }
    public bool Enable { get{ return m_bEnable;}}
    
    /// <summary>
    /// Rewinds to the first frame and clears each frame; the enable flag and the event part are
    /// left as they are.
    /// </summary>
    public void Clear()
    {
        
        m_iFrameIndex = 0;
        foreach (MovieCombine frame in m_lstFrames)
        {
            frame.Clear();
        }
    }

    public void Write(CSerializer cs)
    {
        cs.Write(m_iId);
        cs.Write(m_strName);
        cs.Write(m_bEnable);

        cs.Write(m_lstFrames.Count);
        for (int i = 0; i < m_lstFrames.Count; ++i)
        {
            // Only MovieSample and MovieComplex have tags. Any other frame type is written as
            // MFT_NONE with no body, and Read then drops it.
            MovieFrameType eType = m_lstFrames[i] is MovieSample ? MovieFrameType.MFT_SAMPLE : (m_lstFrames[i] is MovieComplex ? MovieFrameType.MFT_COMPLEX : MovieFrameType.MFT_NONE);
            cs.Write((short)eType);
            if (eType != MovieFrameType.MFT_NONE)
            {
                m_lstFrames[i].Write(cs);
            }
        }
        m_cEvent.Write(cs);
    }

    public void Read(CSerializer cs)
    {
        m_iId = cs.ReadInt32();
        m_strName = cs.ReadStr();
        m_bEnable = cs.ReadBool();
        int iCount = cs.ReadInt32();

        m_lstFrames.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            short iType = cs.ReadInt16();
            switch ((MovieFrameType)iType)
            {
                case MovieFrameType.MFT_NONE:
                    break;
                case MovieFrameType.MFT_SAMPLE:
                    MovieSample sample = new MovieSample();
                    sample.Read(cs);
                    m_lstFrames.Add(sample);
                    break;
                case MovieFrameType.MFT_COMPLEX:
                    MovieComplex complex = new MovieComplex();
                    complex.Read(cs);
                    m_lstFrames.Add(complex);
                    break;
            }
        }

        m_cEvent = new MovieEvent();
        m_cEvent.Read(cs);
    }

    /// <summary>
    /// The text order differs from the binary one: the enable flag comes first, then the id and
    /// name.
    /// </summary>
    public void TextRead( List<string> infoList , ref int index)
    {

        m_bEnable = System.Convert.ToBoolean(infoList[index++]);

        m_iId = System.Convert.ToInt32(infoList[index++]);

        m_strName = infoList[index++];

        int iCount = System.Convert.ToInt32(infoList[index++]);

        for (int i = 0; i < iCount; ++i)
        {
            short iType = System.Convert.ToInt16(infoList[index++]);
            switch ((MovieFrameType)iType)
            {
                case MovieFrameType.MFT_NONE:
                    break;
                case MovieFrameType.MFT_SAMPLE:
                    MovieSample sample = new MovieSample();
                    sample.TextRead(infoList, ref index);
                    m_lstFrames.Add(sample);
                    break;
                case MovieFrameType.MFT_COMPLEX:
                    MovieComplex complex = new MovieComplex();
                    complex.TextRead(infoList, ref index);
                    m_lstFrames.Add(complex);
                    break;
            }
        }

        m_cEvent = new MovieEvent();
        m_cEvent.TextRead(infoList, ref index); 
    }

    /// <summary>
    /// Sets each frame's stop flag, so the MovieCombine.Update check reports false, and destroys
    /// the frame; m_iFrameIndex is left unchanged.
    /// </summary>
    public void StopMovie()
    {
        foreach (MovieCombine frame in m_lstFrames)
        {
            frame.StopMovie();
            frame.Destroy();
        }
    }

    public bool Update()
    {
        if (!m_bEnable) return false;
        
        // After the last frame, every later call updates the event part and reports done.
        if (m_iFrameIndex >= m_lstFrames.Count)
        {
            m_cEvent.Update();
            return false;
        }

        // When the current frame ends, the following frames are updated in the same call until one
        // keeps running. For frames A, B and C, if A ends and B ends at once, one call leaves the
        // index on C.
        if (!m_lstFrames[m_iFrameIndex].Update())
        {
            m_iFrameIndex++;
            while (m_iFrameIndex < m_lstFrames.Count && !m_lstFrames[m_iFrameIndex].Update())
            {
                m_iFrameIndex++;
            }
            // The last frame is done, so normal play is restored. This call still returns true;
            // the next call reaches the end check above.
            if (m_iFrameIndex >= m_lstFrames.Count)
            {
                // 过场演完，消除全屏画圈
                Singleton<RoleAnimationManager>.GetInstance().DetachAnimation(RoleAnimationType.Movie, Player.Instance);

                List<Role> lstRoles = SceneManager.RoleMan.GetAllRoles();
                foreach (Role role in lstRoles)
                {
                    ModControlMFS mcm = (ModControlMFS)role.GetModule(MODULE_TYPE.MT_CONTROL_MFS);

                    if (mcm != null)
                    {
                        mcm.ChangeState(new ControlEventRestoreIdle(true));
                    }
                }              

                KeyManager.hotKeyEnabled = true;
                Singleton<EZGUIManager>.GetInstance().GUIForMovie(true);
                Singleton<HpCautionEffect>.GetInstance().Check();
            }
        }
        return true;
    }
}
