/*
 * Shows queued one-line notices that slide in from the left edge of the UI canvas, wait, and slide
 * back out, one at a time. Show adds to a static queue and, when no object tagged TipItem exists,
 * loads one under UIManager's transform and computes the slide positions. Each frame,
 * SetRunByEntry pulls the next tip once a run has finished, or destroys the object when the queue
 * is empty, and Move steps the run through its states. All state is static, so it is shared by
 * whichever TipItem instance runs, and one run plays at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace NORDEREN
{
public class TipItem : MonoBehaviour
{
    [SerializeField]
    private Text ShowText;

    private static float _delayTime = 0f;
    private static float _curDelayTime = 0f;
    private static float _moveTime = 0f;
    private static string _content;
    private static Vector3 _startPos;
    private static Vector3 _endPos;
    private static Vector3 _myPos;
    private static Vector3 _targetPos;
    private static bool _isShow = false;
    private static RectTransform _rectTrans;

    private static UnityAction _onTipEnd;
    /// <summary>
    /// Divides the move time in both slides; with a value of 1, the slide-in takes about 1/3 s and
    /// the slide-out about 1/5 s.
    /// </summary>
    private float _totalTime = 1;
    private static bool _showNext = false;
    private static bool _move = false;
    private static State _state;

    /// <summary>
    /// State00 slides in, State01 waits delayTime, State02 slides back and fires the callback, and
    /// State03 pauses 0.1 s before requesting the next tip.
    /// </summary>
    public enum State
    {
        State00,
        State01,
        State02,
        State03,
    }

    class TipObj
    {
        public float delayTime;
        public string showContent;
        public UnityAction endCallBack;
    }

    static List<TipObj> _tipList = new List<TipObj>();

    // Use this for initialization
    void Start ()
    {
        _state = State.State00;
    }
	
	// Update is called once per frame
	void Update ()
    {
        SetRunByEntry();
        Move();
    }

    private void Move()
    {
        if (_move && _rectTrans != null)
        {
            if (_state == State.State00)
            {
                if (_rectTrans.localPosition == _targetPos)
                {
                    _state = State.State01;
                }
                else
                {
                    // Vector3.Lerp clamps t at 1, and the snap below lets the exact equality check
                    // end the state on a later frame.
                    _rectTrans.localPosition = Vector3.Lerp(_myPos, _targetPos, (_moveTime * 3) / _totalTime);
                    _moveTime += Time.deltaTime;
                    if (Vector3.Distance(_rectTrans.localPosition, _targetPos) <= 0.1f)
                    {
                        _rectTrans.localPosition = _targetPos;
                    }
                }
            }
            else if (_state == State.State01)
            {
                if (_curDelayTime >= _delayTime)
                {
                    _state = State.State02;
                    _targetPos = _startPos;
                    _myPos = _endPos;
                    _moveTime = 0;
                }
                else
                {
                    _curDelayTime += Time.deltaTime;
                }
            }
            else if (_state == State.State02)
            {
                _rectTrans.localPosition = Vector3.Lerp(_myPos, _targetPos, (_moveTime * 5) / _totalTime);
                _moveTime += Time.deltaTime;
                if (Vector3.Distance(_rectTrans.localPosition, _targetPos) <= 0.1f)
                {
                    _rectTrans.localPosition = _targetPos;
                }
                if (_rectTrans.localPosition == _targetPos)
                {
                    _state = State.State03;
                    _moveTime = 0;
                    // The callback runs once, when the tip is back at its start position, and is
                    // cleared so it cannot fire again.
                    if (_onTipEnd != null)
                    {
                        _onTipEnd.Invoke();
                        _onTipEnd = null;
                    }
                }
            }
            else if (_state == State.State03)
            {
                _moveTime += Time.deltaTime;
                if (_moveTime >= 0.1f)
                {
                    _move = false;
                    _showNext = true;
                    _moveTime = 0;
                }
            }
        }
    }

    public static void Show(string content, float dTime = 0.5f, UnityAction callBack = null)
    {
        TipObj tipObj = new TipObj();
        tipObj.delayTime = dTime;
        tipObj.showContent = content;
        tipObj.endCallBack = callBack;
        _tipList.Add(tipObj);
       
        GameObject itemGo = GameObject.FindGameObjectWithTag("TipItem");
        if (itemGo == null)
        {
            itemGo = PersistentSingleton<ResManager>.Instance.Load("UI/TipItem");
            if (!itemGo.activeInHierarchy)
            {
                itemGo.SetActive(true);
            }
            RectTransform itemRect = itemGo.GetComponent<RectTransform>();
            itemRect.SetParent(UIManager.Instance().transform);

            itemRect.localScale = Vector3.one;
            itemRect.anchorMax = new Vector2(0.5f, 0.5f);
            itemRect.anchorMin = new Vector2(0.5f, 0.5f);
            itemRect.pivot = new Vector2(0.5f, 0.5f);

            RectTransform canvasRect = UIManager.Instance().transform.GetComponent<RectTransform>();
            // Example: an item width of 400 on a 1080 by 1920 canvas gives start x = (440 + 1080)
            // * -0.5 = -760 and end x = (380 - 1080) * 0.5 = -350, both at y = 192, so the tip
            // starts just past the left edge (-540) and stops with 10 units still past it.
            _startPos = new Vector3((itemRect.sizeDelta.x * 1.1f + canvasRect.sizeDelta.x) * -0.5f, canvasRect.sizeDelta.y * 0.1f, 0f);
            _endPos = new Vector3((itemRect.sizeDelta.x * 0.95f - canvasRect.sizeDelta.x) * 0.5f, canvasRect.sizeDelta.y * 0.1f, 0f);

            _rectTrans = itemRect;
            _rectTrans.localPosition = _startPos;
            // Only a newly created object is told to start; when one already exists, the new tip
            // waits in the queue until the current run reaches State03.
            _showNext = true;
        }
        _isShow = true;
    }

    private void SetRunByEntry()
    {
        if (!_showNext)
            return;
        _showNext = false;
        if (_tipList.Count > 0)
        {
            _delayTime = _tipList[0].delayTime;
            _content = _tipList[0].showContent;
            _onTipEnd = _tipList[0].endCallBack;
            this.ShowText.text = _tipList[0].showContent;
            _move = true;
            _state = State.State00;
            _moveTime = 0;
            _myPos = _startPos;
            _targetPos = _endPos;
            // Position, timers and state are reset for each tip so that nothing carries over from
            // the previous run.
            _rectTrans.localPosition = _startPos;
            _tipList.RemoveAt(0);
            _curDelayTime = 0f;
        }
        else
        {
            Close();
        }
    }

    private void Close()
    {
        _isShow = false;
        Destroy(this.gameObject);
    }

    public static void Clear()
    {
        // Empties only the queue; a tip already running finishes, after which SetRunByEntry finds
        // no more tips and destroys the object.
        if (_tipList != null && _tipList.Count > 0)
        {
            for (int i = _tipList.Count - 1; i >= 0; i--)
            {
                _tipList.RemoveAt(i);
            }
        }
    }

    private void SetActive(bool flag)
    {
        if (this.gameObject.activeInHierarchy == flag)
        {
            return;
        }
        this.gameObject.SetActive(flag);
    }
}
}
