/*
 * Data record for one placed map object: ids, resource, type, tag, layer, parent id, and position,
 * Qua and scale vectors that default to zero.
 */
using UnityEngine;
using FantasyTools;
using System.Xml.Serialization;

public class MapObjectInfo
{
    public int ID;
    public string Name;
    public int ResID;
    public MOI_Type moiType;
    public string Tag;
    public int Layer;
    public int ParentID;

    public Vector3 Pos = new Vector3(0, 0, 0);
    public Vector3 Qua = new Vector3(0, 0, 0);
    public Vector3 Scale = new Vector3(0, 0, 0);
}
