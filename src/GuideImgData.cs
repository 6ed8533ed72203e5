/*
 * A guide image configuration row: two display strings, a position array and a tween flag.
 */
using UnityEngine;

namespace NORDEREN{
	public class GuideImgData : BasicData {
		[ConfigData]
		public string display;
		[ConfigData]
		public string languageDisplay;
		[ConfigData]
		public float[] pos;
		[ConfigData]
		public bool tweenSk;
	}
}
