/*
 * A simple cut-scene frame: a dialogue part and a camera part, without taking the roles' control
 * or the interface. It ends when both parts are done, or when its dialogue ends if it has one.
 * Data after the enable flag: the dialogue part, then the camera part.
 */
using System.Collections.Generic;
using UnityUtility;

public class MovieSample : MovieCombine
{
    MovieDialog m_cDialog = new MovieDialog();
    MovieCamera m_cCamera = new MovieCamera();

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        m_cDialog.Write(cs);
        m_cCamera.Write(cs);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_cDialog.Read(cs);
        m_cCamera.Read(cs);
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_cDialog.TextRead(infoList, ref index);
        m_cCamera.TextRead(infoList, ref index);
    }

    public override void Clear()
    {
        base.Clear();
        m_cDialog.Clear();
        m_cCamera.Clear();
    }

    public override void Destroy()
    {
        base.Destroy();
        m_cDialog.Destroy();
        m_cCamera.Destroy();
    }

    public override void StopMovie()
    {
        base.StopMovie();
        m_cDialog.StopMovie();
        m_cCamera.StopMovie();
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            Destroy();
            return false;
        }
        bool bCamera = m_cCamera.Update();
        bool bDialog = m_cDialog.Update();
        if (!bCamera && !bDialog)
            return false;
        if (m_cDialog.Enable && m_cDialog.GetDialogCount() > 0 && !bDialog)
            return false;
        return true;
    }
}
