/*
 * Spawns soul orbs at a point, lets them scatter under physics, then flies each one to the player
 * and credits its value on arrival. Create divides the total value among at most 15 orb instances
 * and gives each one a SoulEffect through Init. Init adds a Rigidbody and SphereCollider and
 * throws the orb with a random impulse. The fall ends after two seconds or on hitting a static
 * collider. ChangeToFollow then freezes the physics, and Update steers the orb to the player.
 * DestroySoul plays the pickup effect and passes the value to GetValueHandle.
 */
using UnityEngine;

public class SoulEffect : MonoBehaviour {

    public enum GET_VALUE_TYPE
    {
        SOULE,
        RAGE
    }

    public const float DEFAULT_SOULE_VALUE = 5.0f;
    public const float DEFAULT_RAGE_VALUE = 5.0f;
    private Rigidbody soulRigidbody;
    private SphereCollider sphereCollider;
    private bool isStart = false;

    private GET_VALUE_TYPE valueType;

    public int currentEffectId;
    /// <summary>
    /// 击杀怪物产生魂的特效
    /// </summary>
    static int effectId = 132;
    public static void CreatByMonster(Monster monster)
    {
        Vector3 pos = Vector3.zero;
        // Spawn point is the chest bone plus 0.3 up, or the monster's root plus 1.2 up when the
        // chest bone is missing.
        Transform chestTrans = monster.RoleChildObj.GetTransformByType(RoleChildType.RCT_BONE_CHEST);
        if (chestTrans == null)
        {
            pos = monster.GetTrans().position + new Vector3(0, 1.2f, 0);
        }
        else
        {
            pos = chestTrans.position + new Vector3(0, 0.3f, 0);
        }

        Create(GET_VALUE_TYPE.SOULE, pos, monster.MonInfo.SoulAmount, DEFAULT_SOULE_VALUE);
    }

    public static void Create(GET_VALUE_TYPE type, Vector3 pos,int num, float oneValue)
    {
        if (num <= 0)
        {
            return;
        }

        // The total is computed before the cap, so it is kept: 20 souls of 5 gives 100, num is
        // capped to 15, and each orb carries about 6.67.
        float addValue = num * oneValue;
        if (num > 15)
        {
            num = 15;
        }

        float value = addValue / num;


        GameObject prefabs = null;
        switch (type)
        {
            case GET_VALUE_TYPE.SOULE:
                prefabs = (GameObject)ResourceLoader.Load("Prefabs/Effect/honghun", typeof(GameObject));
                break;
            case GET_VALUE_TYPE.RAGE:
                prefabs = (GameObject)ResourceLoader.Load("Prefabs/Effect/honghun", typeof(GameObject));
                break;
        }

        if (prefabs == null)
        {
            return;
        }

        for (int i = 0; i < num; i++)
        {
            GameObject go = (GameObject)LoadMachine.InstantiateObject(prefabs);


            // Each instance gets its own SoulEffect added at runtime; its state starts from the
            // field initializers below.
            SoulEffect soul = go.AddComponent<SoulEffect>();
            soul.Init(type, pos, value);
        }
    }

    public static void Create(GET_VALUE_TYPE type, Vector3 pos, int num)
    {
        Create(type, pos, num, DEFAULT_SOULE_VALUE);
    }


    public void Init(GET_VALUE_TYPE type, Vector3 pos, float value)
    {
        gameObject.layer = 24;

        // With no player the method returns before isStart is set, so the orb stays where it was
        // created and never moves.
        if (Player.Instance == null)
            return;

        transform.position = pos + new Vector3(Random.Range(-0.2f, 0.2f), 0, Random.Range(-0.2f, 0.2f));
        valueType = type;
        soulRigidbody = gameObject.AddComponent<Rigidbody>();
        sphereCollider = gameObject.AddComponent< SphereCollider > ();

        soulRigidbody.useGravity = true;
        sphereCollider.radius = 0.1f;

        // x and z get a magnitude of 0.5 to 1 with a random sign, y gets 1 to 1.5, and the vector
        // is scaled by force (200), so orbs burst upward and outward.
        Vector3 xyz = new Vector3(Random.Range(0.5f, 1.0f), Random.Range(1f, 1.5f), Random.Range(0.5f, 1.0f));
        xyz.x = Random.Range(-1f,1f)>0?(xyz.x):(-xyz.x);
        xyz.z = Random.Range(-1f,1f)>0? (xyz.z):(-xyz.z);
        soulRigidbody.AddForce(xyz * force);

        isStart = true;
        addValue = value;

    }
    float timeCount = 0;
    float addValue = 0;
    float smoothTime = 1f;
    float force = 200f;
    Vector3 velocity = Vector3.zero;
    Vector3 targetPos = Vector3.zero;
    bool startFollow = false;
    // Update is called once per frame
    void Update()
    {
        if (!isStart)
        {
            return;
        }
        if (!startFollow)
        {
            timeCount += GameTime.deltaTime;
            // The fall phase lasts at most two seconds before the orb starts following.
            if (timeCount >= 2)
            {
                ChangeToFollow();
                startFollow = true;
            }
        }
        else
        {

            if (Player.Instance != null)
            {
                // Mathf.Lerp clamps its factor, so the aim point sinks from 3.4 to 1.2 above the
                // player over smoothTime and then stays at 1.2.
                float height = Mathf.Lerp(3.4f, 1.2f, timeCount / smoothTime);
                targetPos = Player.Instance.GetTrans().position + new Vector3(0, height, 0);
                Vector3 dir = targetPos - transform.position;
                float distance = dir.magnitude;
                float leftTime = smoothTime - timeCount;
                float moveSpeed = 0;
                if (leftTime != 0)
                {
                    // Speed is set to arrive when smoothTime is reached: 6 units away with 1
                    // second left gives 6 per second.
                    moveSpeed = distance / leftTime;
                }
                // After smoothTime, leftTime is zero or negative, so the clamp keeps a minimum
                // speed of 4.
                moveSpeed = Mathf.Clamp(moveSpeed, 4, float.MaxValue);
                transform.position += (dir.normalized * moveSpeed * GameTime.deltaTime);

                timeCount += GameTime.deltaTime;

                // Arrival means the remaining distance is shorter than this frame's step.
                if (distance < moveSpeed * GameTime.deltaTime)
                {
                    DestroySoul();
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!isStart)
        {
            return;
        }
        // Other orbs, monsters and any collider with a rigidbody are ignored; only other colliders
        // end the fall early.
        if (collision.collider.name != "honghun(Clone)" && collision.collider.tag != "Monster" && collision.collider.rigidbody == null)
        {
            if (!startFollow)
            {
                ChangeToFollow();
                startFollow = true;
            }
        }
    }

    /// <summary>
    /// Switching to follow turns the orb into a kinematic, zero-radius trigger so physics stops
    /// moving it, and resets timeCount to use it as the follow clock.
    /// </summary>
    void ChangeToFollow()
    {
        if (soulRigidbody != null)
        {
            soulRigidbody.useGravity = false;
            soulRigidbody.isKinematic = true;
            soulRigidbody.Sleep();
        }
        // Each orb draws its own flight time of 1 to 1.5 seconds, so a burst of orbs arrives
        // spread out.
        smoothTime = Random.Range(1f, 1.5f);
        timeCount = 0;
        if (sphereCollider != null)
        {
            sphereCollider.radius = 0f;
            sphereCollider.isTrigger = true;
        }
    }

    static void GetValueHandle(GET_VALUE_TYPE type,float value)
    {
        Player player = Player.Instance;
        if (player == null)
        {			
			return; 
		}
		  
        switch (type)
        {
            case GET_VALUE_TYPE.SOULE:
                // Soul value is added to the ATT_HunVal attribute, and the new total is then read
                // back for the talent panel checks.
                player.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HunVal, value, true);
                // The first souls bring the soul value onto the HUD.
                if (!player.m_RoleGrowDatas.bHunzhi)
                {
                    player.m_RoleGrowDatas.bHunzhi = true;
                    if (PlayerGUI.Instance != null && PlayerGUI.Instance._cPlayerPanel.activeSelf)
                        PlayerGUI.Instance.Show();
                }
				int hunLevel = (int)Player.Instance.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal);
				if(hunLevel >= 15000)
				{
					EZGUIManager.GetInstance().GetGUI<AdeptTalentPlane>().SetLeftSoul(1000603);
				}
				else if (hunLevel >= 10000)
				{
					EZGUIManager.GetInstance().GetGUI<AdeptTalentPlane>().SetLeftSoul(1000602);
				}
				else if (hunLevel >= 8000)
				{
					EZGUIManager.GetInstance().GetGUI<AdeptTalentPlane>().SetLeftSoul(1000601);
				}
				else if (hunLevel >= 5000)
				{
					EZGUIManager.GetInstance().GetGUI<AdeptTalentPlane>().SetLeftSoul(1000600);
				}
				else if (hunLevel >= 2000)
				{
					EZGUIManager.GetInstance().GetGUI<AdeptTalentPlane>().SetLeftSoul(1000604);
				}
                break;
            case GET_VALUE_TYPE.RAGE:

                	// Rage value goes to the player's SystemAmbit instead of an attribute.
                	player.SystemAmbit.AddRageSoule(value);
                break;
        }
    }

    void AddHelp()
    { 
    
    }

    /// <summary>
    /// 显示拾取魂
    /// </summary>
    void ShowGetSoulEffect()
    {
        if (Player.Instance != null)
        {
            if (Player.Instance.roleGameObject.EffectTrans[CHILD_EFFECT_POINT.CHEST] != null)
            {
                // The pickup effect (id 132) binds to the chest point when there is one, otherwise
                // to the top point raised 1.5.
                Player.Instance.roleGameObject.BindEffect(CHILD_EFFECT_POINT.CHEST, effectId,
                    Vector3.zero,
                    Vector3.zero);
            }
            else
            {
                Player.Instance.roleGameObject.BindEffect(CHILD_EFFECT_POINT.TOP, effectId,
                      new Vector3(0, 1.5f, 0),
                      Vector3.zero);
            }
        }
    }

    void DestroySoul()
    {
        if (gameObject == null)
        {
            return;
        }
        ShowGetSoulEffect();
        // Unity's Destroy only takes effect at the end of the frame, so the value is still
        // credited by the call that follows.
        Destroy(gameObject);
        GetValueHandle(valueType, addValue);
    }
}
