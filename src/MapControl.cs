/*
 * Loads map info in Awake, before Start builds the map for MapID. A LoadMachine is attached only
 * when LoadAsync and publish mode are both on.
 */
using FantasyTools;
using System.Xml.Serialization;
using UnityEngine;
        
public class MapControl : MonoBehaviour
{

    public static LoadMachine loadMachine;
	
    public MapManagerEx MapManEx = new MapManagerEx();
    public int MapID = 1007;

    public static bool LoadAsync = false;

    void Awake ()
    {
        if (LoadAsync && ResourcePath.IS_PUBLISH)
        {
            LoadMachine.isLoadCompleted = false;
            loadMachine = gameObject.AddComponent<LoadMachine>();
        }

        MapManEx.LoadMapInfo(false);
    }

    void Start ()
    {
        MapManEx.CreateMap(MapID);
    }
}
