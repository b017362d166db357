using UnityEngine;
using System.Collections;
using System;


	/// <summary>
	/// 语言转换
	/// </summary>
	public class Language : MonoBehaviour {

		/// <summary>
		/// Maps a source key to a small table of per-language strings keyed by language code such
		/// as "ZH_CN" or "US_EN".
		/// </summary>
		private  static Hashtable languages = new Hashtable ();
		private  static Hashtable language = new Hashtable ();
		
		private static string languageString="please add other language";

		//settings
		public string ClassName = "Language";

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// init the language.
		/// </summary>
		private static void initLanguage(){
			Logger.Log(Config.LANGUAGE);
			
			languages["测试"] = addLanguage("测试","test");

		}


		/// <summary>
		/// Adds the language .
		/// </summary>
		/// <returns>The language.</returns>
		/// <param name="cn">Cn.</param>
		/// <param name="en">En.</param>
		private static Hashtable addLanguage(string cn,string en){

			// The same table is cleared and refilled on every call, so every entry in languages
			// points at this one shared instance holding the last pair added.
			language.Clear ();
			language.Add ("ZH_CN", cn);
			language.Add ("US_EN", en);
			
			return language;

		}


		/// <summary>
		/// Get the specified str.
		/// </summary>
		/// <param name="str">String.</param>
		public static String Get(String str){
			// Rebuilds the entries on every lookup, so each call to Get also logs the current
			// language.
			initLanguage ();

			Hashtable hash = (Hashtable)languages[str];
			
			
			// On an unknown key or language the placeholder text is returned.
			if(hash != null && hash.Contains(Config.LANGUAGE)){
				 return (String)hash[Config.LANGUAGE];
			}

			return languageString;

		
		}

		
	}
