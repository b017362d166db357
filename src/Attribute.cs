/*
 * Exposes static references to an attribute UI panel and its GameObject, plus a shown flag.
 */
using UnityEngine;

public class Attribute : MonoBehaviour
{
    public static UIBistateInteractivePanel attributeUIPanel;
    public static bool panelIsShow;
    public static GameObject attributePanel = null;
    private GameObject UICamera;
    private void Awake()
    {
    }
    void Update()
    {

    }
}
