/*
 * A countdown behaviour: each Update adds the frame's game delta time until the total exceeds the
 * set time, then disables itself and returns false from then on.
 */
using UnityEngine;

public class BevUpdateAfterAWhile : UpdateBevBase
{
    //经过n时间 关闭自己
    public float m_fAfterTime;
    private float m_fTime;

    public BevUpdateAfterAWhile(float time)
    {
        m_fAfterTime = time;
    }

    override public bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (m_fTime > m_fAfterTime)
        {

            Enable = false;
            return false;
        }
        else
        {
            m_fTime += GameTime.deltaTime;
        }
        return true;
    }
}//class
