/*
 * Draws a debug overlay of character health using Unity's immediate-mode GUI. A button at the
 * bottom of the screen switches the display on, and a toolbar chooses between two views: a
 * scrolling list of every role, or a box floating over each role on screen. Both views read
 * current and maximum HP from each role's attribute module, and they skip roles that have none.
 */
using UnityEngine;

public class RoleHpInfo : MonoBehaviour {

    int showMod;
    bool showContent;
	Vector2 scrollPos;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
        // Controls scale with screen width: on a 1920-pixel-wide screen each one is 192 by 96
        // pixels, and they sit along the bottom edge.
        float width = 0.1f * Screen.width;
        float height = width * 0.5f;

        if (GUI.Button(new Rect(0, Screen.height - height, width, height), "显示血量"))
        {
            showContent = true;
        }

        // Toolbar index 0 selects the list view; any other index selects the per-character boxes.
        showMod = GUI.Toolbar(new Rect(width + 5, Screen.height - height, width, height), showMod, new string[] { "列表显示", "角色显示" });



        if (!showContent)
            return;

        if (showMod == 0)
        {
            width = 0.3f * Screen.width;
            height = width * 0.5f;
            GUILayout.BeginArea(new Rect(0, Screen.height * 0.3f, width, height));
            // scrollPos is kept in a field so the scroll offset persists between OnGUI calls.
            scrollPos = GUILayout.BeginScrollView(scrollPos, true, true);
            foreach (Role role in SceneManager.RoleMan.RoleObjList)
            {
                ModAttribute modAtt = role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;

                if (modAtt == null)
                    continue;

                GUILayout.Label(role.name + role.ID + " " + role._roleType + " " + modAtt.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP) + "/" + modAtt.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP));
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
        else
        {
            foreach (Role role in SceneManager.RoleMan.RoleObjList)
            {
                DrawRoleHP(role);
            }
        }

	}

    void DrawRoleHP(Role role)
    {
        ModAttribute modAtt = role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;

        if (modAtt == null)
            return;

        // The box is anchored 1.8 units above the role's position, and a negative z means that
        // point is behind the camera.
        Vector3 worldPos = Camera.main.WorldToScreenPoint(role.GetPos() + new Vector3(0, 1.8f, 0));
        if (worldPos.z < 0)
            return;
        // Screen space has y up from the bottom while GUI space has y down from the top, so y is
        // flipped; characters behind the camera were skipped above.
        worldPos = new Vector3(worldPos.x, Screen.height - worldPos.y);

        float width = 0.1f * Screen.width;
        float height = width * 0.5f;

        // Subtracting half the width and height centres the box on the projected point.
        GUI.Box(new Rect(worldPos.x - width * 0.5f, worldPos.y - height * 0.5f, width, height), modAtt.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP) + "/" + modAtt.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP));
    }
}
