/*
 * Marks the node of an effect prefab that the camera takes its place and direction from while a
 * cut-scene plays the effect (MovieEffectData).
 */
using UnityEngine;

public class MovieCameraLookAt : MonoBehaviour
{
}
