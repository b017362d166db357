/*
 * On each left click, casts a ray of up to 100 units from the centre of the main camera's view. On
 * a hit, it asks DecalManager for a decal there using a random config ID from 1 to 4.
 */
using Edelweiss.DecalSystem;
using UnityEngine;

public class DecalTest : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray r = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            RaycastHit info;
            if (Physics.Raycast(r, out info, 100))
            {
                Singleton<DecalManager>.GetInstance().CreatDecal(Random.Range(1, 5), info);
            }
        }
    }
}
