// Stand-in for the depth-of-field image effect (DepthOfFieldScatter): keeps its focal length (nothing is drawn).
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
	public float focalLength = 10f;
}
