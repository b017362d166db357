using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class Logger : MonoBehaviour {

	//settings
	public string ClassName = "Logger";

	//debuggger
	private static string msg = string.Empty;
	/// <summary>
	/// Messages already shown by LogOnce or LogWarningOnce; emptied with msg so they can print
	/// again.
	/// </summary>
	private static List<object> CacheMsg=new List<object>();
	
	private Vector2 scrollPosition= Vector2.zero;  // 滚动条起始位置
	
	
	void Start () {
		
		KeyManager.addCtrlKey (KeyCode.L, ShowLogger);
		// Starts hidden; Ctrl+L flips enabled, and OnGUI only runs while enabled.
		this.enabled = false;
		
	}
	
	/// <summary>
	/// show logger
	/// </summary>
	void ShowLogger() {
		this.enabled = !this.enabled;
		if (this.enabled) {
			// Registration happens on every show, so the callback stays set after hiding.
			Application.RegisterLogCallback (LogCallback);
		}
		
	}
	
	
	void OnGUI() {
		

		if (Config.DEBUG) {
			// Past 1000 characters the whole buffer is wiped, not trimmed.
			if (msg.Length > 1000) {
				Clear (); 
			}


				// A 215x100 box pinned to the bottom-left corner of the screen.
				GUILayout.BeginArea (new Rect (0, Screen.height - 100, 215, 100));
				GUILayout.BeginVertical (GUI.skin.GetStyle ("box"));
				
				scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.Width (210), GUILayout.Height (95));
				GUILayout.Label (msg, GUILayout.Width (185));
			
			GUILayout.EndScrollView();

			GUILayout.EndVertical();
			GUILayout.EndArea ();
			
		}

	}

	
	/// <summary>
	/// logcallback function
	/// </summary>
	/// <param name="condition">Condition.</param>
	/// <param name="stackTrace">Stack trace.</param>
	/// <param name="type">Type.</param>
	private void LogCallback(string condition, string stackTrace, LogType type){
		
		
		if (Config.DEBUG) {
			// Prepends the newest message, like the static Log methods, unless one of them has
			// just put it there.
			if (!msg.StartsWith(condition + "\n", StringComparison.Ordinal))
				msg = condition + "\n" + msg;
		}
		
	}
	
	/// <summary>
	/// clear logginf infomation .
	/// </summary>
	private void Clear () {
		
		msg = string.Empty;
		
		CacheMsg.Clear();
	
	}
	
	
	
	/// <summary>
	/// Log the specified message.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void Log (params object [] message) {
		
		
		if(Config.DEBUG){
			foreach (object obj in message) {
				// Newest first: each message goes in front of the existing text.
				msg = obj+"\n"+msg;
		 		Debug.Log(obj);
			}
		}
		
	}
	


	/// <summary>
	///  log the message only once in logger window .
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogOnce( params object [] message) {
	 	
		
		if(Config.DEBUG){
			foreach (object obj in message) {
				
				// Compared with Equals, so equal strings count as one message.
				if(!CacheMsg.Contains(obj)){
					CacheMsg.Add(obj);
					msg = obj+"\n"+msg;
					Debug.Log(obj);
				}
			}	
		}
	}



	/// <summary>
	/// Logs the error.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogError (params object [] message) {
		
		
		
		if(Config.DEBUG){
			foreach (object obj in message) {
				msg = obj+"\n"+msg;
				Debug.LogError(obj);
		 		
			}
		}
		
	}


	/// <summary>
	/// logger warning in once .
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogWarningOnce (params object [] message) {

		
		if(Config.DEBUG){

			foreach (object obj in message) {
				if(!CacheMsg.Contains(obj)){
					CacheMsg.Add(obj);
					msg = obj+"\n"+msg;
					Debug.LogWarning(obj);
				}
			}
		}
	}



	/// <summary>
	/// Logs the warning.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogWarning (params object [] message) {
		
		
		if(Config.DEBUG){
			
			foreach (object obj in message) {
				msg = obj+"\n"+msg;
				Debug.LogWarning(obj);
			}
		}
		
	}


	/// <summary>
	/// draw Line.
	/// </summary>
	/// <param name="vectorStar">Vector star.</param>
	/// <param name="vectorEnd">Vector end.</param>
	/// <param name="lineColor">Line color.</param>
	public static void DrawLine(Vector3 vectorStar,Vector3 vectorEnd,Color lineColor){
		if (Config.DEBUG) {
			 Debug.DrawLine(vectorStar,vectorEnd,lineColor);
		}
	}


	/// <summary>
	/// draw the rotation.
	/// </summary>
	/// <param name="vectorStar">Vector star.</param>
	/// <param name="direction">Direction.</param>
	/// <param name="lineColor">Line color.</param>
	public static void DrawRotation(Vector3 vectorStar,Vector3 direction,Color lineColor){
		if (Config.DEBUG) {
			Debug.DrawRay(vectorStar,direction,lineColor);
		}

	}


	/// <summary>
	/// log infomation to file with date.
	/// </summary>
	/// <param name="str">String.</param>
	/// <param name="Date">If set to <c>true</c> date.</param>
	public static void LogToFile(String str,bool Date){

		Log (str);
		
		// Appends to log.ini under the data folder, creating it if absent; the stream is closed
		// only if no write throws.
		FileStream fs=new FileStream(Application.dataPath + "/log.ini",FileMode.Append);
		
		StreamWriter sw = new StreamWriter (fs);
		if (Date) {
			sw.Write (DateTime.Now.ToString());
			sw.Write("\n");
		}
		sw.Write (str);
		
		sw.Write("\n");
		sw.Flush();
		sw.Close ();
		fs.Close ();
	
	}



	/// <summary>
	/// log infomation to file with date and file name
	/// </summary>
	/// <param name="str">String.</param>
	/// <param name="Date">If set to <c>true</c> date.</param>
	/// <param name="fileName">File name.</param>
	public static void LogToFile(String str,bool Date,String fileName){

		Log (str);

		// FileShare.ReadWrite lets other readers or writers keep the file open while this appends.
		FileStream fs = new FileStream (Application.dataPath + "/" + fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
		
		StreamWriter sw = new StreamWriter (fs);
		if (Date) {
			sw.Write (DateTime.Now.ToString ());
			sw.Write ("\n");
		}
		sw.Write (str);
		sw.Write ("\n");
		sw.Flush ();
		sw.Close ();
		fs.Close ();
		
		
	}



	
	/// <summary>
	/// log infomation to file with date
	/// </summary>
	/// <param name="str">String.</param>
	public static void LogToFile(String str){
		
		LogToFile (str, true);
		
	}




	/// <summary>
	/// 画圆函数.
	/// </summary>
	/// <param name="centrePos">Centre position.</param>
	/// <param name="radius">Radius.</param>
	/// <param name="Count">Count.</param>
	/// <param name="col">Col.</param>
	public static void DrawRound(Vector3 centrePos, float radius, int Count, Color col)

		{
			
			// Start point one radius along +z from the centre; the ring lies in the horizontal
			// plane.
			Vector3 tempPos = new Vector3(centrePos.x, centrePos.y, centrePos.z + radius); //辅助点.
			
			Vector3 tempOffset = tempPos - centrePos; //每个点的偏移,从圆心指向它.
			
			
			
			// Holds one point per degree, so Count above 360 throws an out-of-range exception.
			Vector3[] Pos = new Vector3[360]; //每度所有点的坐标值.
			
			
			
			for(int i = 0; i < Count; ++i)
				
			{
				
				// Step i is i degrees about the up axis; Count 360 gives a full circle, Count 90 a
				// quarter arc.
				Quaternion rotation = Quaternion.AngleAxis(i, Vector3.up); //根据向量(0,1,0)来进行旋转.
				
				Vector3 rotaPos = rotation * tempOffset;
				
				Ray temRay = new Ray(centrePos, rotaPos); //计算从球心到目标点直线方向.
				
				Pos[i] = temRay.GetPoint(radius); //计算最终点坐标值.
				
			}
			
			
			
			// Connects neighbours only, so the last point is not joined back to the first and the
			// ring stays one degree open.
			for(int i = 0; i < Count-1; ++i)
				
			{
				
				Debug.DrawLine(Pos[i], Pos[i+1], col);
				
				// Copies each edge 5 units higher and links them with verticals, drawing a short
				// wall.
				Vector3 tempvec3 = new Vector3(Pos[i].x,Pos[i].y+5.0f,Pos[i].z); 
				
				Vector3 tempvec31 = new Vector3(Pos[i+1].x,Pos[i+1].y+5.0f,Pos[i+1].z); 
				
				Debug.DrawLine(tempvec3, tempvec31, col);
				
				Debug.DrawLine(tempvec3, Pos[i], col);
				
				Debug.DrawLine(tempvec31, Pos[i+1], col);
				
			}

		}
}
