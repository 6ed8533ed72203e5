/*
 * Animates sprites flying across the UI. AddItem creates an Image object at a start point
 * converted from world space to UI space and records its start and end size and position in _List.
 * Each Update, ObjMove first retires items that have arrived, running each callback once and
 * destroying the object, then eases the rest toward their end and scales their size with progress.
 * When the list is empty the whole UI closes and destroys itself, so an item must be added before
 * the first Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using MoreMountains.Tools;
using UnityEngine.EventSystems;

namespace NORDEREN
{
    public class MoveItemUI : BaseUI
    {
        public class MoveItemObj
        {
            /// <summary>
            /// The sizes are Vector3 but are applied to sizeDelta, which keeps only x and y.
            /// </summary>
            public Vector3 initSize;
            public Vector3 endSize;
            public Vector3 initPos;
            public Vector3 endPos;
            public RectTransform rectTrans;
            public UnityAction callBack;

            public MoveItemObj(Vector3 vInitSize, Vector3 vEndSize, Vector3 vInitPos, Vector3 vEndPos, RectTransform vRectTrans, UnityAction vCallBack = null)
            {
                initSize = vInitSize;
                initPos = vInitPos;
                endSize = vEndSize;
                endPos = vEndPos;
                rectTrans = vRectTrans;
                callBack = vCallBack;
            }
        }

        /// <summary>
        /// AddItem sets this and Close clears it.
        /// </summary>
        protected bool _isShow = false;
        protected List<MoveItemObj> _List;

        protected virtual void Update(){
            ObjMove();
        }

        protected virtual void ObjMove()
        {
            if (_List == null || _List.Count == 0)
            {
                Close();
                return;
            }
          
            //先删除
            for (int i = _List.Count - 1; i >= 0; i--)
            {
                MoveItemObj info = _List[i];
                // An item snapped to endPos on the previous frame matches here, so each item
                // finishes one frame after it arrives.
                if (info.rectTrans.position == info.endPos)
                {
                    if (info.callBack != null)
                    {
                        info.callBack();
                        info.callBack = null;
                    }
                    info.rectTrans.gameObject.SetActive(false);
                    GameObject.Destroy(info.rectTrans.gameObject);
                    // The item is removed by reference while walking backward, which keeps the
                    // remaining indices valid.
                    _List.Remove(info);
                }
            }

            for (int i = 0; i < _List.Count; i++)
            {
                MoveItemObj info = _List[i];
                // A t of 6 * deltaTime moves a fixed share of the remaining distance each frame:
                // at 60 fps t is 0.1, so the item covers 10% of what is left. The gap shrinks but
                // never reaches exactly zero, hence the snap below.
                info.rectTrans.position = Vector3.Lerp(info.rectTrans.position, info.endPos, 6 * Time.deltaTime);
                // Size follows progress along y, or along x when start and end share the same y
                // (the path is straight, so both give the same fraction).
                float rate = info.endPos.y != info.initPos.y ? (info.rectTrans.position.y - info.initPos.y) / (info.endPos.y - info.initPos.y)
                    : (info.rectTrans.position.x - info.initPos.x) / (info.endPos.x - info.initPos.x);
                // Example: start y 0, end y 100, current y 40 gives a rate of 0.4, so a size going
                // from 100 to 50 becomes 80.
                info.rectTrans.sizeDelta = info.initSize + (rate * (info.endSize - info.initSize));
                // Within 0.01 units the item is snapped to its end position and size, which the
                // retire check above then matches.
                if (Vector3.Distance(info.rectTrans.position, info.endPos) <= 0.01f)
                {
                    info.rectTrans.position = info.endPos;
                    info.rectTrans.sizeDelta = info.endSize;
                    //列表中的这个对象不应该删除,因为后续还有可能会新增加一个对象
                }
            }
        }

        public virtual void AddItem(Sprite img, Vector3 initSize, Vector3 endSize, Vector3 initPos, Vector3 endPos, UnityAction callBack = null)
        {
            if (_List == null)
            {
                _List = new List<MoveItemObj>();
            }

            if (!_isShow)
            {
                _isShow = true;
            }

            GameObject tMoveObj = new GameObject("moveObj");
            RectTransform tTrans = (RectTransform)tMoveObj.AddComponent(typeof(RectTransform));
            tTrans.SetParent(transform);
            tTrans.sizeDelta = initSize;
            // Only initPos is converted from world space; endPos is used as given, so callers must
            // pass it in the same space as rectTrans.position.
            tTrans.position = Singleton<CameraManager>.Instance.SwitchWorldPos_WorldToUI(initPos);
            tTrans.localScale = Vector3.one;
            Image tImage = tMoveObj.gameObject.AddComponent<Image>();
            tImage.sprite = img;

            // The converted start is stored so that rate is measured in the same space as the
            // moving position.
            MoveItemObj info = new MoveItemObj(initSize, endSize, tTrans.position, endPos, tTrans, callBack);
			_List.Add(info);
        }

        public virtual void Close()
        {
            // BaseUI's close runs before this object is destroyed.
            close();
            _isShow = false;
            GameObject.Destroy(this.gameObject);
        }

        /// <summary>
        /// uiname
        /// </summary>
        public override string UIName  
        {
            get  
            {
                return "MoveItemUI";
            }
        }
    }
}
