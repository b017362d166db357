// Stand-in for the sprite UI kit's UIPanelManager: marks the object whose child panels are managed together (the game only adds it).
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
}
