/*
 * Plain record pairing a part ID and type with a bind position and prefab path.
 */
using UnityEngine;
using DeckSystem;
using GameUtils;

public class RolePartInfo
{
    public int              ID            ;
    public RolePartType     rolePartType  ;
    public RoleChildType    BindPos       ;
    public string           PrefabPath    ;
}
