/*
 * Menu screen whose buttons play a sound and then open SetupUI or TaskUI through UIManager, go to
 * the recharge screen through GameManager, or return to MainUI. The listeners are wired once in
 * OnStart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN
{
	public class MeunUI : BaseUI
	{
		[SerializeField] private Button _setupBtn;
		[SerializeField] private Button _shopBtn;
		[SerializeField] private Button _taskBtn;
		[SerializeField] private Button _returnBtn;

		protected override void OnStart() {
			_returnBtn.onClick.AddListener(OnReturnBtnClick);

			_setupBtn.onClick.AddListener(OnSetupBtnClick);
			_shopBtn.onClick.AddListener(OnShopBtnClick);
			_taskBtn.onClick.AddListener(OnTaskBtnClick);
		}
		/// <summary>
		/// 点击游戏设置按钮
		/// </summary>
		void OnSetupBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound ();
			UIManager.Instance().open("SetupUI");
		}

		void OnShopBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound ();
			PersistentSingleton<GameManager>.Instance.GotoRechargeTreasure();
		}

		void OnTaskBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound ();
			UIManager.Instance().open("TaskUI");
		}

		void OnReturnBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIBackSound ();

			// MainUI is opened before this screen closes itself by its UIName, so the name that
			// UIName returns must be the one UIManager knows this screen by.
			UIManager uiManager = UIManager.Instance();
			uiManager.open("MainUI");
			uiManager.close(UIName);
		}

		/// <summary>
		/// uiname
		/// </summary>
		public override string UIName  
		{
			get  
			{
				return "MeunUI";
			}
		}

		void Update () {
		
		}
	}
}
