using UnityEngine.EventSystems;
using UnityEngine;

namespace NORDEREN
{
/// <summary>
/// 用户界面功能 声明特性 监听
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerClickHandler {

	/// <summary>
	/// Must be set before a click, or handlers receive null.
	/// </summary>
	public PetGridItem petGridItem{ get;set;}
	
	public delegate void UIEventProxy(PetGridItem arg);
	/// <summary>
	/// 点击事件
	/// </summary>
	public event UIEventProxy OnClick;
	
	/// <summary>
	/// 鼠标点击
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerClick(PointerEventData eventData) {
		// Clicks with no subscriber are ignored.
		if (OnClick != null){
			OnClick(petGridItem);
		}
	}

	
}
}
