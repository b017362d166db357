/*
 * Debug IMGUI buttons for driving the magic-figure panel. The first button creates items in the
 * hero folder. The second button shows the panel, attaches the first amulet to the second weapon
 * and opens the list for the first weapon. It needs at least one amulet and two weapons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttachMagicTest : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
	}

    void OnGUI()
    {
        if (GUILayout.Button("add magic item to player"))
        {
            // Each call creates items of a given template ID and count owned by the hero folder.
            GameData.Instance.ItemMan.CreateItem(4010001, 3, ItemOwner.ITO_HEROFOLDER);
            GameData.Instance.ItemMan.CreateItem(4020001, 4, ItemOwner.ITO_HEROFOLDER);
            GameData.Instance.ItemMan.CreateItem(4030001, 2, ItemOwner.ITO_HEROFOLDER);

            GameData.Instance.ItemMan.CreateItem(1010001, 3, ItemOwner.ITO_HEROFOLDER);
            GameData.Instance.ItemMan.CreateItem(1020001, 3, ItemOwner.ITO_HEROFOLDER);
        }

        if(GUILayout.Button("OPen magic plane"))
        {
            Player player = SceneManager.RoleMan.GetPlayer();
            ItemFolderContainer folder = player.ItemFolder;
            
            Singleton<EZGUIManager>.GetInstance().GetGUI<AttachMagicPlane>().Show();

            Dictionary<UInt64, CItemBase> weaponDict = null;
            folder.TryGetEquipData(EquipCfgType.EQCHILD_CT_WEAPON, out weaponDict);
            List<ItemWeapon> weapon = new List<ItemWeapon>();
            foreach(CItemBase item in weaponDict.Values)
            {
                weapon.Add((ItemWeapon)item);
            }

            Dictionary<UInt64, ItemMagicFigure> amuletDict = null;
            folder.TryGetAmuletData(out amuletDict);
            List<ItemMagicFigure> amulet = new List<ItemMagicFigure>();
            foreach(ItemMagicFigure item in amuletDict.Values)
            {
                amulet.Add(item);
            }

            // Attaches before SetListItem so the list shows a figure already held by another
            // weapon.
            amulet[0].AttachToWeapon(weapon[1].ID, true);

            // SetListItem runs after Show, so the panel is visible before its rows are built.
            Singleton<EZGUIManager>.GetInstance().GetGUI<AttachMagicPlane>().SetListItem(weapon[0].ID);
            weapon[0].IS_USED = true;
        }
    }
}
