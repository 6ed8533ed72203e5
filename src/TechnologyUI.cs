/*
 * Runs the technology upgrade panel: it shows the current technology level, the gold cost and up
 * to five requirement rows, and sends a level-up request through NetManager. OnEnable builds the
 * five rows once by cloning the template row under the same parent, and setInfo must run after
 * that because it walks the row array. open subscribes to the level-up and gold-exchange events
 * and fills the panel; close unsubscribes both, so the two calls come in pairs. A click checks
 * gold and every requirement locally before sending the request, and the level change shows up
 * when the TechnologyLevelUp event calls OnLevelUp.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

namespace NORDEREN
{
public class TechnologyUI : BaseUI {

    [SerializeField] private Button _levelUpBtn;
    [SerializeField] private Text _goldCostText;
    [SerializeField] private Text _nextInfoText;
    [SerializeField] private Text _currentLevelText;
    [SerializeField] private GameObject _itemPre;

    public AudioClip levelUPSound;
    /// <summary>
    /// Fixed slots: 0 is the task level, 1 the completed task count, 2 the animal level-ups, 3 one
    /// species' level, and 4 the species level sum on a map.
    /// </summary>
    private TechnologyRequireItem[] _requireItems;

    protected override void OnStart()
    {
        _levelUpBtn.onClick.AddListener(onLevelUpBtnClick);
    }
    protected virtual void OnEnable()
    {
        // Built only once, so later enables reuse the same rows; the template itself is slot 0 and
        // four copies fill slots 1 to 4.
        if (_requireItems == null)
        {
            _requireItems = new TechnologyRequireItem[5];
            _requireItems[0] = _itemPre.GetComponent<TechnologyRequireItem>();
            for (int i = 1; i < _requireItems.Length; i++)
            {
                GameObject insGo = Instantiate(_itemPre, _itemPre.transform.parent);
                _requireItems[i] = insGo.GetComponent<TechnologyRequireItem>();
            }
        }
    }

    public override string UIName
    {
        get
        {
            return "TechnologyUI";
        }
    }

    private void onLevelUpBtnClick()
    {
        PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
        PlayerObj playerObj = PersistentSingleton<GameManager>.Instance.player;
        // The record for the current level holds the cost and requirements for leaving it, which
        // is the same record that setInfo shows.
        TechnologyData updateTechnologyData = PersistentSingleton<ConfigManager>.Instance.getTechnologyDataByLevel(playerObj.technologyLevel);
        // Too little gold opens the exchange flow with the full cost and stops; each requirement
        // check below plays the error sound and stops at the first one still unmet.
        if (PersistentSingleton<GameManager>.Instance.player.gold < updateTechnologyData.goldCost)
        {
            PersistentSingleton<GameManager>.Instance.NeedExChangeGoldByTreausure(updateTechnologyData.goldCost);
            return;
        }
        if (updateTechnologyData.levelTask > 0)
        {
            TaskData taskData = PersistentSingleton<ConfigManager>.Instance.getTaskData(updateTechnologyData.levelTask);
            // Remaining amount = target minus progress: a target of 10 with progress 7 leaves 3,
            // which blocks the upgrade, while 0 or less passes.
            int needLevel = taskData.targetData - (int)playerObj.levelOfTask.data;
            if (needLevel > 0)
            {
                PersistentSingleton<CommonSound>.Instance.PlayErrorSound(Vector3.zero);
                return;
            }
        }
        if (updateTechnologyData.taskCountRequire > 0)
        {
            int needValue = updateTechnologyData.taskCountRequire - playerObj.taskCompleletCount;
            if (needValue > 0)
            {
                PersistentSingleton<CommonSound>.Instance.PlayErrorSound(Vector3.zero);
                return;
            }

        }
        if (updateTechnologyData.animalLevelUpCountRequire > 0)
        {
            int needValue = updateTechnologyData.animalLevelUpCountRequire - playerObj.levelUpSpeciesCount;
            if (needValue > 0)
            {
                PersistentSingleton<CommonSound>.Instance.PlayErrorSound(Vector3.zero);
                return;
            }
        }
        if (updateTechnologyData.speciesIDRequire > 0)
        {
            SpeciesObj speciesObj = playerObj.GetSpeciesObj(updateTechnologyData.speciesIDRequire);
            // A species the player does not have counts as level 0.
            int speiesLevel = speciesObj == null ? 0 : speciesObj.level;
            int needValue = updateTechnologyData.speciesLevelRequire - speiesLevel;
            if (needValue > 0)
            {
                PersistentSingleton<CommonSound>.Instance.PlayErrorSound(Vector3.zero);
                return;
            }
        }
        // The map requirement is checked only when both the map ID and the required sum are
        // positive, matching the row that setInfo shows.
        if (updateTechnologyData.mapIDRequire > 0 && updateTechnologyData.mapSpeciesLevelUpCountRequire > 0)
        {
            int speciesLevelSum = playerObj.getSpeciesLevelByMap(updateTechnologyData.mapIDRequire);
            int needValue = updateTechnologyData.mapSpeciesLevelUpCountRequire - speciesLevelSum;
            if (needValue > 0)
            {
                PersistentSingleton<CommonSound>.Instance.PlayErrorSound(Vector3.zero);
                return;
            }
        }

        // Nothing changes locally here; the panel refreshes only when the TechnologyLevelUp event
        // arrives.
        PersistentSingleton<NetManager>.Instance.sendLevelUpTechnologyMessage();
    }

    protected override void onCloseBtnClick()
    {
        PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
        close();
    }

    public override void open(object[] obj = null)
    {
        base.open(obj);
        MMEventManager.StartListening(Event.TechnologyLevelUp, OnLevelUp);
        MMEventManager.StartListening(Event.GoldExchange, OnGoldExchange);
        setInfo();
        if (UIPanel != null)
        {
            Utils.ScaleTo(UIPanel.gameObject, 0.5f);
        }

        Utils.ScaleTo(_levelUpBtn.gameObject, 0.5f);
    }

    public void setInfo()
    { 
        PlayerObj playerObj = PersistentSingleton<GameManager>.Instance.player;
        TechnologyData curTechnologyData = PersistentSingleton<ConfigManager>.Instance.getTechnologyDataByLevel(playerObj.technologyLevel);
        setCurrentLevelText(curTechnologyData.level);
        // Every row is hidden first, so rows for requirements the next level lacks stay hidden.
        for (int i = 0; i < _requireItems.Length;i++)
        {
            if (_requireItems[i] != null)
            {
                _requireItems[i].gameObject.SetActive(false);
            }
        }
        // A nextID of 0 or less means the maximum level: the upgrade button is hidden and no rows
        // are shown.
        if (curTechnologyData.nextID > 0)
        {
            TechnologyData updateTechnologyData = PersistentSingleton<ConfigManager>.Instance.getTechnologyDataById(curTechnologyData.nextID);
            LevelData updateLevelData = PersistentSingleton<ConfigManager>.Instance.getLevelData(curTechnologyData.unchainlevel);
            // The description's % is replaced with the level number of the LevelData found by
            // unchainlevel.
            setNextLevelInfoText(PersistentSingleton<LanguageManager>.Instance.getLanguage(curTechnologyData.des).Replace("%", updateLevelData.level.ToString()));
            int itemIndex = 0;
            if(curTechnologyData.levelTask > 0)
            {
                TechnologyRequireData itemData = new TechnologyRequireData();
                TaskData taskData = PersistentSingleton<ConfigManager>.Instance.getTaskData(curTechnologyData.levelTask);                
                itemData.content = "[" + taskData.name + "]" + PersistentSingleton<LanguageManager>.Instance.getLanguage(taskData.des, new string[1] { taskData.targetData.ToString() });
                // Unlike the other rows, this amount is not clamped at 0, so a surpassed target
                // shows a negative number while still counting as complete.
                itemData.state = taskData.targetData - (int)playerObj.levelOfTask.data;
                _requireItems[itemIndex].setData(itemData);
                _requireItems[itemIndex].gameObject.SetActive(true);
            }
            // itemIndex advances even when a requirement is absent, so each kind keeps its own
            // fixed row.
            itemIndex++;
            if (curTechnologyData.taskCountRequire > 0)
            {
                TechnologyRequireData itemData = new TechnologyRequireData();
                int needValue = curTechnologyData.taskCountRequire - playerObj.taskCompleletCount;
                // Clamped at 0, so a surpassed requirement shows 0 and reads as complete.
                if (needValue < 0)
                    needValue = 0;
                itemData.content = PersistentSingleton<LanguageManager>.Instance.getLanguage("RequrieTaskCount", null);
                itemData.state = needValue;
                _requireItems[itemIndex].setData(itemData);
                _requireItems[itemIndex].gameObject.SetActive(true);
            }
            itemIndex++;
            if (curTechnologyData.animalLevelUpCountRequire > 0)
            {
                TechnologyRequireData itemData = new TechnologyRequireData();
                int needValue = curTechnologyData.animalLevelUpCountRequire - playerObj.levelUpSpeciesCount;
                if (needValue < 0)
                    needValue = 0;
                itemData.content = PersistentSingleton<LanguageManager>.Instance.getLanguage("RequrieAnimalLevelUpCount", null);
                itemData.state = needValue;
                _requireItems[itemIndex].setData(itemData);
                _requireItems[itemIndex].gameObject.SetActive(true);
            }
            itemIndex++;
            if (curTechnologyData.speciesIDRequire > 0)
            {
                TechnologyRequireData itemData = new TechnologyRequireData();

                SpeciesObj speciesObj = playerObj.GetSpeciesObj(curTechnologyData.speciesIDRequire);
                // SpeciesData supplies the name key that is translated into the row text.
                SpeciesData speciesData = PersistentSingleton<ConfigManager>.Instance.getSpeciesData(curTechnologyData.speciesIDRequire);
                int speiesLevel = speciesObj == null ? 0 : speciesObj.level;
                int needValue = curTechnologyData.speciesLevelRequire - speiesLevel;
                if (needValue < 0)
                    needValue = 0;
                itemData.content = PersistentSingleton<LanguageManager>.Instance.getLanguage("RequrieSpeciesLevel", new string[1] { PersistentSingleton<LanguageManager>.Instance.getLanguage(speciesData.name) });
                itemData.state = needValue;
                _requireItems[itemIndex].setData(itemData);
                _requireItems[itemIndex].gameObject.SetActive(true);
            }
            itemIndex++;
            
            if (curTechnologyData.mapIDRequire > 0 && curTechnologyData.mapSpeciesLevelUpCountRequire > 0)
            {
                TechnologyRequireData itemData = new TechnologyRequireData();

                // Compared against the sum getSpeciesLevelByMap returns for that map; the row
                // names the map's animal through the same RequrieSpeciesLevel text as the species
                // row.
                int speciesLevelSum = playerObj.getSpeciesLevelByMap(curTechnologyData.mapIDRequire);
                int needValue = curTechnologyData.mapSpeciesLevelUpCountRequire - speciesLevelSum;
                if (needValue < 0)
                    needValue = 0;
                itemData.content  = PersistentSingleton<LanguageManager>.Instance.getLanguage("RequrieSpeciesLevel", new string[1] { PersistentSingleton<LanguageManager>.Instance.getLanguage(PersistentSingleton<ConfigManager>.Instance.getMapData(curTechnologyData.mapIDRequire).mapAnimal) });
                itemData.state = needValue;
                _requireItems[itemIndex].setData(itemData);
                _requireItems[itemIndex].gameObject.SetActive(true);
            }
        }
        else
        {
            setNextLevelInfoText(PersistentSingleton<LanguageManager>.Instance.getLanguage("ReachedMaxlevel",null));
            _levelUpBtn.gameObject.SetActive(false);
        }
        setGoldCostText(curTechnologyData.goldCost);
        // Red marks a cost above current gold; an equal amount stays white, just as the click
        // check lets equal gold through.
        Color costColor = curTechnologyData.goldCost > PersistentSingleton<GameManager>.Instance.player.gold ? Color.red : Color.white;
        setGoldCostTextColor(costColor);
    }

    /// <summary>
    /// Shows the translated "Level" key, a colon and the number, for example Level:3.
    /// </summary>
    public void setCurrentLevelText(int level)
    {
        _currentLevelText.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("Level",null) + ":" + level;
    }

    public void setGoldCostText(int cost)
    {
        _goldCostText.text = cost + string.Empty;
    }

    public void setGoldCostTextColor(Color color)
    {
        _goldCostText.color = color;
    }
    public void setNextLevelInfoText(string des)
    {
        _nextInfoText.text = des;
    }

    private void OnGoldExchange()
    { 
        PlayerObj playerObj = PersistentSingleton<GameManager>.Instance.player;
        TechnologyData curTechnologyData = PersistentSingleton<ConfigManager>.Instance.getTechnologyDataByLevel(playerObj.technologyLevel);
        // Only the cost colour depends on gold, so an exchange refreshes just that.
        Color costColor = curTechnologyData.goldCost > PersistentSingleton<GameManager>.Instance.player.gold ? Color.red : Color.white;
        setGoldCostTextColor(costColor);
    }
    private void OnLevelUp()
    {
        // Refreshes with the new level before closing, so the next open starts from current data;
        // close also removes both listeners.
        setInfo();
        if (levelUPSound != null)
        {
        }
        close();
        TipItem.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("TechnologyLevelUpSuccess",null));
    }

    public override void close()
    {
        base.close();
        // Removes the same delegates that open added; open registers them again each time.
        MMEventManager.StopListening(Event.TechnologyLevelUp, OnLevelUp);
        MMEventManager.StopListening(Event.GoldExchange, OnGoldExchange);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
}
