using System.Collections.Generic;
using Language;
using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// The screens of a scene. It sits on the scene's canvas, so its transform is the parent of
	/// every screen, message box and tip. A screen is loaded from Resources/UI/Screens/&lt;name&gt;
	/// the first time it is asked for, kept (closed) under the canvas and reused afterwards.
	/// Opening a screen of UIType.type1 closes the other type1 screens (the full-screen pages:
	/// main UI, menu, settings, pets); type2 screens open over them.
	/// </summary>
	public class UIManager : MonoBehaviour
	{
		/// <summary>
		/// The scene's manager; null while the scene holds none (a scene change clears it).
		/// </summary>
		public static UIManager _instance;

		/// <summary>
		/// The scene's manager, or null while the scene holds none, as during the loading scene.
		/// </summary>
		public static UIManager Instance()
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<UIManager>();
			}
			return _instance;
		}

		/// <summary>
		/// Resources folder of the screen views.
		/// </summary>
		public string uiPath = "UI/Screens/";

		/// <summary>
		/// Screens that stay open over the city (heads-up displays); any other open screen covers
		/// the city (FullScreenUIIsOpen).
		/// </summary>
		public string[] hudUIs = new string[] { "MainUI", "TargetSysUI", "GuideUI" };

		/// <summary>
		/// Blocks all input while a request (a purchase) is pending.
		/// </summary>
		public GameObject fullScreenMask;

		private Dictionary<string, BaseUI> _uis = new Dictionary<string, BaseUI>();

		void Awake()
		{
			_instance = this;
			if (fullScreenMask != null)
			{
				fullScreenMask.SetActive(false);
			}
			// Screens placed in the scene itself are known from the start, by their object's name.
			foreach (BaseUI ui in GetComponentsInChildren<BaseUI>(true))
			{
				if (ui.transform.parent == transform)
				{
					_uis[ui.gameObject.name] = ui;
				}
			}
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		/// <summary>
		/// Puts every screen back to its initial open state and lifts the mask, as on entering
		/// the scene.
		/// </summary>
		public void initialization()
		{
			foreach (BaseUI ui in _uis.Values)
			{
				if (ui != null)
				{
					ui.setOpenState();
				}
			}
			ShowFullScreenMask(false);
		}

		/// <summary>
		/// The screen, loaded (closed) the first time it is asked for; null when it has no view.
		/// </summary>
		public BaseUI getUIByName(string name)
		{
			BaseUI ui = getUI(name);
			if (ui != null)
			{
				return ui;
			}
			GameObject prefab = Resources.Load<GameObject>(uiPath + name);
			if (prefab == null)
			{
				Debug.LogError("[UIManager] no screen view at Resources/" + uiPath + name);
				return null;
			}
			GameObject obj = Instantiate(prefab, transform);
			obj.name = name;
			ui = obj.GetComponent<BaseUI>();
			if (ui == null)
			{
				Debug.LogError("[UIManager] the view " + name + " has no screen component");
				Destroy(obj);
				return null;
			}
			ui.setOpenState();
			_uis[name] = ui;
			return ui;
		}

		/// <summary>
		/// The screen if it has been loaded, else null (nothing is loaded).
		/// </summary>
		public BaseUI getUI(string name)
		{
			BaseUI ui;
			if (_uis.TryGetValue(name, out ui) && ui != null)
			{
				return ui;
			}
			_uis.Remove(name);
			return null;
		}

		/// <summary>
		/// Opens the screen on top of the others and hands it the arguments.
		/// </summary>
		public BaseUI open(string name, params object[] args)
		{
			BaseUI ui = getUIByName(name);
			if (ui == null)
			{
				return null;
			}
			if (ui.uiType == UIType.type1)
			{
				foreach (BaseUI other in new List<BaseUI>(_uis.Values))
				{
					if (other != null && other != ui && other.uiType == UIType.type1 && other.isOpen)
					{
						other.close();
					}
				}
			}
			ui.transform.SetAsLastSibling();
			ui.open(args);
			return ui;
		}

		/// <summary>
		/// Closes the screen if it is loaded and open.
		/// </summary>
		public void close(string name)
		{
			BaseUI ui = getUI(name);
			if (ui != null && ui.isOpen)
			{
				ui.close();
			}
		}

		/// <summary>
		/// Closes every open screen, as before leaving the scene.
		/// </summary>
		public void closeAll()
		{
			foreach (BaseUI ui in new List<BaseUI>(_uis.Values))
			{
				if (ui != null && ui.isOpen)
				{
					ui.close();
				}
			}
			ShowFullScreenMask(false);
		}

		/// <summary>
		/// True while a screen other than the heads-up displays is open.
		/// </summary>
		public bool FullScreenUIIsOpen()
		{
			foreach (KeyValuePair<string, BaseUI> kv in _uis)
			{
				if (kv.Value != null && kv.Value.isOpen && System.Array.IndexOf(hudUIs, kv.Key) < 0)
				{
					return true;
				}
			}
			return false;
		}

		public void ShowFullScreenMask(bool show)
		{
			if (fullScreenMask == null)
			{
				return;
			}
			fullScreenMask.SetActive(show);
			if (show)
			{
				fullScreenMask.transform.SetAsLastSibling();
			}
		}

		/// <summary>
		/// Refreshes the language texts and sprites of everything under the canvas, closed
		/// screens included.
		/// </summary>
		public void SetLanguageTexts()
		{
			foreach (LanguageText text in GetComponentsInChildren<LanguageText>(true))
			{
				text.OnChangeLanguage();
			}
			int index = PersistentSingleton<LanguageManager>.Instance.languageIndex;
			foreach (LanguageSprite sprite in GetComponentsInChildren<LanguageSprite>(true))
			{
				sprite.ChangeLanguage(index);
			}
		}

		/// <summary>
		/// Lets each loaded screen rebuild the texts it writes itself.
		/// </summary>
		public void ChangeLanguage()
		{
			SetLanguageTexts();
			foreach (BaseUI ui in new List<BaseUI>(_uis.Values))
			{
				if (ui != null)
				{
					ui.changeLanguageAuto();
				}
			}
		}
	}
}
