/*
 * Test projectile that moves along its local forward axis at moveSpeed and, once its lifetime
 * passes, spawns the disappear effect at its position and destroys itself.
 */
using UnityEngine;

public class HarmTest : MonoBehaviour
{
    float moveSpeed;      //移动速度
    int dispearEffect;    //消失特效
    float lifeTime;       //存活时间
    float timeCount;      //已存活时间
    void Start()
    {
    }

    void Update()
    {
        // Until SetValue runs the lifetime is zero, so the object is destroyed on its first frame.
        timeCount += GameTime.deltaTime;
        if (timeCount >= lifeTime)
        {
            SingletonMono<EffectManager>.GetInstance().AddEffect(dispearEffect, transform.position,Vector3.zero,Vector3.zero,Quaternion.identity);
            UnityEngine.Object.Destroy(gameObject);
        }
        transform.Translate(Vector3.forward * moveSpeed * GameTime.deltaTime);
    }

    public void SetValue(float speed, float life, int effect)
    {
        moveSpeed = speed;
        dispearEffect= effect;
        lifeTime = life;
    }
}
