using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJSON;

namespace NORDEREN
{
	/// <summary>
	/// The start: points AppConst at the servers named in StreamingAssets/settings.json, loads the
	/// Logo scene, calls App.Init2 and hands over to the host's command loop on stdin.
	/// </summary>
	public static class Program
	{
		public static void Main (string[] args)
		{
			Start ();
			UnityHost.RunStdin (Console.In, Console.Out);
		}

		public static App Start ()
		{
			AppConst.init (JSON.Parse (File.ReadAllText (Path.Combine (Application.streamingAssetsPath, "settings.json"))));
			SceneManager.Load ("Logo");
			App app = GameObject.FindObjectOfType<App> ();
			app.Init2 ();
			return app;
		}
	}
}
