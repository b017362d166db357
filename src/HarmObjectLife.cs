/*
 * Gives an object a fixed lifetime, spawning one effect where it starts and another where it ends.
 */
using UnityEngine;

public class HarmObjectLife : MonoBehaviour {
    private float timeCount; 
    public float LifeTime;
    private bool startEffectSpawned;
    public int StartEffect;
    public int EndEffect;

	// Use this for initialization
    void Start()
    {
	}
	
	// Update is called once per frame
    void Update()
    {
        // The start effect fires once, on the first frame.
        if (!startEffectSpawned)
        {
            startEffectSpawned = true;
            if (StartEffect > 0) 
            {
                SingletonMono<EffectManager>.GetInstance().AddEffect(StartEffect, Vector3.zero, Vector3.zero, transform.position, Quaternion.identity, null, false);
            }
        }
        timeCount += GameTime.deltaTime;
        // A LifeTime of zero destroys the object on its first Update, right after the start
        // effect.
        if (timeCount>=LifeTime)
        {
            GameObject.Destroy(gameObject);
        }
	}

    public static HarmObjectLife AddHarmObjectLife(GameObject go,float lifeTime,int startEffect,int endEffect)
    {
        HarmObjectLife life = go.AddComponent<HarmObjectLife>();
        life.LifeTime = lifeTime;
        life.StartEffect = startEffect;
        life.EndEffect = endEffect;
        return life;
    }

    void OnDestroy()
    {
         // This runs on any destruction, so the end effect also appears when something else
         // destroys the object.
         if (EndEffect > 0) 
         {
            SingletonMono<EffectManager>.GetInstance().AddEffect(EndEffect, Vector3.zero, Vector3.zero, transform.position, Quaternion.identity, null, false);
         }
    }
}
