/*
 * Achievement panel. On its first open it builds one AchievementItem per configured achievement,
 * using the prefab object itself as the first row and cloning it for the others. Every open
 * refreshes all rows and then listens for AchievementComplete to refresh them again until close.
 * It also scrolls to the first row whose reward can be claimed. A claim click on any row sets
 * GetReward, and OnItemGetRewardListener consumes that flag to scroll again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MoreMountains.Tools;

namespace NORDEREN
{
	public class AchievementUI : BaseUI
	{
		[SerializeField]
		private GameObject _itemPre;
		[SerializeField]
		private UICenterOnChild _scrollCtrl;
		private AchievementItem[] _Items;
		
	    [SerializeField]
	    private Text currentState;
	    int CurrentStateCount = 0;
	    
	    bool GetReward;
		
		protected override void OnStart()
		{
		}  	
  		
		protected override void onCloseBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
			close();
		}

		public override void close()
		{
			base.close();
			MMEventManager.StopListening(Event.AchievementComplete,OnAchievementComplete);
		}
		
		public override void open(object[] obj = null)
		{
			base.open(obj);
			CurrentStateCount =0;
			// Rows are built only once and kept across later openings, so the row count is the
			// config size at the first open.
			if(_Items == null)
			{
				int count = PersistentSingleton<ConfigManager>.Instance.getAchievements().Count;
				_Items = new AchievementItem[count];
				// The template object itself serves as row 0; the remaining rows are copies placed
				// under the same parent.
				_Items[0] = _itemPre.GetComponent<AchievementItem>();
				_Items[0].OnGetBtnClickHandler = SetGetRewardState;
				for(int i=1;i<count;i++)
				{
					GameObject go = UnityEngine.Object.Instantiate(_itemPre,_itemPre.transform.parent);
					_Items[i]  = go.GetComponent<AchievementItem>();
					_Items[i].OnGetBtnClickHandler = SetGetRewardState;
				}
				
				if(_scrollCtrl != null)
				{
					_scrollCtrl.Refresh();
				}
			}
			
			OnAchievementComplete();
			MMEventManager.StartListening(Event.AchievementComplete,OnAchievementComplete);
			
			if (UIPanel != null)
			{
				Utils.ScaleTo(UIPanel.gameObject, 0.5f);
			}
			moveToComplete();
		}
		
		void OnAchievementComplete()
		{
		    // Rows and player progress are matched by index. Rows beyond the end of the player's
		    // list get null progress, and rows whose progress entry is null are left unchanged and
		    // not counted.
		    CurrentStateCount =0;
			PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
			for(int i=0;i<PersistentSingleton<ConfigManager>.Instance.getAchievements().Count;i++)
			{
				AchievementData achvData = PersistentSingleton<ConfigManager>.Instance.getAchievements()[i];
				if(i <= player.achievements.Count -1)
				{
					AchievementObj achievement = player.achievements[i];					
					if(achievement != null)
					{
						_Items[i].setData(achievement,achvData);
                        if(_Items[i].isComplete())
                        {
                            CurrentStateCount++;
                        }
					}
				}
				else
				{
					_Items[i].setData(null,achvData);
				}
				
			}
			currentState.text = CurrentStateCount.ToString();
		}

		void moveToComplete()
		{
			PlayerObj player = PersistentSingleton<GameManager>.Instance.player;	
			for(int i=0;i<PersistentSingleton<ConfigManager>.Instance.getAchievements().Count;i++)
			{
				AchievementData achvData = PersistentSingleton<ConfigManager>.Instance.getAchievements()[i];
				if(i <= player.achievements.Count -1)
				{
					AchievementObj achievement = player.achievements[i];					
					// Scrolls to the first index whose reward can be claimed; if there is none,
					// the scroll position stays where it is.
					if(achievement != null && _Items[i].CanGetReward())
					{
						_scrollCtrl.SetIndex(i);
						break;
					}
				}
			}
		}
		
		void SetGetRewardState()
		{
			if(GetReward)
			{
				return;
			}
			GetReward = true;
		}

		public void OnItemGetRewardListener()
		{
			// Scrolls again only after a claim click has set the flag, and clears the flag so one
			// click causes one scroll.
			if(!GetReward)
			{
				return;
			}
			GetReward = false;
			moveToComplete();
		}


		public override string UIName {
			get {
				return "AchievementUI";
			}
		}
		
		void Update()
		{
		}
	}
}
