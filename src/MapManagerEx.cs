/*
 * Builds a scene's map from its object list. Each map of the map resource table
 * (CResourcesStaticManager.MapResInfoList, id -> path) is a text asset holding an XML array of
 * MapObjectInfo (XmlSerializer, root ArrayOfMapObjectInfo); each object names its prefab by an id
 * of the object resource table (ObjResInfoList). LoadMapInfo reads the lists, CreateMap places
 * the objects of one map under a root object "Map_<id>": name, tag, layer, position, rotation
 * (Qua, Euler angles) and scale, hung under the object with its ParentID when there is one.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class MapManagerEx
{
	private Dictionary<int, MapObjectInfo[]> m_mapInfo = new Dictionary<int, MapObjectInfo[]>();

	public MapManagerEx()
	{
	}

	/// <summary>
	/// Reads the object lists of every map in the map resource table; with bReload the lists
	/// already read are read again.
	/// </summary>
	public void LoadMapInfo(bool bReload)
	{
		if (bReload)
		{
			m_mapInfo.Clear();
		}
		foreach (KeyValuePair<int, ResPathInfo> kv in CResourcesStaticManager.GetInstance().MapResInfoList)
		{
			if (!m_mapInfo.ContainsKey(kv.Key))
			{
				MapObjectInfo[] infos = ReadMap(kv.Value.Path);
				if (infos != null)
				{
					m_mapInfo.Add(kv.Key, infos);
				}
			}
		}
	}

	private static MapObjectInfo[] ReadMap(string path)
	{
		TextAsset text = ResourceLoader.Load(path, typeof(TextAsset)) as TextAsset;
		if (text == null)
		{
			Debug.LogWarning("MapManagerEx: no map at " + path);
			return null;
		}
		XmlSerializer serializer = new XmlSerializer(typeof(MapObjectInfo[]));
		using (StringReader reader = new StringReader(text.text))
		{
			return serializer.Deserialize(reader) as MapObjectInfo[];
		}
	}

	/// <summary>
	/// Places the objects of a map; null when the map is unknown.
	/// </summary>
	public GameObject CreateMap(int mapId)
	{
		MapObjectInfo[] infos;
		if (!m_mapInfo.TryGetValue(mapId, out infos))
		{
			ResPathInfo res;
			if (!CResourcesStaticManager.GetInstance().MapResInfoList.TryGetValue(mapId, out res))
			{
				Debug.LogWarning("MapManagerEx: unknown map " + mapId);
				return null;
			}
			infos = ReadMap(res.Path);
			if (infos == null)
			{
				return null;
			}
			m_mapInfo[mapId] = infos;
		}
		GameObject root = new GameObject("Map_" + mapId);
		Dictionary<int, GameObject> created = new Dictionary<int, GameObject>();
		foreach (MapObjectInfo info in infos)
		{
			GameObject go = CreateObject(info);
			if (go != null)
			{
				created[info.ID] = go;
			}
		}
		foreach (MapObjectInfo info in infos)
		{
			GameObject go;
			if (!created.TryGetValue(info.ID, out go))
			{
				continue;
			}
			GameObject parent;
			Transform p = (info.ParentID != 0 && created.TryGetValue(info.ParentID, out parent)) ? parent.transform : root.transform;
			go.transform.parent = p;
		}
		return root;
	}

	private static GameObject CreateObject(MapObjectInfo info)
	{
		GameObject go = null;
		ResPathInfo res;
		if (CResourcesStaticManager.GetInstance().ObjResInfoList.TryGetValue(info.ResID, out res))
		{
			GameObject prefab = ResourceLoader.Load(res.Path, typeof(GameObject)) as GameObject;
			if (prefab != null)
			{
				go = Object.Instantiate(prefab) as GameObject;
			}
		}
		if (go == null)
		{
			go = new GameObject();
		}
		if (!string.IsNullOrEmpty(info.Name))
		{
			go.name = info.Name;
		}
		if (!string.IsNullOrEmpty(info.Tag))
		{
			go.tag = info.Tag;
		}
		go.layer = info.Layer;
		go.transform.position = info.Pos;
		go.transform.rotation = Quaternion.Euler(info.Qua);
		// A scale left at zero keeps the prefab's own.
		if (info.Scale != Vector3.zero)
		{
			go.transform.localScale = info.Scale;
		}
		return go;
	}
}
