/*
 * Loads the screen shake table once, when the singleton is constructed, and serves entries by
 * integer ID. The config arrives as one flat list of strings, and ReadConfig walks it with a
 * shared index that each Data.ReadData call moves forward by eight fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class ScreenShockData : Singleton<ScreenShockData>
{
	private const string CONFIG_PATH = "conf/AttackAndHurt/ScreenShock";

	private Dictionary<int,Data> shockData = new Dictionary<int, Data>();
	
	public ScreenShockData()
	{
		ReadConfig();	
	}
	
	public Data GetShockData( int id )
	{
		if( shockData.ContainsKey(id) )
		{
			return shockData[id];		
		}
		
		// Unknown IDs give null, so callers must check the result.
		return null;
	}
	
	private void ReadConfig()
	{
		List<string> shockInfoList = UnityUtility.UtilityLoader.LoadConfText( CONFIG_PATH );
		if( shockInfoList.Count <= 0 )
		{
			return ;	
		}
		
		int index = 0;
		while( index < shockInfoList.Count )
		{
			Data data = new Data();
			data.ReadData( shockInfoList, ref index );
			// A repeated ID makes Dictionary.Add throw, which stops the rest of the load.
			shockData.Add( data.ID, data );
		}
	}
	
	public class Data
	{
		public int ID { get; private set; }
		
		public Vector3 Range { get; private set; }
		
		public float Time { get; private set; }
		
		public int Priority { get; private set; }
		
		public int ShakeType { get; private set; }
		
		public bool EnableFade { get; private set; }

		public void ReadData( List<string> infoList, ref int index )
		{
			ID = int.Parse( infoList[index++] );
			
			float rangeX = float.Parse( infoList[index++] );
			float rangeY = float.Parse( infoList[index++] );
			float rangeZ = float.Parse( infoList[index++] );
			Range = new Vector3( rangeX, rangeY, rangeZ );
			
			Time = float.Parse( infoList[index++] );
			
			Priority = int.Parse( infoList[index++] );
			
			ShakeType = int.Parse(infoList[index++]);

			// Only text that starts with uppercase TRUE turns fading on, so "true" or "True" give
			// false.
			EnableFade = infoList[index++].StartsWith("TRUE")?true:false;
		}
	}
}
