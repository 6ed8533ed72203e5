/*
 * Serves as a base for UI panels. Unity's Awake, Start and Update are forwarded to the virtual
 * OnAwake, OnStart and OnUpdate hooks. _isOpen tracks the panel's active state through open and
 * close, and Start wires every close button to the empty onCloseBtnClick hook.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN{
	public class BaseUI : MonoBehaviour {
		[Tooltip("Type1:开起自己关闭其他相同类型UI;Type2:开关不影响其他UI")]
		public UIType uiType;

		protected bool _isOpen;

		[SerializeField]
		private bool _InitOpen = false;

		[SerializeField]
		protected Button[] _closeBtn;

		public GameObject UIPanel;

		virtual public string UIName{
			get{ return "BaseUI";}
		}

		public bool isOpen{
			get{ return this._isOpen;}
		}

		private void Awake() {
			OnAwake();
		}

		private void Start() {
			OnStart();

			for(int i=0 ;i<this._closeBtn.Length;i++){
				this._closeBtn[i].onClick.AddListener (this.onCloseBtnClick);
			}
		}
			
		private void Update() {
			OnUpdate();
		}

		virtual protected void onCloseBtnClick(){
			
		}

		/// <summary>
		/// Applies the serialized _InitOpen value to both the open flag and the object's active
		/// state.
		/// </summary>
		public void setOpenState(){
			this._isOpen = this._InitOpen;
			this.gameObject.SetActive (_InitOpen);
		}

		virtual protected void OnStart() {
			
		}
			
		virtual protected void OnAwake() {
			
		}
			
		virtual protected void OnUpdate() {

		}


		/// <summary>
		/// Does nothing while the panel is already open; both overloads ignore their arguments
		/// here.
		/// </summary>
		virtual public void open(params object[] obj) {
			if(_isOpen){ 
                return;
            }
			this.gameObject.SetActive (true);
			_isOpen = true;
		}

		virtual public void open(UI_Delegate callBack){
			if(_isOpen){ 
                return;
            }
			this.gameObject.SetActive (true);
			_isOpen = true;
		}

		virtual public void changeLanguageAuto(){
		}

		virtual protected void openGuide(UnityEngine.Events.UnityAction feedBack){
		}

		virtual public void close() {
			this.gameObject.SetActive (false);
			_isOpen = false;
		}


	}
}
