/*
 * Destroys its GameObject once GameTime has run for LifeTime seconds, and reports every
 * destruction through OnDestroyMe.
 */
using UnityEngine;

public class GameObjectLife : MonoBehaviour {
    private float timeCount;
    public float LifeTime;
    public GameObjectDestroyHandler OnDestroyMe;

	// Use this for initialization
    void Start()
    {
	}
	
	// Update is called once per frame
    void Update()
    {
        // A negative LifeTime turns the countdown off.
        if (LifeTime >= 0f)
        {
            timeCount += GameTime.deltaTime;
            if (timeCount >= LifeTime)
            {
                Destroy(gameObject);
            }
        }
	}

    /// <summary>
    /// Elapsed time is kept: setting 5 after 3 seconds destroys the object 2 seconds later.
    /// </summary>
    public void SetLifeTime(float time)
    {
        LifeTime = time;
    }

    void OnDestroy()
    {
        // This runs on any destruction, not only when the time runs out.
        if (OnDestroyMe != null)
        {
            OnDestroyMe(this,new GameObjectDestroyArgs(gameObject,LifeTime) );
        }
            
    }

    static public GameObjectLife AddLife(GameObject go, float lifeTime)
    {
        if (go == null)
            return null;
        
        GameObjectLife life = go.AddComponent<GameObjectLife>();
        life.LifeTime = lifeTime;
        return life;
    }
}
