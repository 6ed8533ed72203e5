/*
 * Runs the revive prompt: on opening it reads the player's gold and the revive price, then counts
 * down each frame until the player revives with gold, revives by watching an ad, closes the panel,
 * or the timer runs out. The callback handed to open is invoked once with the outcome and then
 * dropped. Message boxes and ads set a wait flag that pauses the countdown until they report back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN{
public class ReviveUI : BaseUI {
	[SerializeField]
	private Button ReviveBtn_Gold;
	[SerializeField]
	private Button ReviveBtn_Free;
	[SerializeField]
	private Text PlayerGold;
	[SerializeField]
	private Text RevivePrice;
	[SerializeField]
	private ImageText CountDownNum;
	[SerializeField]
	private Button QuickCDBtn;
	private float resumeTime = 6f;	// resume counting down time
	private float resumeCutdown = 0;	// resume counting down
	// 是否已拥有足够的充值币
	private int haveGold;
	private int needGold;
	private bool countDownWait = false;
	private event UI_Delegate OnReviveEnd;
	private int lastDT = 0;
	protected override void OnStart ()
	{
		if (ReviveBtn_Gold != null) {
			ReviveBtn_Gold.onClick.AddListener (OnGoldReviveBtnClick);
		}
		if (ReviveBtn_Free != null) {
			ReviveBtn_Free.onClick.AddListener (OnFreeReviveBtnClick);
		}
		if (QuickCDBtn != null) {
			QuickCDBtn.onClick.AddListener (OnQuickCDBtnClick);
		}
	}
	public override void open (UI_Delegate CallBack = null)
	{
		base.open (CallBack);
		// A callback is kept only when none is pending, so reopening before an outcome keeps the
		// first one.
		if (OnReviveEnd == null && CallBack != null) {
			OnReviveEnd = CallBack;
		}
		resumeCutdown = 0;
		haveGold = PersistentSingleton<GameManager>.Instance.player.gold;
		needGold = PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.REVIVE_GOLD) [0];
		PlayerGold.text = haveGold.ToString ();
		RevivePrice.text = needGold.ToString ();
		RevivePrice.color = (haveGold < needGold) ? Color.red : Color.white;
		countDownWait = false;
		// android 特性，可通过back键退出死亡界面到首界面后再返回进入死亡界面，所以需要进行此项重置
		lastDT = 0;
	}
	void Update(){
		// 开始倒计时
		CountDown();
	}
	/// <summary>
	/// Shows the whole seconds left and fails at one second remaining. Example: with resumeTime 6
	/// the display starts at 6, and after 5 seconds remainTime reaches 1 and ReviveFail runs. A
	/// tick sound plays whenever the shown second changes; lastDT starting at 0 makes the first
	/// frame play it too.
	/// </summary>
	private void CountDown(){
		if (countDownWait)
			return;
		if (resumeCutdown >= 0f) {
			float remainTime = resumeTime - resumeCutdown;
			int remainTimeInt = (int)remainTime;
			CountDownNum.SetCharacter (remainTimeInt, 0.26f);
			if (remainTime <= 1f) {
				ReviveFail ();
			} else {
				if (lastDT != remainTimeInt) {
					PersistentSingleton<CommonSound>.Instance.PlayUIReciprocalSound ();
					lastDT = remainTimeInt;
				}
			}
			resumeCutdown += Time.deltaTime;
		}
	}
	private void OnGoldReviveBtnClick()
    {
        PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
        if (haveGold >= needGold)
        {
#region 使用金币进行复活逻辑处理
            ReviveSuccess();
#endregion
		}
        else
        {
#region 当前拥有的金币不足提示充值
            countDownWait = true;
            MessageBox.Show(
                PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip12"),
                MessageBox.ShowType.Normal,
                delegate { countDownWait = false; }
            );
#endregion
        }
    }
	private void OnFreeReviveBtnClick(){
		PersistentSingleton<CommonSound>.Instance.PlayUIClickSound ();
		countDownWait = true;
		PersistentSingleton<AdmobManager>.Instance.ShowReviveVideo (OnWatchAdsSucess, OnWatchAdsFail);
	}
	private void OnQuickCDBtnClick(){
	}
	private void OnWatchAdsFail(){
		countDownWait = false;
		print ("watch ads failed!!");
	}
	private void OnWatchAdsSucess(){
		countDownWait = false;
		ReviveSuccess (true);
	}
	private void ReviveFail(){
		print ("Revive failed!!");
		close ();
		if (OnReviveEnd != null) {
			OnReviveEnd (false);
			OnReviveEnd = null;
		}
	}
	/// <summary>
	/// Closes first, then reports success and whether an ad was used, and sends a different counter
	/// to UmManager for each revive path.
	/// </summary>
	private void ReviveSuccess(bool byWatchAds = false){
		close ();
		if (OnReviveEnd != null) {
			OnReviveEnd (true,byWatchAds);
			OnReviveEnd = null;
		}
		if (!byWatchAds) {
			// 友盟计数
			PersistentSingleton<UmManager>.Instance.Buy("Revive",1,1000);
		} else {
			// 友盟计数
			PersistentSingleton<UmManager>.Instance.Event("revive_video");
		}
	}

	/// <summary>
	/// Closing by the button counts as a failed revive and reports false to the callback.
	/// </summary>
	protected override void onCloseBtnClick ()
	{
		base.onCloseBtnClick ();
		ReviveFail ();
	}
    public override string UIName {
		get {
			return "ReviveUI";
		}
	}

}
}
