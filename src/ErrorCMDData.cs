using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A server error code and the language key of its message.
	/// </summary>
	public class ErrorCMDData : BasicData {
		[ConfigData]
		public int code;
		[ConfigData]
		public string content;
	}
}
