/*
 * Runs the species level-up screen: it fills a grid with one item per configured species and opens
 * a detail panel for one species. Grid items are built in two passes, so unlocked species (the
 * player owns at least one of their animals) come before locked ones, and the first species seen
 * for each ecotope is recorded for the three ecotope tab buttons. Dragging the scroll view selects
 * the centred item and highlights its ecotope tab, while clicking a tab scrolls back to that
 * ecotope's recorded species. Study and ride clicks on an item store that item in
 * `_curAnimalLvUpItem` and send a request to `GameManager`; the later `OnStudeReceive` /
 * `OnRideSpeciesReceive` calls read it and then clear it. `open` builds the grid and starts
 * listening for gold exchange, and `onClose` stops listening and destroys the grid, so each open
 * starts from an empty grid.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Linq;
using System.Collections.Generic;


using MoreMountains.Tools;

namespace NORDEREN
{
	/// <summary>
	/// Listeners are attached once in Awake, while the grid is rebuilt on every open and destroyed
	/// on every close.
	/// </summary>
	public class AnimalLevelUpUI : BaseUI 
	{
		#region inspector
		
		[SerializeField]
		[Header("Species Panel")]
		[Space(10)]
		private RectTransform SpeciesPanel;

		[SerializeField]
		private ScrollRect ScrollView;

		[SerializeField]
		private GridLayoutGroup Container;

		[SerializeField]
		private Button GuideBtn;

		[SerializeField]
		private Button PrairieBtn;

		[SerializeField]
		private Button JungleBtn;

		[SerializeField]
		private Button IcesheetBtn;

		[SerializeField]
		private Button StartBtn;

		[SerializeField]
		[Header("Details Panel")]
		[Space(20)]
		private RectTransform DetailsPanel;
		
		[SerializeField]
		private Button leftBtn;
		
		[SerializeField]
		private Button rightBtn;
		
		[SerializeField]
		private Text currentTitle;
		
		[SerializeField]
		private Button[] closeBtn;
		
		[SerializeField]
		private Text SpeciesCount;
		
		[SerializeField]
		private Text SpeciesLevel;

		[SerializeField]
		private RectTransform DesPanel;
		
		[SerializeField]
		private GameObject DesTextPrefab;

		[SerializeField]
		private RectTransform AnimalPanel;
		
		[SerializeField]
		private Image AnimalPanelBG;

		[SerializeField]
		private Sprite[] BGSprites;

		#endregion
		#region property
		
		public Color DetailItemCol_Unlock;
		
		public Color DetailItemCol_lock;

		public Sprite DetailItemSprite_Unlock;

		public Sprite DetailItemSprite_lock;

		#endregion
		#region GridItem

		[SerializeField]
		private String GridItemPrefabPath = String.Empty;

		/// <summary>
		/// Keyed by species id; entries are added in creation order, unlocked species first.
		/// </summary>
		protected Dictionary<int, AnimalLvUpItem> _gridItemMap;

		protected UICenterOnChild _scrollViewCtrl;

		protected GameObject _detailsAnimal;

		protected List<DetailsItem> _detailsItem;

		/// <summary>
		/// Set by a study or ride click and read by the matching receive handler, which clears it
		/// when the request succeeds.
		/// </summary>
		protected AnimalLvUpItem _curAnimalLvUpItem;

		protected TagButton PBtn;

		protected TagButton JBtn;

		protected TagButton IBtn;

		/// <summary>
		/// Slot 0, 1 or 2 holds the first species met with ecotope 0, 1 or 2. The array is created
		/// on the first refresh and is never cleared, so it carries over between opens.
		/// </summary>
		protected SpeciesData[] SpeciesData_Ecotope;

		/// <summary>
		/// Animal ids of the shown species that the player owns, in the species' animalID order;
		/// CurAnimalIndex is a 1-based index into this list.
		/// </summary>
		protected List<int> HoldAnimalIDs_SameSpecies;

		private SpeciesData CurDisplaySpecies;

		/// <summary>
		/// 1-based; UpdateAnimalIndex keeps it between 1 and ObtainAnimalCount.
		/// </summary>
		private int CurAnimalIndex = 1;

		private int ObtainAnimalCount;

		/// <summary>
		/// Type 0 draws the tab white (not selected) and Type 1 draws it grey at 0.618 (selected);
		/// the tab click handlers ignore a tab that is already Type 1.
		/// </summary>
		public class TagButton
		{
			public int Type;
			private Button[] btns;
			private Text[] texts;
			public TagButton(Button vBtn)
			{
				Type = Constant.ZERO;
				// GetComponentsInChildren also returns components on the button's own object, so
				// the tab's own graphic is recoloured too.
				btns = vBtn.GetComponentsInChildren<Button>();
				texts = vBtn.GetComponentsInChildren<Text>();
			}

			/// <summary>
			/// Any value other than 0 or 1 is stored but leaves the colours as they are.
			/// </summary>
			public void SetType(int vType)
			{
				Type = vType;
				if(vType == Constant.ZERO)
				{
					SetColor(Color.white);
				}else if(vType == Constant.ONE)
				{
					SetColor(new Color(0.618f,0.618f,0.618f,1f));
				}
			}

			private void SetColor(Color vCol)
			{
				for(int i=0;i<btns.Length;i++)
				{
					btns[i].targetGraphic.color = vCol;
				}

				for(int i=0;i<texts.Length;i++)
				{
					texts[i].color = vCol;
				}
			}
		}
		#endregion


		#region detail panel
		/// <summary>
		/// Wraps one cloned description row, using the first Image and the first Text found in its
		/// hierarchy.
		/// </summary>
		public class DetailsItem
		{
			public GameObject ItemGO;
			
			public Image BottomImg;
			
			public Text DesText;

			public DetailsItem(GameObject vDesGO)
			{
				ItemGO = vDesGO;
				BottomImg = vDesGO.transform.GetComponentInChildren<Image>();
				DesText = vDesGO.transform.GetComponentInChildren<Text>();
			}
		}
		
		/// <summary>
		/// Clamps the index first, then sets arrow visibility, then swaps the model. At index 3 of
		/// 3 the index stays 3 and the right arrow stays hidden.
		/// </summary>
		protected void onRightBtn()
		{
			UpdateAnimalIndex(1);
			
			SetLRBtnActive(CurAnimalIndex);
			
			SwitchAnimal(CurDisplaySpecies,CurAnimalIndex);
			
			Utils.ScaleTo(rightBtn.gameObject,.5f);
		}

		protected void onLeftBtn()
		{
			UpdateAnimalIndex(-1);
			
			SetLRBtnActive(CurAnimalIndex);
			
			SwitchAnimal(CurDisplaySpecies,CurAnimalIndex);
			
			Utils.ScaleTo(leftBtn.gameObject,.5f);
		}

		#endregion

		

		/// <summary>
		/// Plays the back sound, then closes the whole screen through onClose.
		/// </summary>
		protected override void onCloseBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
			
			HomeOnClick();
		}

		

		#region Awake Init

		/// <summary>
		/// Creates the collections and adds the listeners once, so repeated open calls do not stack
		/// duplicate handlers.
		/// </summary>
		void Awake()
		{
			Init();
		}
		
		private void Init()
		{
			InitVariable();
			InitComponent();
			InitBtnListner();
		}

		private void InitVariable()
		{
			_gridItemMap = new Dictionary<int, AnimalLvUpItem>();

			_detailsItem = new List<DetailsItem>();
		}

		private void InitComponent()
		{
			_scrollViewCtrl = ScrollView.GetComponent<UICenterOnChild>();
			if(_scrollViewCtrl != null)
			{
				// The drag-end handler is hooked up only when the scroll view carries a
				// UICenterOnChild.
				_scrollViewCtrl.OnDragEnd += _scrollViewCtrl_OnDragEnd;
			}
			PBtn = new TagButton(PrairieBtn);
			JBtn = new TagButton(JungleBtn);
			IBtn = new TagButton(IcesheetBtn);
		}

		private void InitBtnListner()
		{
			// Every close button steps back from the detail panel to the species grid; it does not
			// close the screen.
			for (var i = 0; i<closeBtn.Length;i++)
			{
				closeBtn[i].onClick.AddListener(CloseOnClick);
			}

			if (leftBtn != null)
			{
				leftBtn.onClick.AddListener(onLeftBtn);
			}

			if (rightBtn != null)
			{
				rightBtn.onClick.AddListener(onRightBtn);
			}

			if (GuideBtn != null)
			{
				GuideBtn.onClick.AddListener(OnGuideBtnClick);
			}

			if (PrairieBtn != null)
			{
				PrairieBtn.onClick.AddListener(OnPrairieBtnClick);
			}

			if (JungleBtn != null)
			{
				JungleBtn.onClick.AddListener(OnJungleBtnClick);
			}

			if (IcesheetBtn != null)
			{
				IcesheetBtn.onClick.AddListener(OnIcesheetBtnClick);
			}

			if (StartBtn != null)
			{
				StartBtn.onClick.AddListener(OnStartBtnClick);
			}
		}
		#endregion


		#region create all grid item

		/// <summary>
		/// Ids already in the map are skipped, so calling this again without ClearGrid adds only
		/// new species. Example: A is locked (ecotope 0) and B is unlocked (ecotope 1). Pass one
		/// adds B and records A in slot 0 and B in slot 1; pass two adds A. The grid order is B, A.
		/// </summary>
		private void RefreshGridItems()
		{
			Dictionary<int, SpeciesData> speciesList = PersistentSingleton<ConfigManager>.Instance.getSpeciesMap();
			if (speciesList == null || speciesList.Count == Constant.ZERO)
			{
				Debug.LogError("speciesList is null");
				return;
			}
			foreach (KeyValuePair<int, SpeciesData> kvp in speciesList)
			{
				GV.ItemType vType = GV.ItemType.Lock;

				if (_gridItemMap.ContainsKey(kvp.Key)) continue;
				if (UnlockSpecies(kvp.Value))
				{
					vType = GV.ItemType.UnLock;
					AddItem(kvp.Value, vType);
				}
				if(SpeciesData_Ecotope == null)
				{
					// The length is the number of configured maps, and slots 0 to 2 are read
					// below, so there must be at least three maps.
					SpeciesData_Ecotope = new SpeciesData[PersistentSingleton<ConfigManager>.Instance.maps.Count];
				}
				// Locked species are recorded here as well, so a tab can point to a locked item.
				if(SpeciesData_Ecotope[0] == null)
				{
					if(kvp.Value.ecotope == Constant.ZERO)
					{
						SpeciesData_Ecotope[0] = kvp.Value;
					}
				}
				if(SpeciesData_Ecotope[1] == null)
				{
					if(kvp.Value.ecotope == Constant.ONE)
					{
						SpeciesData_Ecotope[1] = kvp.Value;
					}
				}
				if(SpeciesData_Ecotope[2] == null)
				{
					if(kvp.Value.ecotope == Constant.TWO)
					{
						SpeciesData_Ecotope[2] = kvp.Value;
					}
				}
			}

			// Second pass appends only the locked species, after every unlocked one.
			foreach (KeyValuePair<int, SpeciesData> kvp in speciesList)
			{
				GV.ItemType vType = GV.ItemType.Lock;

				if (_gridItemMap.ContainsKey(kvp.Key)) continue;
				if (UnlockSpecies(kvp.Value))
				{
					continue;
				}else
				{
					AddItem(kvp.Value, vType);
				}
			}

			// Called after all items are parented, so the centring control sees the full child
			// list.
			_scrollViewCtrl.Refresh();

		}

		/// <summary>
		/// The centred item becomes selected and all the others are unselected. Its ecotope tab
		/// turns grey and the other tabs white; an ecotope other than 0, 1 or 2 leaves the tabs
		/// unchanged.
		/// </summary>
		private void _scrollViewCtrl_OnDragEnd(Transform itemTrans)
		{
			UnSelectAllItems(itemTrans);
			
			AnimalLvUpItem alui = itemTrans.GetComponent<AnimalLvUpItem>();
			alui.SetItemState(GV.ItemState.Select);

			SpeciesData sd = alui.GetSpeciesData();
			if(sd.ecotope == Constant.ZERO)
			{
				UnSelectBtns(PBtn);
				PBtn.SetType(Constant.ONE);
			}else if(sd.ecotope == Constant.ONE)
			{
				UnSelectBtns(JBtn);
				JBtn.SetType(Constant.ONE);
			}else if(sd.ecotope == Constant.TWO)
			{
				UnSelectBtns(IBtn);
				IBtn.SetType(Constant.ONE);
			}
		}

		private void UnSelectAllItems(Transform itemTrans)
		{
			foreach (KeyValuePair<int, AnimalLvUpItem> kvp in _gridItemMap)
			{
				if(kvp.Value.transform == itemTrans) continue;
				kvp.Value.SetItemState(GV.ItemState.UnSelect);
			}	
		}

		/// <summary>
		/// Linear search of the player's species progress. Entries with id 0 or less are skipped,
		/// and null is returned when the player has no progress for that species.
		/// </summary>
		private SpeciesObj GetSpeciesObj(SpeciesData vData)
		{
			List<SpeciesObj> speciesList = PersistentSingleton<GameManager>.Instance.player.GetSpeciesObjList();
			if(speciesList != null && speciesList.Count > Constant.ZERO)
			{
				for(int i = Constant.ZERO;i < speciesList.Count;i++)
				{
					SpeciesObj vObj = speciesList[i];
					if(vObj.id > Constant.ZERO && vData.id == vObj.id)
				 	{
				 		return vObj;
				 	}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Names follow the map size at creation (item00, item01, ...). Events are subscribed
		/// before InitialItem. When the prefab fails to load, null is returned and nothing is
		/// stored.
		/// </summary>
		private AnimalLvUpItem AddItem(SpeciesData vPD , GV.ItemType vType)
		{
			AnimalLvUpItem gridItem = null;

			GameObject gridItemGO = CreatGridItem("item", _gridItemMap.Count);
			if (gridItemGO != null)
			{
				gridItem = gridItemGO.GetComponent<AnimalLvUpItem>();
				if (gridItem != null)
				{
					gridItem.OnStudy  += AItem_OnStudy;
					gridItem.OnDetail += AItem_OnDetail;
					gridItem.OnRide   += AItem_OnRide;

					gridItem.InitialItem(vPD, vType, GetSpeciesObj(vPD));

					AddItemMap(vPD.id,gridItem);
				}
			}
			return gridItem;
		}

		private void AddItemMap(int vID , AnimalLvUpItem vItem)
		{
			if (!_gridItemMap.ContainsKey(vID))
			{
				_gridItemMap[vID] = vItem;
			}
		}

		
		private void OpenSpeciesPanel()
		{
			if(SpeciesPanel != null)
			{
				SpeciesPanel.gameObject.SetActive(true);
			}
		}
		private void CloseSpeciesPanel()
		{
			if(SpeciesPanel != null)
			{
				SpeciesPanel.gameObject.SetActive(false);
			}
		}

		#endregion
		#region click item

		/// <summary>
		/// Acts only on an item held in this grid: it builds and shows the detail panel, then hides
		/// the grid panel.
		/// </summary>
		private void AItem_OnDetail(AnimalLvUpItem arg)
		{
			if (_gridItemMap == null || _gridItemMap.Count == Constant.ZERO) return;
			foreach (KeyValuePair<int, AnimalLvUpItem> kvp in _gridItemMap)
			{
				if (kvp.Value == arg)
				{
					OpenDetailPanel(arg.GetSpeciesData());

					CloseSpeciesPanel();
					break;
				}
			}

		}

		/// <summary>
		/// The result comes back through OnStudeReceive, which needs _curAnimalLvUpItem to find the
		/// studied item.
		/// </summary>
		private void AItem_OnStudy(AnimalLvUpItem arg)
		{
			_curAnimalLvUpItem = arg;

			PersistentSingleton<GameManager>.Instance.UpdateSpecies(arg.GetSpeciesData().id);
		}
		/// <summary>
		/// Toggles riding. Riding 5 and clicking 5 sends 0 (stop riding); riding 5 and clicking 7
		/// sends 7; riding nothing and clicking 5 sends 5.
		/// </summary>
		private void AItem_OnRide(AnimalLvUpItem arg)
		{
			_curAnimalLvUpItem = arg;

			int vID = arg.GetSpeciesData().id;
			
			int vCurSelectID = PersistentSingleton<GameManager>.Instance.player.rideSpeciesId;

			int vSendSelectID = Constant.ZERO;

			if(vCurSelectID == Constant.ZERO)
			{
				vSendSelectID = vID;
			}else
			{
				if(vCurSelectID == vID)
				{
					vSendSelectID = Constant.ZERO;
				}else
				{
					vSendSelectID = vID;
				}
			}

			PersistentSingleton<GameManager>.Instance.SendRideSpecies(vSendSelectID);
		}
		#endregion
	
		#region handle data
		
		/// <summary>
		/// On failure it shows the tip, plays the error sound and returns without clearing
		/// _curAnimalLvUpItem. On success the studied item gets its new SpeciesObj and every other
		/// listed item only refreshes its gold text.
		/// </summary>
		public void OnStudeReceive(bool flag)
		{
			if(!flag)
			{
				MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip4"));
				PersistentSingleton<CommonSound>.Instance.PlayErrorSound();
				return;
			}
			if(_curAnimalLvUpItem != null)
			{
				List<SpeciesObj> speciesList = PersistentSingleton<GameManager>.Instance.player.GetSpeciesObjList();
				for (var i = 0; i < speciesList.Count; i++)
				{
					if (_gridItemMap.ContainsKey(speciesList[i].id))
					{
						AnimalLvUpItem gridItem = _gridItemMap [speciesList[i].id];
						if(gridItem == _curAnimalLvUpItem)
						{
							gridItem.StudyReceive(speciesList[i]);
						}else
						{
							gridItem.RefreshGoldText();
						}
					}
				}
			}

			_curAnimalLvUpItem = null;
		}
		
		/// <summary>
		/// On success every grid item whose species the player has gets RideReceive, so all items
		/// can update their ride state together.
		/// </summary>
		public void OnRideSpeciesReceive(bool flag)
		{
			if(!flag)
			{
				PersistentSingleton<CommonSound>.Instance.PlayErrorSound();
				return;
			}
			if(_curAnimalLvUpItem != null)
			{
				List<SpeciesObj> speciesList = PersistentSingleton<GameManager>.Instance.player.GetSpeciesObjList();
				for (var i = 0; i < speciesList.Count; i++)
				{
					if (!PersistentSingleton<GameManager>.Instance.player.GetHaveSpecies(speciesList[i].id)) continue;
					if (_gridItemMap.ContainsKey(speciesList[i].id))
					{
						AnimalLvUpItem gridItem = _gridItemMap [speciesList[i].id];
						gridItem.RideReceive();
					}
				}
			}
			
			_curAnimalLvUpItem = null;

			
		}
		#endregion


		#region details panel

		/// <summary>
		/// Resets paging to the first owned animal and fills the panel before showing it.
		/// </summary>
		private void OpenDetailPanel(SpeciesData sd)
		{
			if (sd == null) return;
			CurDisplaySpecies = sd;
			
			CurAnimalIndex = 1;
			
			ObtainAnimalCount = 0;
			
			if (DetailsPanel != null)
			{
				RefreshDetailsPanel(sd);
				DetailsPanel.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// The background is picked by ecotope and the level comes from the player's species list
		/// (0 if absent). For example, owning 3 of 10 animals shows the label followed by "03/10".
		/// Level rows are built only when the level is above 0.
		/// </summary>
		private void RefreshDetailsPanel(SpeciesData sd)
		{
			AnimalPanelBG.sprite = BGSprites[sd.ecotope];

			ObtainAnimalCount = 0;

			List<SpeciesObj> speciesList = PersistentSingleton<GameManager>.Instance.player.GetSpeciesObjList();
			int vCurLevel = 0;
			for(int i = Constant.ZERO ; i < speciesList.Count;i++)
			{
				if(speciesList[i].id == sd.id)
				{
					vCurLevel = speciesList[i].level;
					break;
				}
			}

			Dictionary<int,AnimalData> animalMap = PersistentSingleton<GameManager>.Instance.player.animalMap;
			
			HoldAnimalIDs_SameSpecies = new List<int>();
			
			for (var i = 0; i < sd.animalID.Length; i++)
			{
				if (animalMap.ContainsKey(sd.animalID[i]))
				{
					ObtainAnimalCount++;
					HoldAnimalIDs_SameSpecies.Add(sd.animalID[i]);
				}
			}
			
			var vStr = PersistentSingleton<LanguageManager>.Instance.getLanguage("MaincityUI5")
			           + " " + ObtainAnimalCount.ToString("D2")+"/" + sd.animalID.Length.ToString("D2");
			SpeciesCount.text = vStr;
			if (vCurLevel > Constant.ZERO)
			{
				int maxlevel = sd.animalLevelUpID.Length;
				var vLvStr = PersistentSingleton<LanguageManager>.Instance.getLanguage("MaincityUI6")
				           + " " + vCurLevel.ToString("D2") + "/" + maxlevel.ToString("D2");
				SpeciesLevel.text = vLvStr;

				// The template is switched on while rows are cloned and off again afterwards, so
				// the template itself stays hidden.
				DesTextPrefab.SetActive(true);

				// Rows stack downward from the top of DesPanel: y = 0.5*H - h*(i+0.5). With H =
				// 400 and h = 50, row 0 sits at 175 and row 1 at 125.
				float vHigh = DesTextPrefab.GetComponent<RectTransform>().sizeDelta.y;
				
				float vDesPan = DesPanel.sizeDelta.y;
				
				for (var i = 0; i < sd.animalLevelUpID.Length; i++)
				{
					GameObject desItemGO = Instantiate(DesTextPrefab, DesPanel);
					if (desItemGO != null)
					{
						desItemGO.transform.localPosition = new Vector3(Constant.ZERO,0.5f*vDesPan - vHigh * (i+0.5f) , Constant.ZERO);
						desItemGO.SetActive(true);

						DetailsItem vItem = new DetailsItem(desItemGO);
						AnimalLevelUpData alud = PersistentSingleton<ConfigManager>.Instance.getAnimalLvUpData(sd.animalLevelUpID[i]);
						string vDesV1 = alud.des == null ? string.Empty : PersistentSingleton<LanguageManager>.Instance.getLanguage(alud.des);
						// A row with no description is hidden but keeps its slot, so later rows do
						// not move up.
						if (!String.IsNullOrEmpty(vDesV1))
						{
							vItem.DesText.text = "Lv"+ (i+1) + "." + vDesV1;
						}
						else
						{
							vItem.DesText.text =(vDesV1);
							desItemGO.SetActive(false);
						}
						// Rows up to the current level use the unlocked look: at level 2, Lv1 and
						// Lv2 are unlocked and Lv3 is locked.
						if (vCurLevel >= (i+1))
						{
							vItem.DesText.color = DetailItemCol_Unlock;
							vItem.BottomImg.sprite = DetailItemSprite_Unlock;
						}
						else
						{
							vItem.DesText.color = DetailItemCol_lock;
							vItem.BottomImg.sprite = DetailItemSprite_lock;
						}
						// Tracked so that CloseDetailPanel can destroy every row.
						_detailsItem.Add(vItem);

					}
				}
				DesTextPrefab.SetActive(false);
			}

			SetLRBtnActive(CurAnimalIndex);

			SwitchAnimal(sd,CurAnimalIndex);
		}

		/// <summary>
		/// The index is 1-based. The previous model is destroyed, and the new one is loaded from
		/// "UI/DisplayAnimals/" + display and placed 260 units below the panel origin. The scale is
		/// normalised and multiplied by √3, so a uniform scale such as (2,2,2) becomes (1,1,1).
		/// </summary>
		private void SwitchAnimal(SpeciesData sd,int index)
		{
			var animalId = HoldAnimalIDs_SameSpecies[index-1];
			AnimalData ad= PersistentSingleton<ConfigManager>.Instance.getAnimalData(animalId);
			if (currentTitle != null)
			{
				currentTitle.text = PersistentSingleton<LanguageManager>.Instance.getLanguage(ad.name);
			}
			if (_detailsAnimal != null)
			{
				Destroy(_detailsAnimal);
			}
			_detailsAnimal = PersistentSingleton<ResManager>.Instance.Load("UI/DisplayAnimals/" + ad.display);
			if (_detailsAnimal != null)
			{
				_detailsAnimal.transform.SetParent(AnimalPanel);
				_detailsAnimal.transform.localPosition = Vector3.zero+new Vector3(0,-260,0);
				_detailsAnimal.transform.localScale = _detailsAnimal.transform.localScale.normalized*Mathf.Abs(Mathf.Sqrt(3));
			}
		}

		/// <summary>
		/// Hides the panel and destroys the model and every row, so the next open rebuilds them
		/// from scratch.
		/// </summary>
		private void CloseDetailPanel()
		{
			DetailsPanel.gameObject.SetActive(false);

			if (_detailsAnimal != null)
			{
				Destroy(_detailsAnimal);
			}
			if (_detailsItem != null && _detailsItem.Count > 0)
			{
				// Walks backwards so that removing entries does not shift the ones still to be
				// visited.
				for (int i = _detailsItem.Count - 1; i >= 0; i--)
				{
					Destroy(_detailsItem[i].ItemGO);
					_detailsItem.Remove(_detailsItem[i]);
				}

				_detailsItem.Clear();
			}
		}

		/// <summary>
		/// Both arrows are shown, then left is hidden at the first animal and right at the last;
		/// with one owned animal both are hidden.
		/// </summary>
		private void SetLRBtnActive(int index)
		{
			leftBtn.gameObject.SetActive(true);
			
			rightBtn.gameObject.SetActive(true);
			
			if (index == 1)
			{
				leftBtn.gameObject.SetActive(false);
			}
			
			if (index == ObtainAnimalCount)
			{
				rightBtn.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Clamps to the owned range: with 3 owned, index 3 + 1 gives 4 and is clamped back to 3.
		/// </summary>
		private void UpdateAnimalIndex(int delta)
		{
			CurAnimalIndex += delta;
			
			if (CurAnimalIndex < 1)
			{
				CurAnimalIndex = 1;
			}
			
			if (CurAnimalIndex > ObtainAnimalCount)
			{
				CurAnimalIndex = ObtainAnimalCount;
			}
		}

		#endregion

		#region create gridItem

		/// <summary>
		/// Returns null when there is no prefab path or no container.
		/// </summary>
		private GameObject CreatGridItem(string vName, int vIndex)
		{
			if (String.IsNullOrEmpty(GridItemPrefabPath) || Container == null) return null;

			GameObject gridItem = null;
				
			gridItem = PersistentSingleton<ResManager>.Instance.Load(GridItemPrefabPath);
				
			if (gridItem != null)
			{
				gridItem.transform.SetParent(Container.transform);
				// SetParent keeps the world scale by default, so the local scale is reset to one
				// after parenting.
				gridItem.transform.localScale = Vector3.one;

				gridItem.name = vName + vIndex.ToString("D2");

				gridItem.SetActive(true);
			}

			return gridItem;
		}

		/// <summary>
		/// True as soon as the player owns any animal of the species; a species with no animal ids
		/// counts as locked.
		/// </summary>
		private Boolean UnlockSpecies(SpeciesData vPD)
		{
			Dictionary<int, AnimalData> animalMap = PersistentSingleton<GameManager>.Instance.player.animalMap;
			for(int i = 0; i< vPD.animalID.Length ;i++)
			{
				if(animalMap.ContainsKey(vPD.animalID[i]))
				{
					return true;
				}
			}
			return false;
		}

		#endregion


		#region scrollView controll	

		/// <summary>
		/// Resets every tab except the one passed in back to Type 0.
		/// </summary>
		void UnSelectBtns(TagButton vBtn)
		{
			if(vBtn != PBtn)
			{
				PBtn.SetType(Constant.ZERO);
			}
			if(vBtn != JBtn)
			{
				JBtn.SetType(Constant.ZERO);
			}
			if(vBtn != IBtn)
			{
				IBtn.SetType(Constant.ZERO);
			}
		}

		/// <summary>
		/// Does nothing if the tab is already selected. Otherwise it selects the tab and scrolls to
		/// the species recorded in slot 0.
		/// </summary>
		private void OnPrairieBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
			if(PBtn.Type == Constant.ONE)
			{
				return;
			}else
			{
				UnSelectBtns(PBtn);

				PBtn.SetType(Constant.ONE);

				moveToSpecies(SpeciesData_Ecotope[0]);
			}
		}

		private void OnJungleBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
			if(JBtn.Type == Constant.ONE)
			{
				return;
			}else
			{
				UnSelectBtns(JBtn);

				JBtn.SetType(Constant.ONE);

				moveToSpecies(SpeciesData_Ecotope[1]);
			}
		}

		private void OnIcesheetBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
			if(IBtn.Type == Constant.ONE)
			{
				return;
			}else
			{
				UnSelectBtns(IBtn);

				IBtn.SetType(Constant.ONE);

				moveToSpecies(SpeciesData_Ecotope[2]);
			}
		}

		#endregion

		/// <summary>
		/// Closes this screen through UIManager before starting to sail.
		/// </summary>
		private void OnStartBtnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
			UIManager.Instance().close(UIName);
			ShipManager.Instance.Sail();
		}

		private void HomeOnClick()
		{
			onClose();
		}

		/// <summary>
		/// Returns from the detail panel to the species grid.
		/// </summary>
		private void CloseOnClick()
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
			OpenSpeciesPanel();
			CloseDetailPanel();
		}

		/// <summary>
		/// Pairs with open: it destroys the grid and stops the gold listener that open started.
		/// </summary>
		protected void onClose()
		{
			close();
			ClearGrid();

			MMEventManager.StopListening(NORDEREN.Event.GoldExchange,OnGoldExchange);
		}

		/// <summary>
		/// Destroys every item and empties the map, so the next RefreshGridItems rebuilds the whole
		/// grid.
		/// </summary>
		private void ClearGrid()
		{
			if (_gridItemMap != null && _gridItemMap.Count > Constant.ZERO)
			{
				foreach (KeyValuePair<int, AnimalLvUpItem> kvp in _gridItemMap)
				{
					Destroy(kvp.Value.gameObject);
				}

				_gridItemMap.Clear();
			}
		}
		
		public override string UIName
		{
			get
			{
				return "AnimalLevelUpUI";
			}
		}

		/// <summary>
		/// Order matters: the grid must exist before moveToSpecies can find an index. When obj[0]
		/// is true the view scrolls to the ridden species; if none is ridden it uses the selected
		/// map's position in the map list as the ecotope slot, and position 0 when that map is not
		/// found.
		/// </summary>
		public override void open(object[] obj=null)
		{
			base.open(obj);
			RefreshGridItems();

			if (UIPanel != null)
			{
				Utils.ScaleTo(UIPanel.gameObject, .5f);
			}
			// The callback marks the guide complete, whether it runs after the guide or
			// immediately.
			CheckGuide(() => {
				PersistentSingleton<GameManager>.Instance.SetAnimalLvUpGuideComplete();
			});

			MMEventManager.StartListening(NORDEREN.Event.GoldExchange,OnGoldExchange);
			if(obj != null && obj.Length > Constant.ZERO)
			{
				// obj[0] must be a bool, or the cast throws.
				if((bool)obj[0])
				{
					PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
					if(player.rideSpeciesId != Constant.ZERO)
					{
						SpeciesData vSpeciesData = PersistentSingleton<ConfigManager>.Instance.getSpeciesData(player.rideSpeciesId);
						if(vSpeciesData != null)
						{
							moveToSpecies(vSpeciesData);
						}
					}else
					{
						int vCurSelectMap = PersistentSingleton<GameManager>.Instance.setup.selectMap;
						List<MapData> vMapDatas = PersistentSingleton<ConfigManager>.Instance.maps;
						int vCurSelectMapIndex = Constant.ZERO;
						for(int i = Constant.ZERO ; i< vMapDatas.Count;i++)
						{
							if(vMapDatas[i].id == vCurSelectMap)
							{
								vCurSelectMapIndex = i;
								break;
							}
						}
						moveToSpecies(SpeciesData_Ecotope[vCurSelectMapIndex]);
					}
				}
			}
		}

		/// <summary>
		/// Refreshes the gold text of every grid item whose species is in the player's list.
		/// </summary>
		private void OnGoldExchange()
		{
			List<SpeciesObj> speciesList = PersistentSingleton<GameManager>.Instance.player.GetSpeciesObjList();
			for (var i = 0; i < speciesList.Count; i++)
			{
				if (_gridItemMap.ContainsKey(speciesList[i].id))
				{
					AnimalLvUpItem gridItem = _gridItemMap [speciesList[i].id];
					gridItem.RefreshGoldText();
				}
			}
		}

		/// <summary>
		/// Shows the guide only if it is not yet completed and runs feedBack when it ends;
		/// otherwise feedBack runs straight away.
		/// </summary>
		private void CheckGuide(UnityAction feedBack)
		{
			if (!PersistentSingleton<GameManager>.Instance.AnimalLvUpGuideComplete())
			{
				openGuide(feedBack);
			}
			else
			{
				feedBack.Invoke();
			}
		}

		/// <summary>
		/// Guide step ids come from discrete config; with none, feedBack runs at once. Otherwise
		/// each step's data is looked up in order and passed to GuideManager together with
		/// feedBack.
		/// </summary>
		protected override void openGuide(UnityAction feedBack)
		{
			var gids = PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.GUIDE_ANIMALLEVELUP);
			var guide = new MaincityGuideData[gids.Length];
			if (guide.Length == 0)
			{
				feedBack.Invoke();
				return;
			}
			for (var i = 0; i < guide.Length; i++)
			{		
				guide[i] = PersistentSingleton<ConfigManager>.Instance.getMainGuideData(gids[i]);
			}
			PersistentSingleton<GuideManager>.Instance.MaincityGuide(guide, feedBack);
		}

		/// <summary>
		/// Counts from 1 in the map's enumeration order and passes the position of the matching id
		/// to SetIndex; an id that is not in the map changes nothing.
		/// </summary>
		public void moveToSpecies(SpeciesData vData)
		{
			int itemIndex = Constant.ONE;
			foreach (KeyValuePair<int, AnimalLvUpItem> kvp in _gridItemMap)
			{
				if(kvp.Key == vData.id)
				{
					_scrollViewCtrl.SetIndex(itemIndex);
					break;
				}
				itemIndex ++;
			}
		}

		/// <summary>
		/// Replays the guide with an empty callback, so completion is not marked again.
		/// </summary>
		private void OnGuideBtnClick()
		{
			openGuide(()=>{

			});
		}

		void Update()
		{
		}
	}
}
