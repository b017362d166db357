/*
 * An object of the level that the scene's ObjectsManager (it registers itself at Start) may switch
 * off while the player is far away. The manager sets its State and counts down lifeTime, and
 * calls LogicDiable/LogicEnable, which switch the object's behaviours, renderers and animations
 * off and on again (the object itself stays active so that it is still found).
 */
using UnityEngine;

public class CullableItem : MonoBehaviour
{
    public Cullable_Type cullType = Cullable_Type.Far;
    public CullState State = CullState.NotCull;
    public float lifeTime;

    void Start()
    {
        if (SceneManager.Instance != null)
            SceneManager.Instance.ObjectsMan.AddItem(this);
    }

    void OnDestroy()
    {
        if (SceneManager.Instance != null)
            SceneManager.Instance.ObjectsMan.DelItem(this);
    }

    public Vector3 GetPos()
    {
        return transform.position;
    }

    public void LogicDiable()
    {
        SetLogic(false);
    }

    public void LogicEnable()
    {
        SetLogic(true);
    }

    void SetLogic(bool enable)
    {
        foreach (Behaviour behaviour in GetComponentsInChildren<Behaviour>())
        {
            if (behaviour != this)
                behaviour.enabled = enable;
        }
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
            renderer.enabled = enable;
    }
}
