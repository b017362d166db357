/*
 * Builds and lays out a grouped equipment list in which each item type gets a header node with a
 * toggle button, sitting above one shared scrolling list, m_EquipList. LocateTypeNode creates a
 * header the first time a TYPE_ID is seen. It stores the header in m_mapUITypeNode and an empty
 * item list in m_mapUINowGroup, so both dictionaries gain the same key together. Pressing a
 * header's toggle calls ToggleParent, which either removes that group's items from the list or
 * removes every other group's items and inserts this one's. UpdateParentPos restacks the headers
 * in 0.685-unit steps, and UpdateListPos then moves the list under the opened header and pushes
 * the later headers below it. When _bHelp is set, ToggleParent takes a simpler expand path that
 * skips the new/old item ordering.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class EquipPlane : GUIBase
{
    #region Logic Script

    /// <summary>
    /// Returns the item list for the type, creating the header node and an empty list on first use.
    /// Returns null on a missing prefab or an unsupported TYPE_ID.
    /// </summary>
    private List<IUIListObject> LocateTypeNode(EquipItemInfo typeinfos)
    {
        // This check comes before the dictionary lookup, so a null prefab yields null even for a
        // type whose list already exists.
        if (null == m_ListParentPrefab)
        {
            Logger.LogError("Prop Plane List Child Prefab Error!");
            return null;
        }

        List<IUIListObject> lists;
        GameObject genaeratnode = null;
        // An existing entry means the header was already built, so the stored list comes back
        // unchanged.
        if (!m_mapUINowGroup.TryGetValue(typeinfos.TYPE_ID, out lists))
        {
            // Becomes the header's GameObject name; for example, TYPE_ID 2 with ID 205 gives
            // "2_205".
            string gengeratorId = typeinfos.TYPE_ID.ToString() + "_" + typeinfos.ID.ToString();
            // Types fall into four groups, {1,11,15}, {2,12,21}, {3,13,91} and {14}, and each
            // group gets one of the four vertical slots used by UpdateParentPos.
            if ((1 == typeinfos.TYPE_ID || 11 == typeinfos.TYPE_ID || 15 == typeinfos.TYPE_ID))
            {
                genaeratnode = Instantiate(m_ListParentPrefab) as GameObject;
                // Every header is parented under the KEY_R_LAYER child of m_PlaneObject, and all
                // offsets below are measured from that layer's position.
                genaeratnode.transform.parent = m_PlaneObject.transform.FindChild(KEY_R_LAYER).transform;
                genaeratnode.transform.FindChild("ItemName").GetComponent<SpriteText>().Text = typeinfos.TYPEDESC;

                // 3.30 + 1.33 = 4.63, which matches slot 1 of UpdateParentPos's formula 4.63 -
                // 0.685*(i-1).
                genaeratnode.transform.position = new Vector3(genaeratnode.transform.parent.transform.position.x - 0.03799438f, genaeratnode.transform.parent.transform.position.y + 3.30f + 1.33f, genaeratnode.transform.parent.transform.position.z - 0.5f);
            }
            else if ((2 == typeinfos.TYPE_ID || 12 == typeinfos.TYPE_ID || 21 == typeinfos.TYPE_ID))
            {
                genaeratnode = Instantiate(m_ListParentPrefab) as GameObject;
                genaeratnode.transform.parent = m_PlaneObject.transform.FindChild(KEY_R_LAYER).transform;
                genaeratnode.transform.FindChild("ItemName").GetComponent<SpriteText>().Text = typeinfos.TYPEDESC;

                // 3.945 = 4.63 - 0.685, so this is slot 2.
                genaeratnode.transform.position = new Vector3(genaeratnode.transform.parent.transform.position.x - 0.03799438f, genaeratnode.transform.parent.transform.position.y + 3.945f, genaeratnode.transform.parent.transform.position.z - 0.5f);
            }
            else if ((3 == typeinfos.TYPE_ID || 13 == typeinfos.TYPE_ID || 91 == typeinfos.TYPE_ID))
            {
                genaeratnode = Instantiate(m_ListParentPrefab) as GameObject;
                genaeratnode.transform.parent = m_PlaneObject.transform.FindChild(KEY_R_LAYER).transform;
                genaeratnode.transform.FindChild("ItemName").GetComponent<SpriteText>().Text = typeinfos.TYPEDESC;

                // 3.26 = 4.63 - 2*0.685, so this is slot 3.
                genaeratnode.transform.position = new Vector3(genaeratnode.transform.parent.transform.position.x - 0.03799438f, genaeratnode.transform.parent.transform.position.y + 3.26f, genaeratnode.transform.parent.transform.position.z - 0.5f);
            }
            else if ((14 == typeinfos.TYPE_ID))
            {
                genaeratnode = Instantiate(m_ListParentPrefab) as GameObject;
                genaeratnode.transform.parent = m_PlaneObject.transform.FindChild(KEY_R_LAYER).transform;
                genaeratnode.transform.FindChild("ItemName").GetComponent<SpriteText>().Text = typeinfos.TYPEDESC;

                // 2.575 = 4.63 - 3*0.685, so this is slot 4.
                genaeratnode.transform.position = new Vector3(genaeratnode.transform.parent.transform.position.x - 0.03799438f, genaeratnode.transform.parent.transform.position.y + 2.575f, genaeratnode.transform.parent.transform.position.z - 0.5f);
            }

            // Reached when TYPE_ID is outside the ten listed values. No header or list is
            // registered, so a later call with the same type fails the same way.
            if (null == genaeratnode)
            {
                Logger.LogError("Prop CreatParentItem failed! Info: " + gengeratorId);
                return null;
            }

            genaeratnode.gameObject.name = gengeratorId;           
            // Dictionary.Add throws on a duplicate key, so this depends on m_mapUITypeNode and
            // m_mapUINowGroup always gaining their keys together in this method.
            m_mapUITypeNode.Add(typeinfos.TYPE_ID, genaeratnode);

            // The header's toggle lives in its "ItemBtn" child; without one the header still
            // registers but never reacts to clicks.
            Transform stateItem = genaeratnode.transform.FindChild("ItemBtn");
            if(null != stateItem)
            {
                UIStateToggleBtn toggletarget = stateItem.GetComponent<UIStateToggleBtn>();
                // In help mode a new header's toggle starts at state index 0.
                if(_bHelp)
                {
                    toggletarget.curStateIndex = 0;
                    toggletarget.SetToggleState(0);
                }
                if (null != toggletarget)
                {
                    // ToggleParent reads this EquipItemInfo back through the toggle's Data to find
                    // the group by TYPE_ID.
                    toggletarget.data = typeinfos;
                    toggletarget.AddValueChangedDelegate(ToggleParent);
                }
            }

            // The same List instance goes into the map and back to the caller, so items the caller
            // adds later are seen by ToggleParent and UpdateListPos.
            lists = new List<IUIListObject>();
            m_mapUINowGroup.Add(typeinfos.TYPE_ID, lists);
        }
        return lists;
    }

    /// <summary>
    /// Recomputes m_index (slot number 1..4 to header) from the headers that exist, then moves each
    /// header to its slot so there are no gaps between them.
    /// </summary>
    private void UpdateParentPos()
    {
        // m_index is rebuilt from scratch on each call; stale slots from an earlier header set
        // would misplace nodes.
        m_index.Clear();

        // All slot positions are offsets from this layer position, the same anchor LocateTypeNode
        // uses.
        var keypos = m_PlaneObject.transform.FindChild(KEY_R_LAYER).transform.position;
        GameObject keyparent;
        // With all four headers present, each group keeps its own fixed slot. Inside each group,
        // the short-circuiting || takes the first present ID in the order listed.
        if (m_mapUITypeNode.Count == 4)
        {
            if ((m_mapUITypeNode.ContainsKey(1) && m_mapUITypeNode.TryGetValue(1, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(11) && m_mapUITypeNode.TryGetValue(11, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(15) && m_mapUITypeNode.TryGetValue(15, out keyparent)))
            {
                m_index.Add(1, keyparent);
            }

            if ((m_mapUITypeNode.ContainsKey(2) && m_mapUITypeNode.TryGetValue(2, out keyparent)) ||
                 (m_mapUITypeNode.ContainsKey(12) && m_mapUITypeNode.TryGetValue(12, out keyparent)) ||
                 (m_mapUITypeNode.ContainsKey(21) && m_mapUITypeNode.TryGetValue(21, out keyparent)))
            {
                m_index.Add(2, keyparent);
            }

            if ((m_mapUITypeNode.ContainsKey(3) && m_mapUITypeNode.TryGetValue(3, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(13) && m_mapUITypeNode.TryGetValue(13, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(91) && m_mapUITypeNode.TryGetValue(91, out keyparent)))
            {
                m_index.Add(3, keyparent);
            }

            if ((m_mapUITypeNode.ContainsKey(14) && m_mapUITypeNode.TryGetValue(14, out keyparent)))
            {
                m_index.Add(4,keyparent);
            }
        }

        // With three headers, each group takes the lowest free slot in group order. For example,
        // headers {1, 3, 14} give 1→slot 1, 3→slot 2 and 14→slot 3.
        if (m_mapUITypeNode.Count == 3)
        {
            if ((m_mapUITypeNode.ContainsKey(1) && m_mapUITypeNode.TryGetValue(1, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(11) && m_mapUITypeNode.TryGetValue(11, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(15) && m_mapUITypeNode.TryGetValue(15, out keyparent)))
            {
                m_index.Add(1, keyparent);
            }

            if ((m_mapUITypeNode.ContainsKey(2) && m_mapUITypeNode.TryGetValue(2, out keyparent)) ||
                 (m_mapUITypeNode.ContainsKey(12) && m_mapUITypeNode.TryGetValue(12, out keyparent)) ||
                 (m_mapUITypeNode.ContainsKey(21) && m_mapUITypeNode.TryGetValue(21, out keyparent)))
            {
                // Group {2,12,21} takes slot 2 after an existing slot 1, and otherwise moves up to
                // slot 1.
                if (m_index.ContainsKey(1))
                {
                    m_index.Add(2, keyparent);
                }
                else
                {
                    m_index.Add(1, keyparent);
                }
            }

            if ((m_mapUITypeNode.ContainsKey(3) && m_mapUITypeNode.TryGetValue(3, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(13) && m_mapUITypeNode.TryGetValue(13, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(91) && m_mapUITypeNode.TryGetValue(91, out keyparent)))
            {
                // Takes the first free slot from 1 upward; at most slots 1 and 2 can be filled by
                // now, so it lands in slot 3 only when both are taken.
                if (!m_index.ContainsKey(1))
                {
                    m_index.Add(1, keyparent);
                }
                else if (!m_index.ContainsKey(2))
                {
                    m_index.Add(2, keyparent);
                }
                else if (m_index.ContainsKey(2) && m_index.ContainsKey(1))
                {
                    m_index.Add(3, keyparent);
                }
            }

            // Type 14 takes the first free slot among 1..3.
            if ((m_mapUITypeNode.ContainsKey(14) && m_mapUITypeNode.TryGetValue(14, out keyparent)))
            {
                if (!m_index.ContainsKey(1))
                {
                    m_index.Add(1, keyparent);
                }
                else if (!m_index.ContainsKey(2))
                {
                    m_index.Add(2, keyparent);
                }
                else if (!m_index.ContainsKey(3))
                {
                    m_index.Add(3, keyparent);
                }
            }
        }

        // With two headers, only slots 1 and 2 are used. For example, headers {12, 14} give
        // 12→slot 1 and 14→slot 2.
        if (m_mapUITypeNode.Count == 2)
        {
            if ((m_mapUITypeNode.ContainsKey(1) && m_mapUITypeNode.TryGetValue(1, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(11) && m_mapUITypeNode.TryGetValue(11, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(15) && m_mapUITypeNode.TryGetValue(15, out keyparent)))
            {
                m_index.Add(1, keyparent);
            }

            if ((m_mapUITypeNode.ContainsKey(2) && m_mapUITypeNode.TryGetValue(2, out keyparent)) ||
                 (m_mapUITypeNode.ContainsKey(12) && m_mapUITypeNode.TryGetValue(12, out keyparent)) ||
                 (m_mapUITypeNode.ContainsKey(21) && m_mapUITypeNode.TryGetValue(21, out keyparent)))
            {
                if (m_index.ContainsKey(1))
                {
                    m_index.Add(2, keyparent);
                }
                else
                {
                    m_index.Add(1, keyparent);
                }
            }

            if ((m_mapUITypeNode.ContainsKey(3) && m_mapUITypeNode.TryGetValue(3, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(13) && m_mapUITypeNode.TryGetValue(13, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(91) && m_mapUITypeNode.TryGetValue(91, out keyparent)))
            {
                if (!m_index.ContainsKey(1))
                {
                    m_index.Add(1, keyparent);
                }
                else if (!m_index.ContainsKey(2))
                {
                    m_index.Add(2, keyparent);
                }
            }

            if ((m_mapUITypeNode.ContainsKey(14) && m_mapUITypeNode.TryGetValue(14, out keyparent)))
            {
                if (!m_index.ContainsKey(1))
                {
                    m_index.Add(1, keyparent);
                }
                else if (!m_index.ContainsKey(2))
                {
                    m_index.Add(2, keyparent);
                }
            }
               
        }
        // A single header always goes to slot 1, whatever its group. With zero or more than four
        // headers no branch matches, m_index stays empty and nothing is moved.
        if (m_mapUITypeNode.Count == 1)
        {
            if ((m_mapUITypeNode.ContainsKey(1) && m_mapUITypeNode.TryGetValue(1, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(2) && m_mapUITypeNode.TryGetValue(2, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(3) && m_mapUITypeNode.TryGetValue(3, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(11) && m_mapUITypeNode.TryGetValue(11, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(12) && m_mapUITypeNode.TryGetValue(12, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(13) && m_mapUITypeNode.TryGetValue(13, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(14) && m_mapUITypeNode.TryGetValue(14, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(15) && m_mapUITypeNode.TryGetValue(15, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(21) && m_mapUITypeNode.TryGetValue(21, out keyparent)) ||
                (m_mapUITypeNode.ContainsKey(91) && m_mapUITypeNode.TryGetValue(91, out keyparent)))
            {
                m_index.Add(1, keyparent);
            }
        }

        // Slots are filled from 1 with no gaps in the cases above, so counting up to m_index.Count
        // reaches every filled slot; the ContainsKey check skips any hole.
        for (int i = 1; i <= m_index.Count; i++)
        {
            if(m_index.ContainsKey(i))
            {
                // Each slot sits 0.685 below the previous one, for example slot 3 at keypos.y +
                // 4.63 - 1.37 = keypos.y + 3.26, with the same x and z offsets as LocateTypeNode.
                m_index[i].transform.position = new Vector3(keypos.x - 0.03799438f, keypos.y + (4.63f - 0.685f*(i-1)), keypos.z - 0.5f);
            }
        }
    }

    /// <summary>
    /// Places the list under the header for childId and moves the headers after it below the list's
    /// contents. It expects UpdateParentPos to have stacked the headers first, because it measures
    /// from their current positions.
    /// </summary>
    private void UpdateListPos(int childId ,List<IUIListObject> parentLists)
    {
        GameObject reqeunstnode;
        // When childId has no header, only the resize and slider placement at the end run.
        if (m_mapUITypeNode.TryGetValue(childId, out reqeunstnode))
        {
            // The list gets what is left of 11 units after one 0.685 row per header; for example,
            // 3 headers leave 11 - 2.055 = 8.945.
            m_EquipList.viewableArea.y = 11 - m_mapUITypeNode.Count*0.685f;
            m_EquipList.SetupCameraAndSizes();

            // 0.3425 is half a header step, so the list's center sits half its own height below
            // the header's lower half-row, putting its top just under the header.
            m_EquipList.transform.position = new Vector3(reqeunstnode.transform.position.x + 0.2f, reqeunstnode.transform.position.y - 0.3425f - m_EquipList.viewableArea.y / 2, reqeunstnode.transform.position.z + 0.2f);
            // The collider's height follows the viewable area, so the touch region shrinks and
            // grows with the header count.
            m_EquipList.transform.GetComponent<BoxCollider>().size = new Vector3(5.76f, m_EquipList.viewableArea.y, 0);

            GameObject paretnnode;
            GameObject  morenode;
            GameObject  planenode;
            GameObject morenode1;
            GameObject morenode2;
            GameObject  prop_BeComing;
            GameObject prop_empty;
            int countmax = 0;
            // countmax ends as the last key the dictionary enumerates. Only that key is compared
            // against 14 below, and the group loop skips it.
            foreach (int key in m_mapUITypeNode.Keys)
            {
                countmax = key;
            }
                // When the last key is 14 or less, the numbered-sequence logic is used; otherwise
                // the chain 15→21→91 is handled explicitly.
                if (countmax <= 14)
                {
                    foreach (int key in m_mapUITypeNode.Keys)
                    {
                        // Only the opened header is processed, and only when it is not countmax,
                        // since the last header has no following header to push down.
                        if (key < countmax && key == childId)
                        {
                            if (m_mapUITypeNode.TryGetValue(key, out paretnnode))
                            {
                                // The next header is taken as key+1, else key+2, else key+3, which
                                // covers runs such as 1,2,3,4 or 11,12,13,14 with gaps.
                                if (m_mapUITypeNode.TryGetValue(key + 1, out morenode))
                                {
                                    // One row is 1.3 plus itemSpacing, and this tests whether the
                                    // group's rows fit in the viewable height.
                                    if (parentLists.Count * (1.3f + m_EquipList.itemSpacing) < m_EquipList.viewableArea.y)
                                    {

                                        // When the rows fit, the next header sits just under them;
                                        // for example, 2 items with itemSpacing 0.1 put it 1.285 +
                                        // 2.8 = 4.085 below the opened header.
                                        morenode.transform.position = new Vector3(paretnnode.transform.position.x, paretnnode.transform.position.y - 1.285f - parentLists.Count * (1.3f + m_EquipList.itemSpacing), paretnnode.transform.position.z);


                                        // Item counts of 5, 4 and 3 replace the 1.285 gap with
                                        // their own values, so these assignments overwrite the
                                        // general one above.
                                        if (parentLists.Count == 5)
                                        {
                                            morenode.transform.position = new Vector3(paretnnode.transform.position.x, paretnnode.transform.position.y - 1.435f - parentLists.Count * (1.3f + m_EquipList.itemSpacing), paretnnode.transform.position.z);
                                        }
                                        if (parentLists.Count == 4)
                                        {
                                            morenode.transform.position = new Vector3(paretnnode.transform.position.x, paretnnode.transform.position.y - 1.865f - parentLists.Count * (1.3f + m_EquipList.itemSpacing), paretnnode.transform.position.z);
                                        }
                                        if (parentLists.Count == 3)
                                        {
                                            morenode.transform.position = new Vector3(paretnnode.transform.position.x, paretnnode.transform.position.y - 1.635f - parentLists.Count * (1.3f + m_EquipList.itemSpacing), paretnnode.transform.position.z);
                                        }

                                        // The headers after the next one follow in 0.685 steps.
                                        // childId+3 is only placed through childId+2 when both
                                        // exist.
                                        if (m_mapUITypeNode.TryGetValue(childId + 2, out morenode1))
                                        {
                                            morenode1.transform.position = new Vector3(morenode.transform.position.x, morenode.transform.position.y - 0.685f, morenode.transform.position.z);            
                                            if (m_mapUITypeNode.TryGetValue(childId + 3, out morenode2))
                                            {
                                                morenode2.transform.position = new Vector3(morenode1.transform.position.x, morenode1.transform.position.y - 0.685f, morenode1.transform.position.z);
                                            }
                                        }
                                        else
                                        {
                                            // With childId+2 absent, childId+3 moves up directly
                                            // under the next header.
                                            if (m_mapUITypeNode.TryGetValue(childId + 3, out morenode1))
                                            {
                                                morenode1.transform.position = new Vector3(morenode.transform.position.x, morenode.transform.position.y - 0.685f, morenode.transform.position.z);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // When the rows overflow, the list scrolls, so the next
                                        // header goes just below the full viewable height rather
                                        // than below every row.
                                        morenode.transform.position = new Vector3(paretnnode.transform.position.x, paretnnode.transform.position.y - 0.685f - m_EquipList.viewableArea.y, paretnnode.transform.position.z);

                                        if (m_mapUITypeNode.TryGetValue(childId + 2, out morenode1))
                                        {
                                            morenode1.transform.position = new Vector3(morenode.transform.position.x, morenode.transform.position.y - 0.685f, morenode.transform.position.z);
                                            if (m_mapUITypeNode.TryGetValue(childId + 3, out morenode2))
                                            {
                                                morenode2.transform.position = new Vector3(morenode1.transform.position.x, morenode1.transform.position.y - 0.685f, morenode1.transform.position.z);
                                            }
                                        }
                                        // Covers childId+3 without childId+2, matching the else
                                        // branch of the fitting case.
                                        if (m_mapUITypeNode.TryGetValue(childId + 3, out morenode2) && !m_mapUITypeNode.TryGetValue(childId + 2, out morenode1))
                                        {
                                            morenode2.transform.position = new Vector3(morenode.transform.position.x, morenode.transform.position.y - 0.685f, morenode.transform.position.z);
                                        }
                                    }
                                }
                                else if (!m_mapUITypeNode.TryGetValue(key + 1, out morenode) && m_mapUITypeNode.TryGetValue(key + 2, out morenode))
                                {
                                    // Next header is key+2 because key+1 is absent; the same fit
                                    // test and gaps apply as above, without the count-specific
                                    // overrides.
                                    if (parentLists.Count * (1.3f + m_EquipList.itemSpacing) < m_EquipList.viewableArea.y)
                                    {
                                        morenode.transform.position = new Vector3(paretnnode.transform.position.x, paretnnode.transform.position.y - 1.285f - parentLists.Count * (1.3f + m_EquipList.itemSpacing), paretnnode.transform.position.z);
                                    }
                                    else
                                    {
                                        morenode.transform.position = new Vector3(paretnnode.transform.position.x, paretnnode.transform.position.y - 0.685f - m_EquipList.viewableArea.y, paretnnode.transform.position.z);
                                    }


                                    // Any header at key+3 follows 0.685 below.
                                    if (m_mapUITypeNode.TryGetValue(key + 3, out morenode1))
                                    {
                                        morenode1.transform.position = new Vector3(morenode.transform.position.x, morenode.transform.position.y - 0.685f, morenode.transform.position.z);
                                    }
                                }

                                else if (!m_mapUITypeNode.TryGetValue(key + 1, out morenode) && !m_mapUITypeNode.TryGetValue(key + 2, out morenode) && m_mapUITypeNode.TryGetValue(key + 3, out morenode))
                                {
                                    // Only key+3 follows, so no further headers need moving.
                                    if (parentLists.Count * (1.3f + m_EquipList.itemSpacing) < m_EquipList.viewableArea.y)
                                    {
                                        morenode.transform.position = new Vector3(paretnnode.transform.position.x, paretnnode.transform.position.y - 1.285f - parentLists.Count * (1.3f + m_EquipList.itemSpacing), paretnnode.transform.position.z);
                                    }
                                    else
                                    {
                                        morenode.transform.position = new Vector3(paretnnode.transform.position.x, paretnnode.transform.position.y - 0.685f - m_EquipList.viewableArea.y, paretnnode.transform.position.z);
                                    }
                                }
                            }                            
                        }
                    }
                }
                else
                {
                    // Used when the last enumerated key is above 14. Only childId 15 and 21 move
                    // anything here; for other ids the headers stay where UpdateParentPos put
                    // them.
                    if (childId == 15)
                    {
                        if ( m_mapUITypeNode.TryGetValue(15, out prop_empty))
                        {
                            if (m_mapUITypeNode.TryGetValue(21, out prop_BeComing))
                            {
                                if (parentLists.Count * (1.3f + m_EquipList.itemSpacing) < m_EquipList.viewableArea.y)
                                {
                                    // This chain uses a 1.085 gap instead of the 1.285 used above.
                                    prop_BeComing.transform.position = new Vector3(prop_empty.transform.position.x, prop_empty.transform.position.y - 1.085f - parentLists.Count * (1.3f + m_EquipList.itemSpacing), prop_empty.transform.position.z);
                                }
                                else
                                {
                                    prop_BeComing.transform.position = new Vector3(prop_empty.transform.position.x, prop_empty.transform.position.y - 0.685f - m_EquipList.viewableArea.y, prop_empty.transform.position.z);
                                }

                                // 91 stacks one 0.685 step under 21.
                                if (m_mapUITypeNode.TryGetValue(91, out  planenode))
                                {
                                    planenode.transform.position = new Vector3(prop_BeComing.transform.position.x, prop_BeComing.transform.position.y - 0.685f, prop_BeComing.transform.position.z);
                                }
                            }
                            else
                            {
                                // Without 21, header 91 follows 15 directly with the same fit
                                // test.
                                if (m_mapUITypeNode.TryGetValue(91, out  planenode))
                                {
                                    if (parentLists.Count * (1.3f + m_EquipList.itemSpacing) < m_EquipList.viewableArea.y)
                                    {
                                        planenode.transform.position = new Vector3(prop_empty.transform.position.x, prop_empty.transform.position.y - 1.085f - parentLists.Count * (1.3f + m_EquipList.itemSpacing), prop_empty.transform.position.z);
                                    }
                                    else
                                    {
                                        planenode.transform.position = new Vector3(prop_empty.transform.position.x, prop_empty.transform.position.y - 0.685f - m_EquipList.viewableArea.y, prop_empty.transform.position.z);
                                    }
                                    
                                }
                            }
                        }
                    }
                    else if (childId == 21)
                    {
                        // Opening 21 moves only 91, since 15 sits above it.
                        if (m_mapUITypeNode.TryGetValue(21, out prop_BeComing))
                        {
                            if (m_mapUITypeNode.TryGetValue(91, out  planenode))
                            {
                                if (parentLists.Count * (1.3f + m_EquipList.itemSpacing) < m_EquipList.viewableArea.y)
                                {
                                    planenode.transform.position = new Vector3(prop_BeComing.transform.position.x, prop_BeComing.transform.position.y - 1.085f - parentLists.Count * (1.3f + m_EquipList.itemSpacing), prop_BeComing.transform.position.z);
                                }
                                else
                                {
                                    planenode.transform.position = new Vector3(prop_BeComing.transform.position.x, prop_BeComing.transform.position.y - 0.685f - m_EquipList.viewableArea.y, prop_BeComing.transform.position.z);
                                }
                            } 
                        }
                    }
                }                
        }
        // Runs even when childId has no header, so the list size and slider always match the
        // current header count.
        m_EquipList.viewableArea.y = 11 - m_mapUITypeNode.Count * 0.685f;
        m_EquipList.SetupCameraAndSizes();
        // The list's scrollbar is placed directly under the top slider control, offset by half the
        // scrollbar's width.
        m_EquipList.slider.transform.position = new Vector3(m_UIC_TopSlider.transform.position.x, m_UIC_TopSlider.transform.position.y - m_UIC_TopSlider.height - m_EquipList.slider.width / 2, m_UIC_TopSlider.transform.position.z);
    }

    /// <summary>
    /// Click handler wired to every header's toggle in LocateTypeNode. StateNum 1.0 collapses that
    /// group's items out of m_EquipList; any other state expands this group and collapses all
    /// others. The slider visibility is then refreshed.
    /// </summary>
    void ToggleParent(IUIObject parentitem)
    {
        // Ignores calls without a live object, so a destroyed header does nothing.
        if (null == parentitem || null == parentitem.gameObject)
        {
            return;
        }
        UIStateToggleBtn toggletarget = parentitem.gameObject.GetComponent<UIStateToggleBtn>();
        if (null == toggletarget)
        {
            return;
        }
        // Plays the toggle sound before any list change, on both the collapse and expand paths.
        SetSound(true, 5006, EZGUIManager._aTagTwo, null, null, toggletarget);
        // The cast relies on the EquipItemInfo stored as the toggle's data in LocateTypeNode.
        EquipItemInfo data = (EquipItemInfo)toggletarget.Data;

        List<IUIListObject> lists;
        // A type without a group list skips straight to the slider update.
        if (m_mapUINowGroup.TryGetValue(data.TYPE_ID, out lists))
        {
            if (!_bHelp)
            {
                // State 1.0 is treated as the request to close this group.
                if (1.0f == toggletarget.StateNum)
                {
                    foreach (IUIListObject obj in lists)
                    {
                        // m_bTest and CloseRightMenu are repeated for each item removed; an empty
                        // group removes nothing and leaves m_bTest as it was.
                        m_bTest = true;
                        CloseRightMenu();
                        m_EquipList.RemoveItem(obj, false);
                    }
                    // When the closed group is the one in m_iTypeIndex, ChangeUpInfo is called.
                    if (m_iTypeIndex == data.TYPE_ID)
                    {
                        ChangeUpInfo();
                    }
                    // With the group's items gone, the headers return to their compact 0.685
                    // stack.
                    UpdateParentPos();
                }
                else
                {
                    // Hides the header's own "ItemNew" marker once the group is opened; the header
                    // must have that child or this lookup throws.
                    UIButton btnchild = toggletarget.gameObject.transform.parent.FindChild("ItemNew").GetComponent<UIButton>();
                    if (btnchild.active)
                    {
                        btnchild.active = false;
                    }
                    
                    // The size is set and headers restacked before UpdateListPos, which measures
                    // from these positions.
                    m_EquipList.viewableArea.y = 11 - m_mapUITypeNode.Count * 0.685f;
                    m_EquipList.SetupCameraAndSizes();
                    UpdateParentPos();

                    List<IUIListObject> parentlists;
                    GameObject tempmapitem;
                    // Closes every other group. The inner loop runs once per removed item, so each
                    // other header's toggle is reset to state 1, with sound, once per item; groups
                    // with no items leave the toggles untouched.
                    foreach (int key in m_mapUINowGroup.Keys)
                    {
                        if (key != data.TYPE_ID && m_mapUINowGroup.TryGetValue(key, out parentlists))
                        {
                            foreach (IUIListObject childitem in parentlists)
                            {
                                CloseRightMenu();
                                m_EquipList.RemoveItem(childitem, false);
                                foreach (int itemChildKey in m_mapUITypeNode.Keys)
                                {
                                    if (itemChildKey != data.TYPE_ID && m_mapUITypeNode.TryGetValue(itemChildKey, out tempmapitem))
                                    {
                                        UIStateToggleBtn toggletargetChild = tempmapitem.gameObject.transform.FindChild("ItemBtn").GetComponent<UIStateToggleBtn>();
                                        toggletargetChild.curStateIndex = 1;
                                        toggletargetChild.SetToggleState(1);
                                        SetSound(true, 5006, EZGUIManager._aTagTwo, null, null, toggletargetChild);
                                    }
                                }
                            }
                        }
                    }
                    // Now that the other groups are closed, the list is placed under this header
                    // and the later headers are moved below it.
                    UpdateListPos(data.TYPE_ID, lists);

                    // These buffers are shared fields, so they are cleared before each split.
                    _list_new.Clear();
                    _list_old.Clear();

                    // Walks the group from last to first, so each buffer holds the items in
                    // reverse of their order in lists.
                    for (int i = 1; i <= lists.Count; i++)
                    {
                        IUIListObject obj = lists[lists.Count - i];
                        SetChildItemState(obj);
                        if (null != obj)
                        {
                            // The test reads data.ID of the header's type, not of obj, so within
                            // one call every item lands in the same buffer: _list_old when that ID
                            // is in m_EquipItmeInfo_NEW, else _list_new.
                            if (Player.Instance.m_RoleGrowDatas.m_EquipItmeInfo_NEW.Contains(data.ID.ToString()))
                            {
                                _list_old.Add(obj);
                            }
                            else
                            {
                                _list_new.Add(obj);
                            }
                        }
                    }
                    // When any item is in _list_new, the _list_new items go in first from position
                    // 1, then the _list_old items continue after them.
                    if (_list_new.Count > 0)
                    {
                        for (int i = 1; i <= _list_new.Count; i++)
                        {                     
                            m_EquipList.InsertItem(_list_new[i - 1], i);
                            // The button is enabled only long enough to set its ACTIVE state, then
                            // left disabled again.
                            _list_new[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;
                            _list_new[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                            _list_new[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;
                        }
                        if (_list_old.Count > 0)
                        {
                            for (int i = 1; i <= _list_old.Count; i++)
                            {
                                // Offsetting by _list_new.Count keeps these after the first block;
                                // for example, 2 new and 3 old give positions 3, 4 and 5.
                                m_EquipList.InsertItem(_list_old[i - 1], _list_new.Count + i);
                                _list_old[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;
                                _list_old[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                                _list_old[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;
                                _list_old[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
                            }
                        }
                    }
                    else
                    {
                        // When _list_new is empty, every item goes in forward order with its
                        // "ItemNew" marker set NORMAL and hidden.
                        for (int i = 1; i <= lists.Count; i++)
                        {
                            IUIListObject obj = lists[i - 1];
                            if (null != obj)
                            {
                                obj.transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;
                                obj.transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                                obj.transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;
                                obj.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
                                m_EquipList.InsertItem(obj, i);
                            }
                        }
                    }
                    
                    // SetChildItemState runs again after insertion, in the same reverse order as
                    // the split loop.
                    for (int i = 1; i <= lists.Count; i++)
                    {
                        IUIListObject obj = lists[lists.Count - i];
                        SetChildItemState(obj);
                    }
                }
            }
            else
            {
                // Help mode restacks the headers before deciding, so both collapse and expand
                // start from the compact layout.
                UpdateParentPos();
                if (1.0f == toggletarget.StateNum)
                {
                    foreach (IUIListObject obj in lists)
                    {
                        m_bTest = true;
                        CloseRightMenu();
                        m_EquipList.RemoveItem(obj, false);
                        // Removes the effect stored in m_effAIndex once and resets it to -1, so
                        // later items in the loop skip this.
                        if (-1 != m_effAIndex)
                        {
                            Singleton<GUIEffectManager>.GetInstance().RemoveEffect(m_effAIndex, true);
                            m_effAIndex = -1;
                        }
                    }
                    if (m_iTypeIndex == data.TYPE_ID)
                    {
                        ChangeUpInfo();
                    }
                    UpdateParentPos();
                }
                else
                {
                    UpdateParentPos();
                    // If the list already holds items, expanding does nothing more and returns
                    // before the slider update below.
                    if (0 != m_EquipList.items.Count)
                    {
                        return;
                    }

                    m_EquipList.viewableArea.y = 11 - m_mapUITypeNode.Count * 0.685f;
                    m_EquipList.SetupCameraAndSizes();

                    List<IUIListObject> parentlists;
                    GameObject tempmapitem;
                    // Same closing of other groups as in normal mode, but the toggle resets play
                    // no sound.
                    foreach (int key in m_mapUINowGroup.Keys)
                    {
                        if (key != data.TYPE_ID && m_mapUINowGroup.TryGetValue(key, out parentlists))
                        {
                            foreach (IUIListObject childitem in parentlists)
                            {
                                CloseRightMenu();
                                m_EquipList.RemoveItem(childitem, false);
                                foreach (int itemChildKey in m_mapUITypeNode.Keys)
                                {
                                    if (itemChildKey != data.TYPE_ID && m_mapUITypeNode.TryGetValue(itemChildKey, out tempmapitem))
                                    {
                                        UIStateToggleBtn toggletargetChild = tempmapitem.gameObject.transform.FindChild("ItemBtn").GetComponent<UIStateToggleBtn>();
                                        toggletargetChild.curStateIndex = 1;
                                        toggletargetChild.SetToggleState(1);
                                    }
                                }
                            }
                        }
                    }
                    // Items are inserted in their stored order from position 1, with no new/old
                    // split and no change to the "ItemNew" markers.
                    UpdateListPos(data.TYPE_ID, lists);
                    for (int i = 1; i <= lists.Count; i++)
                    {
                        IUIListObject obj = lists[i - 1];
                        if (null != obj)
                        {
                            m_EquipList.InsertItem(obj, i);
                            SetChildItemState(obj);
                            m_bTest = false;
                        }
                    }
                }
            }
        }

        // This compares the total row height with the viewable height in world units. The sliders
        // are hidden when the rows fit.
        if (m_EquipList.items.Count * (1.3f + m_EquipList.itemSpacing) < m_EquipList.viewableArea.y)
        {
            // Reached on every path except the help-mode early return, so the sliders always
            // reflect the list after a collapse or a normal expand.
            m_EquipList.slider.transform.active = false;
            m_UIC_TopSlider.active = false;
            m_UIC_BottomSlider.active = false;
        }
        else
        {
            m_EquipList.slider.transform.active = true;
            m_UIC_TopSlider.active = true;
            m_UIC_BottomSlider.active = true;
        }
    }
    #endregion
}
