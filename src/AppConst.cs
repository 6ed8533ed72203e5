/*
 * Holds fixed build constants next to mutable static server URLs and a map of ad unit IDs. init
 * overwrites all four URLs from a JSON node. InitAdmobID fills the ID map, and the lookup methods
 * read it back.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

using NORDEREN;

namespace NORDEREN
{
	public class AppConst
	{
		public const int Code_Version = 900;
		public const int UIGuideLv = 1;
		public const string AppName = "ZooWorld";
		public const string ExtName = ".assetbundle";
		public const string AssetDir = "StreamingAssets";
		public const bool ConfigFile = false;
		public const bool DebugMode = false;
		public static bool UpdateMode = true;

		public static string UpdateResUrl = "http://203.0.113.10/";
		public static string GameServerUrl = "http://192.168.31.165:8090/";     //游戏消息服务器地址
		public static string LoginServerUrl = "http://192.168.31.165:8080/";
		public static string PayServerUrl = "http://192.168.31.165:9090/";

		public static Dictionary<string, string> AdmobIDs = new Dictionary<string, string>();

		public static void init(JSONNode json)
		{
			UpdateResUrl = json ["UpdateResUrl"].AsString;
			PayServerUrl = json ["PayServerUrl"].AsString;
			GameServerUrl = json ["GameServerUrl"].AsString;
			LoginServerUrl = json ["LoginServerUrl"].AsString;

			// Logs the whole node, so the loaded server settings show up in the log.
			Debug.Log (json);
		}

		public static void InitAdmobID(JSONNode jnode)
		{
			JSONClass ids = jnode["AdmobIDs"].AsObject;
			// If the node has no object under that key, the map is left as it was.
			if (ids != null) {
				foreach (KeyValuePair<string, JSONNode> kv in ids) {
					// Assigning through the indexer lets a repeated key or a second call overwrite
					// the old value instead of throwing.
					AdmobIDs[kv.Key] = kv.Value.AsString;
					Debug.Log (kv.Key + "," + kv.Value.AsString);
				}
			}


		}

		public static string GetAdmobID(string name)
		{
			if (AdmobIDs.ContainsKey (name)) {
				return AdmobIDs [name];
			}

			// Unknown names give an empty string rather than null.
			return string.Empty;
		}

		public static string GetUpdateResUrl()
		{
			// The platform folder is appended as is, so UpdateResUrl needs its own trailing slash
			// for the path to join correctly.
			return UpdateResUrl + "android/";
		}

	}
}
