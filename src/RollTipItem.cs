/*
 * Shows a banner of text lines that slides in from above, steps through the lines, then slides
 * back and destroys itself. All state is static, so Show can be called without an instance: it
 * stores the lines, loads and places the banner, and arms the state machine that the instance's
 * Update drives. Each frame Update builds the item rows once, advances the scroller when a step is
 * due, then moves the banner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN{
public class RollTipItem : MonoBehaviour {
	public enum State
	{
		State00 = 0,
		State01 = 1,
		State02 = 2,
		State03 = 3
	}
	[SerializeField]
	private GameObject ItemPrefab;
	[SerializeField]
	private UICenterOnChild _scrollRectCtrl;
	private static bool _isShow = false;
	private static bool _init = false;
	// 当item被滚到视口正中央后，是否显示下一条
	private static bool _showNext = false;
	private static bool _move = false;
	private static int _index = 0;
	private static float _delayTime;
	// 当前帧之间的时间
	private static float _curDelayTime = 0;
	private static string[] _contents;
	private static Vector3 _startPos;
	private static Vector3 _endPos;
	private static RectTransform _rectTrans;
	private static UnityAction _onTipEnd;

	private static State _state = State.State00;
	private void Update ()
	{
		CreateItems (_contents);
		SetRunByEntry ();
		Move ();
	}
	/// <summary>
	/// State00 eases toward _endPos, snapping within 0.01; State01 waits _delayTime between steps;
	/// State02 eases back to _startPos, then fires the callback once and destroys the banner.
	/// </summary>
	private void Move()
	{
		if (_move && _rectTrans != null) {
			if (_state == State.State00) {
				if (_rectTrans.localPosition == _endPos) {
					_curDelayTime = _delayTime;
					_state = State.State01;
				} else {
					_rectTrans.localPosition = Vector3.Slerp ( _rectTrans.localPosition, _endPos, 12f * Time.deltaTime);
					if (Vector3.Distance (_rectTrans.localPosition, _endPos) <= 0.01f) {
						_rectTrans.localPosition = _endPos;
					}
				}
			} else {
				if (_state == State.State01) {
					if (_curDelayTime >= _delayTime) {
						// _index starts at the line count and a step fires while it is positive,
						// the first one immediately because arrival sets the wait as already
						// elapsed. Example: with 2 lines, steps fire at arrival and after one
						// delay, and after another delay the banner leaves.
						if (_index-- > 0) {
							_showNext = true;
							_curDelayTime = 0;
						} else {
							_state = State.State02;
						}
					} else {
						_curDelayTime += Time.deltaTime;
					}
				} else {
					if (_state == State.State02) {
						_rectTrans.localPosition = Vector3.Lerp ( _rectTrans.localPosition, _startPos, 12f * Time.deltaTime);
						if (Vector3.Distance (_rectTrans.localPosition, _startPos) <= 0.01f) {
							_rectTrans.localPosition = _startPos;
						}
						if (_rectTrans.localPosition == _startPos) {
							_state = State.State03;
							if (_onTipEnd != null) {
								_onTipEnd ();
								_onTipEnd = null;
							}
							_move = false;
							_isShow = false;
							Destroy (this.gameObject);
						}
					}
				}
			}
		}
	}

	public static void Show(string[] contents, float dTime = 0.3f, UnityEngine.Events.UnityAction callBack = null)
	{
		// A Show during a running tip is ignored.
		if (_isShow)
			return;
		_contents = contents;
		_delayTime = dTime;
		_onTipEnd = callBack;
		_index = contents.Length;
		var _RollTipGO = GameObject.FindGameObjectWithTag ("RollTipItem");
		if (_RollTipGO == null) {
			_RollTipGO = PersistentSingleton<ResManager>.Instance.Load ("UI/RollTipItem");
			if (!_RollTipGO.activeInHierarchy)
				_RollTipGO.SetActive (true);
			RectTransform _RollTipRecTf = _RollTipGO.GetComponent<RectTransform> ();
			_RollTipRecTf.SetParent (UIManager.Instance().transform);
			_RollTipRecTf.localScale = Vector3.one;
			_RollTipRecTf.anchorMax = new Vector2 (0.5f, 0.5f);
			_RollTipRecTf.anchorMin = new Vector2 (0.5f, 0.5f);
			_RollTipRecTf.pivot = new Vector2 (0.5f, 0.5f);
			RectTransform _UICanvasRecTf = UIManager.Instance().transform.GetComponent<RectTransform> ();
			// Positions are measured from the canvas centre: start is 0.8 banner heights above the
			// top edge, end is one banner height below it. Example: a 100-tall banner on a
			// 1920-tall canvas gives start y 1040 and end y 860.
			_startPos = new Vector3 (0f, _RollTipRecTf.sizeDelta.y * 0.8f + _UICanvasRecTf.sizeDelta.y * 0.5f, 0f);
			_endPos = new Vector3 (0f, -_RollTipRecTf.sizeDelta.y * 1f + _UICanvasRecTf.sizeDelta.y * 0.5f, 0);
			_rectTrans = _RollTipRecTf;
			_rectTrans.localPosition = _startPos;
			_move = true;
			_init = true;
			_state = State.State00;
		}
		_isShow = true;
	}
	private void CreateItems(string[] contents)
	{
		if (!_init)
			return;
		_init = false;
		if (ItemPrefab != null && contents.Length > 0) {
			for (int i = 0; i < contents.Length; i++) {
				GameObject go = Object.Instantiate (ItemPrefab, ItemPrefab.transform.parent);
				go.GetComponentInChildren<Text> ().text = contents [i];
				go.SetActive (true);
			}
			_scrollRectCtrl.Refresh ();
		}
	}
	private void SetRunByEntry()
	{
		if (!_showNext)
			return;
		_showNext = false;
		_scrollRectCtrl.SetNext ();
	}
	private void SetActive(bool flag)
	{
		if (this.gameObject.activeInHierarchy == flag)
			return;
		this.gameObject.SetActive (flag);
	}
}
}
