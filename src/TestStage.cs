/*
 * Holds a UIButton reference; Awake and Dosom have empty bodies.
 */
using UnityEngine;

public class TestStage : MonoBehaviour
{
    public UIButton button;
    void Awake()
    {

    }

    void Dosom()
    {
    }

}
