using System.Collections;
using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// A coroutine body that waits until a WWW request has finished:
	/// yield return StartCoroutine(new WWWRequest(www)).
	/// </summary>
	public class WWWRequest : IEnumerator
	{
		private WWW m_www;

		public WWWRequest(WWW www)
		{
			m_www = www;
		}

		public object Current
		{
			get { return null; }
		}

		/// <summary>
		/// Keeps the coroutine waiting a frame at a time while the request is in flight.
		/// </summary>
		public bool MoveNext()
		{
			return m_www != null && !m_www.isDone;
		}

		public void Reset()
		{
		}
	}
}
