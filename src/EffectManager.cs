/*
 * Plays effects by their id in the effect table. Each Add* call looks the id up, loads the prefab
 * of its resource id, places it (fixed at a point, bound under an object, flying along a ray,
 * following a target or spanning from a point to a target) and returns a new instance id; 0 means
 * nothing was created. The instance ids are what skills keep: GetEffectById and IsExist find a
 * live effect, Delete ends it. An effect whose table lifetime is over ends by itself unless it was
 * added with auto delete off; an effect bound to or following an object that is gone ends too.
 * Ended effects are deactivated and pooled per table id, and the next effect of that id reuses the
 * object.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityUtility;

public class EffectManager : SingletonMono<EffectManager>
{
    /// <summary>
    /// Hit effects that the collider part of some skills' effects plays on contact.
    /// </summary>
    public enum EFFECT_COLLIDER
    {
        EC_NONE = 0,
        EC_CQQJSJ = 385,
        EC_CQQJSJL = 386,
    }

    /// <summary>
    /// Instance ids start high so that they never meet the role ids that ActorManager also
    /// resolves.
    /// </summary>
    public const int FIRST_EFFECT_ID = 100000;

    class EffectInfo
    {
        public int tableId;
        public EffectBase effect;
        public float lifeTime;
        public float startTime;
        public bool autoDelete;
        public bool realTime;
        public bool needTarget;
        public GameObject target;
        public float followSpeed;
        public bool link;
        public Vector3 linkStart;
    }

    int m_iNextId = FIRST_EFFECT_ID;
    Dictionary<int, EffectInfo> m_mapEffects = new Dictionary<int, EffectInfo>();
    Dictionary<int, Stack<GameObject>> m_mapPool = new Dictionary<int, Stack<GameObject>>();
    List<int> m_lstEnded = new List<int>();

    public static EffectManager Instance
    {
        get { return GetInstance(); }
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    // ---------------------------------------------------------------- creation

    /// <summary>
    /// An effect standing at a point. With autoDelete off it stays until Delete.
    /// </summary>
    public int AddEffectFixure(int id, Vector3 pos, Quaternion rot)
    {
        return AddEffectFixure(id, pos, rot, true);
    }

    public int AddEffectFixure(int id, Vector3 pos, Quaternion rot, bool autoDelete)
    {
        EffectInfo info = Create(id, pos, rot, null);
        if (info == null)
            return 0;
        info.autoDelete = autoDelete;
        return info.effect.m_iId;
    }

    /// <summary>
    /// An effect bound under an object at its local origin; it ends with the object.
    /// </summary>
    public int AddEffectBind(int id, GameObject target)
    {
        if (target == null)
        {
            Debug.LogWarning("EffectManager: bind target is null for effect " + id);
            return 0;
        }
        EffectInfo info = Create(id, target.transform.position, target.transform.rotation, typeof(EffectBind));
        if (info == null)
            return 0;
        info.target = target;
        info.needTarget = true;
        if (!CallSetParam(info.effect, target, info.lifeTime))
        {
            info.effect.m_goTarget = target;
            info.effect.transform.parent = target.transform;
            info.effect.transform.localPosition = Vector3.zero;
            info.effect.transform.localRotation = Quaternion.identity;
        }
        return info.effect.m_iId;
    }

    /// <summary>
    /// An effect flying from pos with a velocity in its own local space (see EffectRadial).
    /// </summary>
    public int AddEffectRay(int id, Vector3 pos, Quaternion rot, Vector3 velocity)
    {
        EffectInfo info = Create(id, pos, rot, typeof(EffectRadial));
        if (info == null)
            return 0;
        EffectRadial radial = info.effect as EffectRadial;
        if (radial == null)
            radial = info.effect.gameObject.GetComponent<EffectRadial>();
        if (radial != null)
            radial.SetParam(info.effect.m_iId, velocity, info.lifeTime);
        return info.effect.m_iId;
    }

    /// <summary>
    /// An effect flying from pos towards a target object at speed units a second, turning to
    /// face it every frame; it ends when the target is gone.
    /// </summary>
    public int AddEffectFllow(int id, Vector3 pos, Quaternion rot, GameObject target, float speed)
    {
        EffectInfo info = Create(id, pos, rot, null);
        if (info == null)
            return 0;
        info.target = target;
        info.needTarget = true;
        info.followSpeed = speed;
        info.effect.m_goTarget = target;
        if (info.effect.gameObject.GetComponent<EffectFllow>() == null)
            info.effect.gameObject.AddComponent<EffectFllow>();
        return info.effect.m_iId;
    }

    /// <summary>
    /// An effect spanning from pos to a target object: every frame it stands at pos, faces the
    /// target and stretches its z scale to the distance.
    /// </summary>
    public int AddEffectLink(int id, Vector3 pos, Quaternion rot, GameObject target)
    {
        EffectInfo info = Create(id, pos, rot, null);
        if (info == null)
            return 0;
        info.target = target;
        info.needTarget = true;
        info.link = true;
        info.linkStart = pos;
        info.effect.m_goTarget = target;
        UpdateLink(info);
        return info.effect.m_iId;
    }

    /// <summary>
    /// Places an effect the way its table type says: bound to target, flying from srcPos along
    /// dir, following target at the speed |dir|, spanning from srcPos to target, or standing at
    /// pos (srcPos when pos is zero), under target when one is given. A movie effect (bMovie)
    /// counts its lifetime in real time, so it runs while the game clock is stopped.
    /// </summary>
    public int AddEffect(int id, Vector3 srcPos, Vector3 dir, Vector3 pos, Quaternion rot)
    {
        return AddEffect(id, srcPos, dir, pos, rot, null, false);
    }

    public int AddEffect(int id, Vector3 srcPos, Vector3 dir, Vector3 pos, Quaternion rot, GameObject target)
    {
        return AddEffect(id, srcPos, dir, pos, rot, target, false);
    }

    public int AddEffect(int id, Vector3 srcPos, Vector3 dir, Vector3 pos, Quaternion rot, GameObject target, bool bMovie)
    {
        CEffectData data = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(id);
        if (data == null)
        {
            Debug.LogWarning("EffectManager: no effect " + id + " in the effect table");
            return 0;
        }

        int effectId = 0;
        switch ((CEffectData.EFFECT_TYPE)data.Type)
        {
            case CEffectData.EFFECT_TYPE.EFFECT_TYPE_BIND:
                if (target != null)
                    effectId = AddEffectBind(id, target);
                break;
            case CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY:
                effectId = AddEffectRay(id, srcPos, rot, dir);
                break;
            case CEffectData.EFFECT_TYPE.EFFECT_TYPE_FLLOW:
                if (target != null)
                    effectId = AddEffectFllow(id, srcPos, rot, target, dir.magnitude);
                break;
            case CEffectData.EFFECT_TYPE.EFFECT_TYPE_TWO_POINTS:
                if (target != null)
                    effectId = AddEffectLink(id, srcPos, rot, target);
                break;
        }

        if (effectId == 0)
        {
            Vector3 place = (pos == Vector3.zero) ? srcPos : pos;
            EffectInfo fixure = Create(id, place, rot, null);
            if (fixure == null)
                return 0;
            effectId = fixure.effect.m_iId;
            if (target != null)
            {
                fixure.effect.m_goTarget = target;
                fixure.effect.transform.parent = target.transform;
            }
            CallSetParam(fixure.effect, target, fixure.lifeTime);
        }

        EffectInfo info;
        if (bMovie && m_mapEffects.TryGetValue(effectId, out info))
        {
            info.realTime = true;
            info.startTime = Time.time;
        }
        return effectId;
    }

    // ---------------------------------------------------------------- queries and ending

    public EffectBase GetEffectById(int id)
    {
        EffectInfo info;
        if (m_mapEffects.TryGetValue(id, out info) && info.effect != null)
            return info.effect;
        return null;
    }

    public bool IsExist(int id)
    {
        return GetEffectById(id) != null;
    }

    /// <summary>
    /// Ends an effect: its sounds stop, the object is deactivated and kept for reuse. An unknown
    /// or already ended id does nothing.
    /// </summary>
    public void Delete(int id)
    {
        EffectInfo info;
        if (!m_mapEffects.TryGetValue(id, out info))
            return;
        m_mapEffects.Remove(id);

        if (info.effect == null)
            return;

        GameObject go = info.effect.gameObject;
        EffectSoundMono sound = go.GetComponent<EffectSoundMono>();
        if (sound != null)
            Destroy(sound);

        go.transform.parent = transform;
        go.SetActive(false);

        Stack<GameObject> pool;
        if (!m_mapPool.TryGetValue(info.tableId, out pool))
        {
            pool = new Stack<GameObject>();
            m_mapPool.Add(info.tableId, pool);
        }
        pool.Push(go);
    }

    void Update()
    {
        m_lstEnded.Clear();
        foreach (KeyValuePair<int, EffectInfo> kvp in m_mapEffects)
        {
            EffectInfo info = kvp.Value;
            if (info.effect == null || (info.needTarget && info.target == null))
            {
                m_lstEnded.Add(kvp.Key);
                continue;
            }

            float now = info.realTime ? Time.time : GameTime.time;
            if (info.autoDelete && info.lifeTime > 0f && now - info.startTime >= info.lifeTime)
            {
                m_lstEnded.Add(kvp.Key);
                continue;
            }

            if (info.link)
                UpdateLink(info);
            else if (info.followSpeed > 0f)
                UpdateFollow(info);
        }

        foreach (int id in m_lstEnded)
            Delete(id);
    }

    void UpdateFollow(EffectInfo info)
    {
        Transform trans = info.effect.transform;
        Vector3 to = info.target.transform.position - trans.position;
        float step = info.followSpeed * GameTime.deltaTime;
        if (to.sqrMagnitude <= step * step)
        {
            trans.position = info.target.transform.position;
            return;
        }
        trans.rotation = Quaternion.LookRotation(to);
        trans.position += to.normalized * step;
    }

    void UpdateLink(EffectInfo info)
    {
        Transform trans = info.effect.transform;
        Vector3 to = info.target.transform.position - info.linkStart;
        trans.position = info.linkStart;
        if (to != Vector3.zero)
            trans.rotation = Quaternion.LookRotation(to);
        Vector3 scale = trans.localScale;
        scale.z = to.magnitude;
        trans.localScale = scale;
    }

    // ---------------------------------------------------------------- helpers

    /// <summary>
    /// Makes (or takes from the pool) the object of table effect id at pos and rot, gives it its
    /// EffectBase (the prefab's own, else one of defaultType, else a plain EffectBase), its sounds
    /// and a new instance id, and registers it.
    /// </summary>
    EffectInfo Create(int id, Vector3 pos, Quaternion rot, System.Type defaultType)
    {
        CEffectData data = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(id);
        if (data == null)
        {
            Debug.LogWarning("EffectManager: no effect " + id + " in the effect table");
            return null;
        }

        GameObject go = TakeFromPool(id);
        if (go != null)
        {
            go.transform.parent = transform;
            go.transform.position = pos;
            go.transform.rotation = rot;
            go.SetActive(true);
        }
        else
        {
            GameObject prefab = Singleton<CResourcesStaticManager>.GetInstance().GetRes(data.ResId, typeof(GameObject)) as GameObject;
            if (prefab != null)
                go = LoadMachine.InstantiateObject(prefab, pos, rot) as GameObject;
            if (go == null)
            {
                go = new GameObject();
                go.transform.position = pos;
                go.transform.rotation = rot;
            }
            go.name = data.Name;
            go.transform.parent = transform;
        }

        EffectBase effect = go.GetComponent<EffectBase>();
        if (effect == null)
        {
            if (defaultType != null)
                effect = go.AddComponent(defaultType) as EffectBase;
            else
                effect = go.AddComponent<EffectBase>();
        }

        int instanceId = m_iNextId++;
        effect.m_iId = instanceId;
        effect.m_sEffectType = data.Type;
        effect.m_goTarget = null;
        effect.m_fStartTime = GameTime.time;
        effect.m_fLastTime = data.LastTime;

        if (data.effectSoundData != null && data.effectSoundData.SoundID.Length > 0)
            EffectSoundMono.AddSound(data.effectSoundData, go);

        EffectInfo info = new EffectInfo();
        info.tableId = id;
        info.effect = effect;
        info.lifeTime = data.LastTime;
        info.startTime = GameTime.time;
        info.autoDelete = true;
        m_mapEffects.Add(instanceId, info);
        return info;
    }

    GameObject TakeFromPool(int id)
    {
        Stack<GameObject> pool;
        if (!m_mapPool.TryGetValue(id, out pool))
            return null;
        while (pool.Count > 0)
        {
            GameObject go = pool.Pop();
            if (go != null)
                return go;
        }
        return null;
    }

    /// <summary>
    /// Effects that set themselves up (bind and camera effects) have SetParam(id, target, time);
    /// it is called when the effect's component has one. False when it has none.
    /// </summary>
    static bool CallSetParam(EffectBase effect, GameObject target, float time)
    {
        MethodInfo method = effect.GetType().GetMethod("SetParam",
            new System.Type[] { typeof(int), typeof(GameObject), typeof(float) });
        if (method == null)
            return false;
        method.Invoke(effect, new object[] { effect.m_iId, target, time });
        return true;
    }
}
