/*
 * Plain record pairing a part ID and type with a bind position and prefab path.
 */
using UnityEngine;

public class RolePartInfo
{
    public int              ID            ;
    public RolePartType     rolePartType  ;
    public RoleChildType    BindPos       ;
    public string           PrefabPath    ;
}
