using UnityEngine;
using UnityEngine.UI;


namespace NORDEREN{
	/// <summary>
	/// Copies another Text's content into this one every frame, so it always mirrors the source.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class ConnectText : MonoBehaviour {
		public Text text;
		// Use this for initialization
		void Start () {
			GetComponent<Text>().text=text.text;
		}
		
		// Update is called once per frame
		void Update () {
			GetComponent<Text>().text=text.text;
		}
	}
}
