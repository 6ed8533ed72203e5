/*
 * Shows one target tip item on its own screen. SetTargetItem opens the screen and fills the item
 * with text, sprite and click callback, and Update shows or hides the item each frame from the
 * ship manager's isShowFollowUI. CloseTargetItem either hides the item or swaps it for a fresh
 * hidden copy; close destroys the item's object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace NORDEREN
{
    public class TargetSysUI : BaseUI
    {
        [SerializeField]
        private GameObject TargetItemObj;
        protected TargetTipItem _targetItem;

        protected override void OnStart()
        {
            base.OnStart();
        }

        private void Update()
        {
            FreshPanelActive();
        }

        public RectTransform GetTargetItemRect()
        {
            // Returns null while the item is hidden, so a caller gets a rect only for a visible
            // item.
            return TargetItemObj.activeInHierarchy ? TargetItemObj.GetComponent<RectTransform>() : null;
        }

        private void FreshPanelActive()
        {
            // With no ship manager, or before the first SetTargetItem, the item's visibility is
            // left as it is.
            if (Singleton<ShipManager>.Instance != null && _targetItem != null)
            {
                _targetItem.gameObject.SetActive(Singleton<ShipManager>.Instance.isShowFollowUI());
            }
        }

        public virtual void SetTargetItem(string vContent, Sprite vSprite, UnityAction vCallBack)
        {
            base.open();

            // The first call looks up the TargetTipItem on TargetItemObj and caches it; later
            // calls reuse it. In both branches the object is activated before SetParams, and
            // visibility then follows the ship manager's flag.
            if (_targetItem == null)
            {
                TargetItemObj.SetActive(true);
                _targetItem = TargetItemObj.GetComponent<TargetTipItem>();
                _targetItem.SetParams(vContent, vSprite, vCallBack);
                _targetItem.gameObject.SetActive(Singleton<ShipManager>.Instance.isShowFollowUI());
            }
            else
            {
                TargetItemObj.SetActive(true);
                _targetItem.SetParams(vContent, vSprite, vCallBack);
                _targetItem.gameObject.SetActive(Singleton<ShipManager>.Instance.isShowFollowUI());
            }
        }

        public virtual void CloseTargetItem(bool destroy = false)
        {
            if(_targetItem!=null)
            {
                if(!destroy)
                {
                    _targetItem.gameObject.SetActive(false);
                }
                else
                {
                    // The item is TargetItemObj itself, so a hidden copy of the same name takes
                    // its place; after it is destroyed the reference is cleared, so the next
                    // SetTargetItem looks the component up again on the copy.
                    _targetItem.gameObject.SetActive(false);
                    TargetItemObj = Object.Instantiate(TargetItemObj, TargetItemObj.transform.parent);
                    TargetItemObj.name = _targetItem.gameObject.name;
                    Object.Destroy(_targetItem.gameObject);
                    _targetItem = null;
                }
            }
        }

        public override void close()
        {
            base.close();

            if (_targetItem != null)
            {
                // The item's object is TargetItemObj itself, so close destroys that object.
                GameObject.Destroy(_targetItem.gameObject);
            }
        }

        public override string UIName
        {
            get
            {
                return "TargetSysUI";
            }
        }

    }
}
