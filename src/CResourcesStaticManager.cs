/*
 * Keeps tables of resource entries keyed by integer ID, fills them from config text when the
 * singleton is constructed, and loads assets from their paths on request. General and movie
 * entries are SResourcesInfo records, while map and object paths are ResPathInfo records. The
 * general table can also be written to and read back from a binary file under
 * Application.dataPath. AddRes and IsContainObj keep a separate registry of objects by ID. GetRes
 * and GetMovieRes do not consult that registry and load from the path on every call.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using UnityUtility;

public class SResourcesInfo
{
	int m_iID;

	string m_strPath;
	string m_strPathTmp;

	string m_strName;

	short m_sType;


	public SResourcesInfo()
	{
	
	}

	public SResourcesInfo( int id, string path, string name )
	{
		m_iID		= id;

		m_strPath	= path;
		m_strName	= name;
	}

	/// <summary>
	/// The field order must match Read: ID, path, name, then type as a 16-bit value.
	/// </summary>
	public void Write(CSerializer cs)
	{
		cs.Write( m_iID );
		cs.Write( m_strPath );
		cs.Write( m_strName );
		cs.Write( m_sType);
	}

	public void Read(CSerializer cs)
	{
		m_iID		= cs.ReadInt32();
		m_strPath	= cs.ReadStr();
		m_strName	= cs.ReadStr();
		m_sType     = cs.ReadInt16();
	}

	/// <summary>
	/// Consumes four consecutive strings starting at index and moves index past them, so callers
	/// can read records back to back from one flat list. A non-numeric ID or type makes Convert
	/// throw.
	/// </summary>
	public void TextRead(List<string> infoList, ref int index)
	{
		m_iID = Convert.ToInt32(infoList[index++]);
		m_strPath = new string(infoList[index++].ToCharArray());
		m_strName = new string(infoList[index++].ToCharArray());
		m_sType   = Convert.ToInt16(infoList[index++]);
	}

	/// <summary>
	/// Uses the same four-field layout, read from fixed positions 0 to 3 of one row.
	/// </summary>
	public void TextRead(string[] infoList)
	{
		m_iID		= Convert.ToInt32(infoList[0]);
		m_strPath	= new string(infoList[1].ToCharArray());
		m_strName	= new string(infoList[2].ToCharArray());
		m_sType     = Convert.ToInt16(infoList[3]);
	}

	public int ID
	{
		get{ return m_iID;}
	}

	public string Path
	{
		get{ return m_strPath;}
	}

	public string PathTmp
	{
		get{ return m_strPathTmp;}
	}

	public string Name
	{
		get{ return m_strName;}
	}

	public short Type
	{
		get{ return m_sType;}
	}
}

public class CResourcesStaticManager : Singleton<CResourcesStaticManager>
{
	public const int RESOUCE_TYPE_NONE = 0;
	public const int RESOUCE_TYPE_GAME = 1;
	public const int RESOUCE_TYPE_EFFECT = 2;
	public const int RESOUCE_TYPE_MOVIE = 3;
	public const int RESOUCE_TYPE_MAX = 4;
	public const int RESOUCE_TYPE_TEXT = 5;

	Dictionary<int, SResourcesInfo> m_mapResInfo = new Dictionary<int, SResourcesInfo>();
	Dictionary<int, SResourcesInfo> m_mapMovieResInfo = new Dictionary<int, SResourcesInfo>();

	Dictionary<int,ResPathInfo> m_mapMapResInfo = new Dictionary<int, ResPathInfo>();


	Dictionary<int,ResPathInfo> m_mapObjResInfo = new Dictionary<int, ResPathInfo>();
	

	string m_strTextPath = "conf/DataFile/ResScript";

	string m_strMovieTextPath = "conf/DataFile/MovieResTable";

	string m_strMapResPath = "conf/maprespath";

	string m_strObjResPath = "conf/objrespath";
	string m_strDataPath = "/Data/ResInfo.dt";

	Dictionary<int, UnityEngine.Object> m_mapResObjs = new Dictionary<int, UnityEngine.Object>();

	Dictionary<int, UnityEngine.Object> m_mapResMovieObjs = new Dictionary<int, UnityEngine.Object>();
	

	/// <summary>
	/// Config tables are loaded as soon as the singleton is first constructed.
	/// </summary>
	public CResourcesStaticManager()
    {
		TextLoad();

        Init();
    }


	public Dictionary<int,ResPathInfo> MapResInfoList
	{
		get{
			return m_mapMapResInfo;
		}
	}


	public Dictionary<int,ResPathInfo> ObjResInfoList
	{
		get{
			return m_mapObjResInfo;
		}
	}
	

	public void Init()
    {
    
    }

    public bool Update()
    {
        return true;
    }

	/// <summary>
	/// The binary layout is a 32-bit count followed by each record in the form SResourcesInfo.Write
	/// produces.
	/// </summary>
	public void Save()
	{
		CSerializer cs = new CSerializer();
		cs.BeginWrite();

		cs.Write(m_mapResInfo.Count);
		foreach(KeyValuePair<int, SResourcesInfo> kvp in m_mapResInfo)
		{
			kvp.Value.Write(cs);
		}

		CFile file = new CFile(Application.dataPath + m_strDataPath);
		file.WriteBytesAll(cs.GetWriteBytes());
	
		cs.EndWrite();
    }

    /// <summary>
    /// Reads the layout Save writes and replaces the general table. A repeated ID in the file makes
    /// Dictionary.Add throw.
    /// </summary>
    public void Load()
    {
		m_mapResInfo.Clear();

		CSerializer cs = new CSerializer();

		CFile tmpfile = new CFile(Application.dataPath + m_strDataPath);
		
		cs.BeginRead(tmpfile.ReadBytesAll());

		int nResCount = cs.ReadInt32();
		for (int i = 0; i < nResCount; ++i)
		{
			SResourcesInfo resInfo	= new SResourcesInfo();
			resInfo.Read(cs);
			
			m_mapResInfo.Add(resInfo.ID, resInfo);
		}

		cs.EndRead();
    }

	/// <summary>
	/// Each table is cleared and then refilled. The general and movie lists are used without a null
	/// check, while a null map or object list leaves that table empty. For example, eight strings
	/// in the general list give two entries as nIndex goes 0, 4, 8. A repeated ID throws from
	/// Dictionary.Add.
	/// </summary>
	public void TextLoad()
	{
		m_mapResInfo.Clear();

		List<string> resList = UtilityLoader.LoadConfText(m_strTextPath);

		int nIndex = 0;
		while(nIndex < resList.Count)
		{
			SResourcesInfo resInfo	= new SResourcesInfo();
			resInfo.TextRead(resList, ref nIndex);
			
			m_mapResInfo.Add(resInfo.ID, resInfo);
		}

		m_mapMovieResInfo.Clear();
		
		List<string> m_movieResList = UtilityLoader.LoadConfText(m_strMovieTextPath);
		
		int nMoveIndex = 0;
		while(nMoveIndex < m_movieResList.Count)
		{
			SResourcesInfo movieresInfo	= new SResourcesInfo();
			movieresInfo.TextRead(m_movieResList, ref nMoveIndex);
			
			m_mapMovieResInfo.Add(movieresInfo.ID, movieresInfo);
		}

		m_mapMapResInfo.Clear();
		
		List<string> maprelist = UtilityLoader.LoadConfText(m_strMapResPath);

		if (maprelist != null) {
				
			int temIndex = 0;
			while (temIndex < maprelist.Count) {
			ResPathInfo info = new ResPathInfo ();
				info.TextRead (maprelist, ref temIndex);
			
			m_mapMapResInfo.Add (info.ID, info);
			}
		}



		m_mapObjResInfo.Clear();
			
		List<string> objrelist = UtilityLoader.LoadConfText(m_strObjResPath);


		if (objrelist != null) {


			int temIndex = 0;
			while (temIndex < objrelist.Count) {
				
				Logger.LogToFile(objrelist[temIndex]);

				ResPathInfo info = new ResPathInfo ();
				info.TextRead (objrelist, ref temIndex);
				
				m_mapObjResInfo.Add (info.ID, info);
			}
		}
	}

	/// <summary>
	/// Returns null for an unknown key. Otherwise it loads from the stored path with the requested
	/// type.
	/// </summary>
	public UnityEngine.Object GetRes(int key,System.Type type)
	{
		if (m_mapResInfo.ContainsKey(key))
		{
			SResourcesInfo resInfo = m_mapResInfo[key];

			UnityEngine.Object obj = ResourceLoader.Load(resInfo.Path,type);
			return obj;
		}
	
		return null;
	}

	public UnityEngine.Object GetMovieRes(int key)
	{
		if (m_mapMovieResInfo.ContainsKey(key))
		{
			SResourcesInfo resInfo = m_mapMovieResInfo[key];
			UnityEngine.Object obj = ResourceLoader.Load(resInfo.Path,typeof(UnityEngine.Object));
			return obj;
		}
		
		return null;
	}

	public SResourcesInfo GetResInfo(int id)
	{
		if (m_mapResInfo.ContainsKey(id))
		{
			return m_mapResInfo[id];
		}
		return null;
	}

	/// <summary>
	/// When the ID is already registered, returns false and keeps the first object.
	/// </summary>
	public bool AddRes(int id, UnityEngine.Object obj)
	{
		if (m_mapResObjs.ContainsKey(id))
		{
			return false;
		}
		
		m_mapResObjs.Add(id, obj);
		
		return true;
	}

	public bool IsContainObj(int id)
	{
		if (m_mapResObjs.ContainsKey(id))
		{
			return true;
		}
		return false;
	}
}
