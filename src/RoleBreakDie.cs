/*
 * Empty Unity component; its Start and Update do nothing.
 */
using UnityEngine;

public class RoleBreakDie : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {

    }
}
