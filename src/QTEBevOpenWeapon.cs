/*
 * Opens the player's weapon and turns on its emission for a set time, then closes it. Init only
 * requires a source role. Update checks the elapsed time before adding this frame's time and opens
 * the weapon on its first pass. Quit closes the weapon only if it was opened.
 */
using UnityEngine;
using System.Collections.Generic;

public class QTEBevOpenWeapon : QTEBev
{
    #region Construct

    public QTEBevOpenWeapon()
        : base()
    {
    }
    public QTEBevOpenWeapon(QTEBevOpenWeapon clone)
        : base(clone)
    {
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevOpenWeapon(this);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        // The multi flag is set here in Init rather than in the constructors.
        isMultiBev = true;

        if (qte.GetSourceRole() == null)
            return false;

        return true;
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        // The time check comes before this frame's time is added, and a negative duration never
        // ends the behaviour here.
        if (m_fAbidanceTime >= 0f && timeCount >= m_fAbidanceTime)
        {
            Quit();
            return false;
        }

        timeCount += GameTime.deltaTime;

        if (!isStarted)
        {
            if (Player.Instance != null)
            {
                Player.Instance.weaponManager.OpenWeapon();
                Player.Instance.weaponManager.SetWeaponEmit(true);
            }
            isStarted = true;
        }

        return true;
    }
    public override void Quit()
    {
        base.Quit();

        // isStarted guards against closing a weapon this behaviour never opened.
        if (isStarted && Player.Instance != null)
        {
            Player.Instance.weaponManager.CloseWeapon();
            Player.Instance.weaponManager.SetWeaponEmit(false);
        }
    }
    #endregion
}
