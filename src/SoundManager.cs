/*
 * Empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
}
