/*
 * Drives a tappable prize box with a countdown. Update lowers _leftTime every frame and refreshes
 * the timer label and shou. At zero a tap opens the box for free; before that it costs treasure,
 * priced per remaining minute and confirmed in a message box. An open sends 0 (free) or 1 (paid),
 * plays "open" and sets isOpen, so further taps play the error sound until setData resets it.
 */
using UnityEngine;
using Lean.Touch;
using UnityEngine.UI;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace NORDEREN
{
    public class PrizeBoxSelector : LeanSelectableBehaviour
    {
        [SerializeField]
        Text timeLable;
        private bool isOpen = false;

        /// <summary>
        /// Remaining cooldown in milliseconds; 60000 until setData replaces it.
        /// </summary>
        private int _leftTime = 60000;
        private int treasureCost = 0;

        public GameObject shou;

        GameObject _flyGoldEff;
        /// <summary>
        /// Loads, parents and hides the effect on first access only; later reads return the same
        /// object.
        /// </summary>
        GameObject FlyGoldEffect
        {
            get
            {
                if (_flyGoldEff == null)
                {
                    _flyGoldEff = ResManager.Instance.Load("jinbi 1");
                    _flyGoldEff.transform.SetParent(this.transform);
                    _flyGoldEff.SetActive(false);
                }
                return _flyGoldEff;
            }
        }

        protected virtual void Start()
        {
            isOpen = false;
        }

        public void setData(int leftTime)
        {
            _leftTime = leftTime;
            isOpen = false;
        }

        protected override void OnSelect(LeanFinger finger)
        {
            if (!ShipManager.Instance.isLogin)
            {
                return;
            }
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            if (!ShipManager.Instance.canSelectAnimalDepot)
            {
                return;
            }
            if (!isOpen)
            {
                if (_leftTime <= 0)
                {
                    NetManager.Instance.sendOpenPrizeBoxMessage(0);
                    GetComponent<Animator>().Play("open");
                    isOpen = true;
                }
                else
                {
                    // Whole minutes rounded down with a floor of one: 150000 ms gives 2, 30000 ms
                    // gives 1, multiplied by the first PRIZE_BOX_CLEAN_TIME value.
                    int minute = _leftTime / 1000 / 60;
                    if (minute < 1) { minute = 1; }
                    treasureCost = minute * ConfigManager.Instance.getDiscreteData(Discrete.PRIZE_BOX_CLEAN_TIME)[0];
                    MessageBox.Show(LanguageManager.Instance.getLanguage("OpenPrizeBoxByTreasure", treasureCost.ToString()),
                                    MessageBox.ShowType.Confirm, openPrizeBoxByTreasure, null, string.Empty);
                }
            }
            else
            {
                CommonSound.Instance.PlayErrorSound(Vector3.zero);
            }
        }

        void openPrizeBoxByTreasure()
        {
            // Compares against the price fixed at tap time; a player without enough treasure is
            // offered GotoRechargeTreasure instead.
            if (GameManager.Instance.player.treasure >= treasureCost)
            {
                NetManager.Instance.sendOpenPrizeBoxMessage(1);
                GetComponent<Animator>().Play("open");
                isOpen = true;
            }
            else
            {
                MessageBox.Show(LanguageManager.Instance.getLanguage("MessageTip5", null), MessageBox.ShowType.Confirm, () =>
                {
                    GameManager.Instance.GotoRechargeTreasure();
                }, () => { }, string.Empty);
            }

        }

        void Update()
        {
            setCDTime();
        }

        public void setCDTime()
        {
            if (_leftTime > 0)
            {
                // Frame time is truncated to whole milliseconds and clamped at zero, which enables
                // the free open.
                _leftTime -= (int)(Time.deltaTime * 1000);
                if (_leftTime < 0)
                {
                    _leftTime = 0;
                }

                timeLable.text = Utils.TimsSecondToStr(_leftTime / 1000);

                shou.SetActive(false);
            }
            else
            {
                timeLable.text = string.Empty;

                shou.SetActive(true);
            }


            // Checked after the countdown so an opened box hides the label and shou whatever the
            // timer set.
            if (isOpen)
            {
                timeLable.text = string.Empty;
                shou.SetActive(false);
            }
        }

        protected override void OnDeselect()
        {
            if (!ShipManager.Instance.isLogin)
            {
                return;
            }
            if (!ShipManager.Instance.canSelectAnimalDepot)
            {
                return;
            }
        }
    }
}
