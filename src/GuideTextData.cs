/*
 * A guide text configuration row: content, a position array, a text width, an integer alignment
 * and a tween flag.
 */
using UnityEngine;

namespace NORDEREN{
	public class GuideTextData : BasicData {
		[ConfigData]
		public string content;
		[ConfigData]
		public float[] pos;
		[ConfigData]
		public float textWidth;
		[ConfigData]
		public int alignment;
		[ConfigData]
		public bool tweenSk;
	}
}
