/*
 * Drives one species card in an animal list. InitialItem stores the species config, the card type
 * (unlocked or locked) and the player's record for that species. It then sets the background
 * sprites from the species' ecotope, fills the texts, loads a display model and turns widgets on
 * or off. The buttons play a sound and raise OnStudy, OnDetail or OnRide; for study, GameManager
 * is asked to exchange gold instead when the player cannot pay. StudyReceive and RideReceive take
 * the updated state back and redraw. SetItemState switches between the selected and unselected
 * layouts, and each redraw first hides every widget and then shows the ones the type and state
 * call for.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN{
	public class AnimalLvUpItem : MonoBehaviour {
		// 当动物研究按钮被点击
		public delegate void AnimalLvUpItemDelegate(AnimalLvUpItem arg);
		/// <summary>
		/// Raised only when the player's gold covers the cost held in the level-up entry for the
		/// current level; otherwise the click goes to the gold exchange instead.
		/// </summary>
		public event AnimalLvUpItemDelegate OnStudy;
		/// <summary>
		/// These events carry the card itself, so a listener can read its species through
		/// GetSpeciesData.
		/// </summary>
		public event AnimalLvUpItemDelegate OnDetail;
		public event AnimalLvUpItemDelegate OnRide;

		[SerializeField]
		private Button MaxLvBtn;
		[SerializeField]
		private Button StudyBtn;
		[SerializeField]
		private Button DetailBtn;
		[SerializeField]
		private Image DetailImg;
		[SerializeField]
		private Text Title;
		[SerializeField]
		private Text Describe;
		[SerializeField]
		private Text UnchainDes;
		[SerializeField]
		private Text NotFoundDes;
		[SerializeField]
		private Image ItemBackGround;
		[SerializeField]
		private RectTransform disPlayNode;
		[SerializeField]
		private Image ItemBackGroundMask;
		[SerializeField]
		private RectTransform animalNode;
		[SerializeField]
		private RectTransform offSetNode;
		[SerializeField]
		private Image Lock;
		[SerializeField]
		private Text UnknownName;
		[SerializeField]
		private Image AnimalPanelBG_Light;
		[SerializeField]
		private Image AnimalPanelBG_Dark;
		[SerializeField]
		private Sprite[] BGSprites_L;
		[SerializeField]
		private Sprite[] BGSprites_D;
		[SerializeField]
		private GameObject RideLock;
		[SerializeField]
		private Text RideText;
		[SerializeField]
		private Button RideBtn;

		/// <summary>
		/// Together these two fields pick the layout in RefreshUIDisplay: the type chooses unlocked
		/// or locked, and the state chooses selected or unselected.
		/// </summary>
		public GV.ItemType _itemType;
		public GV.ItemState _itemState;

		// 动物种族数据
		protected SpeciesData _speciesData;
		// 本地动物数据
		protected SpeciesObj _speciesObj;
		// 展示动物节点
		protected GameObject _displayAnimal;

		/// <summary>
		/// Listeners are attached here once per component. Calling Init a second time would add
		/// duplicate listeners, and each click would then raise its event twice.
		/// </summary>
		private void Awake() {
			Init();
		}

		public void Init() {
			InitBtnListener();
		}

		/// <summary>
		/// vSO may be null, because RefreshUIData and RefreshUIDisplay both check for it. If vPD is
		/// null, InitUI logs an error and leaves the card unchanged.
		/// </summary>
		public void InitialItem(SpeciesData vPD, GV.ItemType vType, SpeciesObj vSO) {
			_speciesData = vPD;
			_speciesObj = vSO;
			_itemType = vType;
			InitUI();
		}

		public SpeciesData GetSpeciesData() {
			return _speciesData;
		}

		/// <summary>
		/// Replaces the species record, for example after a level-up, and redraws the texts and
		/// widget visibility without reloading the display model.
		/// </summary>
		public void StudyReceive(SpeciesObj vSO) {
			this._speciesObj = vSO;
			this.RefreshUIData();
			this.RefreshUIDisplay();
		}

		/// <summary>
		/// Keeps the same record and rereads the player's ridden species, so only the ride label
		/// and button state can change.
		/// </summary>
		public void RideReceive (){
			this.RefreshUIData();
			this.RefreshUIDisplay();
		}
			

		private void InitUI() {
			if(_speciesData == null) {
				Debug.LogError("have no SpeciesData");
				return;
			}
			// ecotope indexes both sprite arrays directly, so each array needs an entry for every
			// ecotope value. For example, ecotope 2 needs at least three sprites in each array.
			int type = _speciesData.ecotope;
			AnimalPanelBG_Light.sprite=BGSprites_L[type];
			AnimalPanelBG_Dark.sprite=BGSprites_D[type];
			// The model must be loaded before RefreshUIDisplay runs, because that method shows or
			// hides whatever _displayAnimal holds.
			RefreshUIData();
			LoadDisplayAnimal();
			RefreshUIDisplay();
		}

		private void InitBtnListener() {
			StudyBtn.onClick.AddListener(StudyBtn_OnClick);
			DetailBtn.onClick.AddListener(DetailBtn_OnClick);
			RideBtn.onClick.AddListener(RideBtn_OnClick);
			MaxLvBtn.onClick.AddListener(MaxLvBtn_OnClick);
		}

		void StudyBtn_OnClick() {
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound ();
			// Levels start at 1. At level 1 this reads animalLevelUpID[0], so the cost checked is
			// always the one in the entry for the current level.
			AnimalLevelUpData lvUpData = PersistentSingleton<ConfigManager>.Instance.getAnimalLvUpData (this._speciesData.animalLevelUpID [this._speciesObj.level - 1]);
			if (lvUpData.goldCost > PersistentSingleton<GameManager>.Instance.player.gold) {
				PersistentSingleton<GameManager>.Instance.NeedExChangeGoldByTreausure (lvUpData.goldCost);
			} else {
				if (OnStudy != null) {
					OnStudy (this);
				}
			}

		}

		void DetailBtn_OnClick() {
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound ();

			if(OnDetail != null) {
				OnDetail(this);
			}
		}

		void RideBtn_OnClick (){
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound ();
			if (OnRide != null) {
				OnRide (this);
			}
		}
			
		void MaxLvBtn_OnClick () {
			// The max-level button does nothing except play an error sound. It is shown in place
			// of StudyBtn once the top level is reached.
			PersistentSingleton<CommonSound>.Instance.PlayErrorSound (Vector3.zero);
		}

		/** 
		 * 动物是否被拥有
		 */
		private bool SpeciesGet() {
			return PersistentSingleton<GameManager>.Instance.player.GetHaveSpecies(_speciesData.id);
		}

		/**
		 * 载入默认动物
		 */
		private void LoadDisplayAnimal() {	
			if(_speciesData != null) {
				// A reused card drops the model of the species it showed before.
				if(_displayAnimal != null) {
					Destroy(_displayAnimal);
					_displayAnimal = null;
				}
				// An unowned species gets no model, so _displayAnimal stays null and the display
				// code skips it.
				if(!SpeciesGet()) {
					return;
				}
				// The first entry of animalID is the model shown on the card.
				AnimalData animalData = PersistentSingleton<ConfigManager>.Instance.getAnimalData(_speciesData.animalID[0]);
				_displayAnimal = PersistentSingleton<ResManager>.Instance.Load("UI/DisplayAnimals/" + animalData.display);
				// If the load fails, _displayAnimal stays null and the card shows no model.
				if (_displayAnimal != null) {
					_displayAnimal.transform.SetParent(disPlayNode);
					// The config's uiOffSet and uiSize values are converted into the model's local
					// position and scale under disPlayNode.
					_displayAnimal.transform.localPosition = animalData.SwithToVector3 (animalData.uiOffSet);
					_displayAnimal.transform.localScale = animalData.SwithToVector3(animalData.uiSize);
				}
			}
		}

		/**
		 * Item被选中或者变为非兴趣状态
		 */
		public void SetItemState(GV.ItemState vState) {
			// The pop animation plays only on a change into Select; selecting a card that is
			// already selected does not replay it.
			if(_itemState != vState && vState == GV.ItemState.Select) {
				PopBotPanel();
			}
			_itemState = vState;
			RefreshUIDisplay();
		}

		private void PopBotPanel() {
			if(ItemBackGround != null) {
				// Scales the background from zero height up to full size over 0.6 seconds.
				Utils.ScaleTo(ItemBackGround.gameObject, new Vector3(1, 0, 1), Vector3.one, 0.6f);
			}
		}

		/**
		 * 根据两种状态刷新显示
		 */
		private void RefreshUIDisplay() {
			// Hiding everything first means no widget from the previous type or state can stay
			// visible.
			HideAllItems();

			//已解锁状态
			if(_itemType == GV.ItemType.UnLock) {
				//被选中
				if(_itemState == GV.ItemState.Select) {
					animalNode.localScale = Vector3.one * 1.2f;
					offSetNode.localPosition = Vector3.zero;
					StudyBtn.gameObject.SetActive(true);
					DetailImg.gameObject.SetActive(true);
					RideBtn.gameObject.SetActive(true);
					ItemBackGround.gameObject.SetActive(true);
					Title.gameObject.SetActive(true);
					Describe.gameObject.SetActive(true);
					// Maximum level is reached when level equals the number of level-up IDs. With
					// 5 entries, level 5 swaps the study button for the max-level button.
					if (this._speciesObj != null && this._speciesObj.level == this._speciesData.animalLevelUpID.Length) {
						StudyBtn.gameObject.SetActive (false);
						MaxLvBtn.gameObject.SetActive (true);
					}
				}
				//没被选中
				if(_itemState == GV.ItemState.UnSelect) {
					animalNode.localScale = Vector3.one;
					// The offset is -(1.2 - 1) * mask height * 0.5. With a mask height of 300 this
					// moves the card down 30 on y, which is half the height the card gains when
					// enlarged.
					offSetNode.localPosition = Vector3.zero - new Vector3(0, (1.2f - animalNode.localScale.y) * ItemBackGroundMask.rectTransform.sizeDelta.y * 0.5f, 0);
					ItemBackGroundMask.gameObject.SetActive(true);
				}
				if(_displayAnimal != null) {
					_displayAnimal.SetActive(true);
				}
			}

			//未解锁状态
			if (_itemType == GV.ItemType.Lock) {
				if(_itemState == GV.ItemState.Select) {
					ItemBackGround.gameObject.SetActive(true);
					animalNode.localScale = Vector3.one * 1.2f;
					offSetNode.localPosition = Vector3.zero;
					UnknownName.gameObject.SetActive(true);
					// On a selected locked card, UnchainDes shows while the player has not reached
					// unchainlevel; once that level is reached, NotFoundDes shows instead.
					if(!PersistentSingleton<GameManager>.Instance.player.hasLevel(_speciesData.unchainlevel)) {
						UnchainDes.gameObject.SetActive(true);
					} else {
						NotFoundDes.gameObject.SetActive(true);
					}
				}
				if(_itemState == GV.ItemState.UnSelect) {
					animalNode.localScale = Vector3.one;
					offSetNode.localPosition = Vector3.zero - new Vector3(0, (1.2f - animalNode.localScale.y) * ItemBackGroundMask.rectTransform.sizeDelta.y * 0.5f, 0);
				}
				// The lock icon and mask show on locked cards whether or not they are selected.
				Lock.gameObject.SetActive(true);
				ItemBackGroundMask.gameObject.SetActive(true);
			}
		}

		/** 
		 * 刷新动物数据
		 */
		private void RefreshUIData() {
			// Every text here depends on the record. When the record is null, nothing is written
			// and the labels keep their previous contents.
			if(_speciesObj != null) {
				// The levelUP31 template gets the current level in place of %, and the species
				// name goes on a second line.
				this.Title.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("levelUP31").Replace("%", this._speciesObj.level+"")
									+"\n"+ PersistentSingleton<LanguageManager>.Instance.getLanguage(_speciesData.name);
				AnimalLevelUpData lvUpData=PersistentSingleton<ConfigManager>.Instance.getAnimalLvUpData(this._speciesData.animalLevelUpID[this._speciesObj.level-1]);
				// A nextID of 0 marks the last level, so the levelUP28 text is shown instead of a
				// preview of the next level.
				if(lvUpData.nextID==0){
					this.Describe.text= PersistentSingleton<LanguageManager>.Instance.getLanguage("levelUP28");
				}else{
					AnimalLevelUpData lvUpDataNext=PersistentSingleton<ConfigManager>.Instance.getAnimalLvUpData(lvUpData.nextID);
					// Otherwise the text shows level + 1 and the description from the next
					// level-up entry.
					this.Describe.text= PersistentSingleton<LanguageManager>.Instance.getLanguage("levelUP29")+PersistentSingleton<LanguageManager>.Instance.getLanguage("levelUP31").Replace("%", (this._speciesObj.level+1)+"")
										+"\n"+ PersistentSingleton<LanguageManager>.Instance.getLanguage(lvUpDataNext.des);
				}
				// Passing the entry already fetched saves RefreshGoldText a second lookup.
				this.RefreshGoldText (lvUpData);
				this.UnknownName.text = "???";
                // The canRideAtStart flag on the current level entry decides whether the ride
                // button is usable.
                if(lvUpData.canRideAtStart)
                {
                    this.RideBtn.interactable=true;
                    this.RideLock.SetActive(false);
                    int rideAnimalId=PersistentSingleton<GameManager>.Instance.player.rideSpeciesId;

                    // The levelUP30 label is shown unless this species' id matches the player's
                    // rideSpeciesId; in that case the Cancle key's text is shown.
                    if(rideAnimalId==0||rideAnimalId!=this._speciesObj.id)
                    {
                        this.RideText.text= PersistentSingleton<LanguageManager>.Instance.getLanguage("levelUP30");
                    }
                    else
                    {
                        this.RideText.text=PersistentSingleton<LanguageManager>.Instance.getLanguage("Cancle");
                    }
                }
                else
                {
                    this.RideBtn.interactable=false;
                    this.RideLock.SetActive(true);
                    this.RideText.text=string.Empty;
                }
				// An unchainlevel of 0 skips building the unlock requirement text.
				if (_speciesData.unchainlevel != 0) {
					LevelData levelData = PersistentSingleton<ConfigManager>.Instance.getLevelData (_speciesData.unchainlevel);
					UnchainDes.text = PersistentSingleton<LanguageManager>.Instance.getLanguage ("MaincityUI22") 
						+ PersistentSingleton<LanguageManager>.Instance.getLanguage (levelData.name).Replace ("%",levelData.level + "");
				}
				NotFoundDes.text = PersistentSingleton<LanguageManager>.Instance.getLanguage ("MaincityUI23");
			}
		}

		/// <summary>
		/// When data is null, the current level's entry is fetched, which needs _speciesObj to be
		/// set. The text is red unless gold is at least the cost: with a cost of 500, gold of 499
		/// gives red and 500 gives white.
		/// </summary>
		public void RefreshGoldText (AnimalLevelUpData data = null) {
			data = data == null ? PersistentSingleton<ConfigManager>.Instance.getAnimalLvUpData (this._speciesData.animalLevelUpID [this._speciesObj.level - 1]) : data;
			// Passing true includes inactive children, so the label is found even while StudyBtn
			// is hidden.
			var text = StudyBtn.GetComponentInChildren<Text> (true);
			text.text = data.goldCost + "";
			text.color = Color.red;
			if (PersistentSingleton<GameManager>.Instance.player.gold >= data.goldCost) {
				text.color = Color.white;
			}
		}

		/**
		 * 初始化一下控件为不可见
		 */
		private void HideAllItems() {
			// Only visibility is reset here; the animalNode scale and offSetNode position are set
			// by the branches in RefreshUIDisplay.
			StudyBtn.gameObject.SetActive(false);
			DetailImg.gameObject.SetActive(false);
			Title.gameObject.SetActive(false);
			Describe.gameObject.SetActive(false);
			ItemBackGround.gameObject.SetActive(false);
			ItemBackGroundMask.gameObject.SetActive(false);
			Lock.gameObject.SetActive(false);
			UnknownName.gameObject.SetActive(false);
			if(_displayAnimal != null) {
				_displayAnimal.SetActive(false);
			}
			RideBtn.gameObject.SetActive(false);
			MaxLvBtn.gameObject.SetActive (false);
			UnchainDes.gameObject.SetActive (false);
			NotFoundDes.gameObject.SetActive (false);
		}

	}
}
