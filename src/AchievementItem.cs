/*
 * One row of the achievement list. setData fills the name, description, progress count, slider and
 * prize labels from a config entry and the player's progress. It then chooses whether the row
 * shows the claim button, the progress display or the completed stamp. Clicking claim plays a
 * sound, sends a reward request with the achievement's ID and notifies the owner through
 * OnGetBtnClickHandler.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN
{
	public class AchievementItem:MonoBehaviour
	{
		public Button getBtn;
		
		public Text des;
		public Text state;
		public Text name;
		public AchievementObj achv;

		public Text treasurePrize;
		public Text goldPrize;
		
		public Text prizeDes;

		public Slider proceessSlider;
		public GameObject completeText;

		public GameObject goldNode;
		public GameObject treasureNode;
		
		
		protected AchievementData achvData;

		public UnityAction OnGetBtnClickHandler;
		
		void Start() 
		{
			getBtn.onClick.AddListener(OnGetBtnClick);
		}
		
		
		
		void OnGetBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
			PersistentSingleton<NetManager>.Instance.sendRewardAchievementMessage(achv.achievementID);
			if(OnGetBtnClickHandler != null)
			{
				OnGetBtnClickHandler();
			}
		}			
		
		void Update()
		{
		}



		public bool isComplete()
		{
			return achv.isComplete;
		}

		/// <summary>
		/// True only while the achievement is not marked complete and its progress has reached the
		/// config target. It reads achvData, so setData must have run with a config entry first.
		/// </summary>
		public bool CanGetReward()
		{
			bool canGet = false;
			if(achv != null && !achv.isComplete)
			{
				if(achv.data >= achvData.data)
				{
					canGet = true;
				}
			}
			return canGet;
		}
				
		//0 领取按钮 1 进度条 2.完成图章
		public void setData(AchievementObj achievement,AchievementData data)
		{
			achv = achievement;
			// A null config entry leaves the row exactly as it was.
			if(data != null)
			{
				achvData = data;
				name.text= PersistentSingleton<LanguageManager>.Instance.getLanguage(data.name, null);
				des.text= PersistentSingleton<LanguageManager>.Instance.getLanguage(data.des, null).Replace("%",data.data.ToString());
				// A null achievement counts as progress 0, so a target of 10 shows "0/10" and an
				// empty slider. Progress 3 against 10 shows "3/10" and a slider value of 0.3.
				float currentData = achv == null ? 0 : achv.data;
				state.text = currentData +"/"+ data.data;
				proceessSlider.value = currentData / data.data;
				treasurePrize.text = data.treasurePrize+"";
				goldPrize.text = data.goldPrize+"";
				
				if(achv != null)
				{
					if(!achv.isComplete)
					{
						// When the target is reached but the reward is not yet claimed, the claim
						// button takes the place of the slider and the count.
						if(achv.data >= data.data)
						{
							getBtn.gameObject.SetActive(true);
							proceessSlider.gameObject.SetActive(false);
							state.gameObject.SetActive(false);
						}
						else
						{
							getBtn.gameObject.SetActive(false);
						}
						completeText.SetActive(false);
					}
					else
					{
						completeText.SetActive(true);
						getBtn.gameObject.SetActive(false);
						treasureNode.SetActive(false);
						goldNode.SetActive(false);
						state.gameObject.SetActive(false);
						proceessSlider.gameObject.SetActive(false);
						prizeDes.gameObject.SetActive(false);
					}
				}
				else
				{
					// With no player progress for this entry, neither the claim button nor the
					// completed stamp is shown.
					getBtn.gameObject.SetActive(false);
					completeText.SetActive(false);
				}
			}
		}
	}
}
