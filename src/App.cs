/*
 * Runs the startup chain through callbacks, so the steps happen in a fixed order. Init2 sets the
 * frame rate and asks ResourcesManager2 to load the localization prefabs. OnLoadLocalization
 * instantiates each prefab that loaded, then requests the config prefab. EnterGame instantiates
 * the first config object and starts a coroutine that waits logoTime seconds and then enters
 * gameSceneName.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Collections;
using NORDEREN;

using SimpleJSON;

namespace NORDEREN
{
	public class App : MonoBehaviour
	{
		AsyncOperation async;

		public string gameSceneName = "MainCity";
		public float logoTime = 2;

		public void Init2()
		{
			setFPS ();
			// The language names are passed as one list, and OnLoadLocalization receives whatever
			// objects the loader returns.
			PersistentSingleton<ResourcesManager2>.Instance.LoadPrefab ("localization", new string[]{ "en_us", "zh_cn", "zh_tw", "pt_br", "de_de", "fr_fr", "es_es", "en_ru", "ar_ar", "jp_jp", "ko_ko", "th_th", "it_it" }, OnLoadLocalization);
		}

		public void OnLoadLocalization(Object[] objs)
		{
			for (int i = 0; i < objs.Length; ++i) {
				GameObject obj = Instantiate (objs[i]) as GameObject;
				obj.AddComponent<DontDestroyOnLoad> ();
			}

			PersistentSingleton<ResourcesManager2>.Instance.LoadPrefab ("config", "configs", EnterGame, false);
		}

		public static void setFPS()
		{
			// The frame rate comes from the quality manager's setting, so it follows that
			// singleton rather than a fixed number.
			Application.targetFrameRate = PersistentSingleton<QulityManager>.Instance.targetFrameRate;
		}

		private void EnterGame(Object[] objs)
		{
			GameObject ruleObj = objs [0] as GameObject;
			// Only objs[0] is used, and an empty array would throw here before the scene change is
			// scheduled.
			GameObject config = GameObject.Instantiate<GameObject>(ruleObj);
			StartCoroutine(EnterGameScene());
		}

		IEnumerator EnterGameScene()
		{
			// With the default logoTime of 2, the scene switch starts two seconds after the config
			// is instantiated.
			yield return new WaitForSeconds(logoTime);

			SingletonClass<ChangeSceneManager>.Instance.EnterScene (gameSceneName, OnEnterGameScene);
		}

		void OnEnterGameScene()
		{
		}

		void LoadCallback(string filePath, WWW www, string errMsg)
		{
			GameObject ab = (GameObject)GameObject.Instantiate(www.assetBundle.mainAsset);
		}

		void Update()
		{
			if (async != null) 
			{
			}
		}

		void OnApplicationPause(bool paused)
		{
		}

		public void OnDownloadSuccess(DownloadInfo info)
		{
		}
		public void OnDownloading(DownloadInfo req, int down, long current, long total)
		{

		}
		public void OnDownloadError(DownloadInfo req)
		{

		}
	}
}
