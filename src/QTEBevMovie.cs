/*
 * Plays a camera sequence from QTECamManager, chosen by movieIndex, on the main camera between the
 * QTE's source and target transforms. Init fails unless the sequence, the main camera, both
 * transforms and the source role's camera module are all present. Each Update locks the player
 * camera, advances the sequence and adds the frame time. It quits once m_fAbidanceTime is reached,
 * and Quit releases the lock and drops the sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class QTEBevMovie : QTEBev
{
    #region Expose

    public int movieIndex { get; private set; }

    #endregion

    #region Construct

    public QTEBevMovie()
        : base()
    {
        isMultiBev = false;
    }
    public QTEBevMovie(QTEBevMovie clone)
        : base(clone)
    {
        movieIndex = clone.movieIndex;
        isMultiBev = false;
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevMovie(this);
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        movieIndex = int.Parse(infoList[index++]);

    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        // A negative index fails Init before the manager is asked for a sequence.
        if (movieIndex < 0)
            return false;

        movie = Singleton<QTECamManager>.GetInstance().GetQTECamMovie(movieIndex);

        if (movie == null)
            return false;

        Transform cam = Camera.main != null ? Camera.main.transform : null;
        Transform sTrans = qte.GetSourceTrans();
        Transform tTrans = qte.GetTargetTrans();
        if (cam == null || sTrans == null || tTrans == null)
            return false;

        movie.Init(cam, sTrans, tTrans);

        playerCamera = qte.GetSourceRole().GetModule(MODULE_TYPE.MT_CAMERA) as ModCamera;

        if (playerCamera == null)
            return false;

        return true;
    }

    public override bool Update()
    {
        if (movie == null || playerCamera == null)
            return false;

        // The lock is set on every frame rather than once, and it is cleared only in Quit.
        playerCamera.isLockCamera = true;

        movie.Update();

        timeCount += GameTime.deltaTime;

        // A negative duration never ends the behaviour here, so the sequence keeps running until
        // Quit is called.
        if (m_fAbidanceTime >= 0f && timeCount >= m_fAbidanceTime)
        {
            Quit();
            return false;
        }

        return true;
    }

    
	public override void Quit()
    {
        base.Quit();
        movie.Quit();
        movie = null;

        playerCamera.isLockCamera = false;

        playerCamera = null;
    }
    #endregion

    #region Private

    private QTECamMovie movie;

    private ModCamera playerCamera;


    private Transform lastParent = null;
    
    #endregion
}
