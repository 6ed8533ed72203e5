using UnityEngine;
using UnityEngine.UI;
namespace NORDEREN{
	/// <summary>
	/// Tip label whose text is set from outside.
	/// </summary>
	public class CommonTipItem : MonoBehaviour {
		public Text des;
		// Use this for initialization
		void Start () {
		
		}
		
		public void setData(string content){
			this.des.text = content;
		}
		// Update is called once per frame
		void Update () {
		
		}
	}
}
