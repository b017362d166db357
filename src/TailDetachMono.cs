/// <summary>
/// When this object is destroyed, unparents each listed particle system, stops it looping and
/// emitting, and registers it with GameObjectLife.AddLife using particleDestroyTime.
/// </summary>
[UnityEngine.AddComponentMenu(" 特效/特效销毁拖尾脱离")]
//特效销毁拖尾脱离
public class TailDetachMono : UnityEngine.MonoBehaviour
{
    public UnityEngine.ParticleSystem[] particle;
    public float particleDestroyTime = 5f;
    void OnDestroy()
    {
        if (particle != null)
        {
            foreach (UnityEngine.ParticleSystem sys in particle)
            {
                if (sys != null)
                {
                    // Detaching first keeps the system from being destroyed along with its former
                    // parent.
                    sys.transform.parent = null;
                    sys.loop = false;
                    sys.Stop();
                    GameObjectLife.AddLife(sys.gameObject, particleDestroyTime);
                }
            }
        }
    }
}
