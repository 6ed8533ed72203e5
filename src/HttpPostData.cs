/*
 * Builds a POST request: each field is kept in a dictionary for WWWForm and also, as a string, in
 * a JSON object. A static session value shared by every instance becomes the Cookie header.
 */
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;

namespace NORDEREN
{
	public class HttpPostData
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		Dictionary<string, string> headers = new Dictionary<string, string> ();
		JSONClass _jsonData = new JSONClass();
		static string Cache_SessionID = string.Empty;

		public void Add(string key, object value)
		{
			// Dictionary.Add throws on a duplicate key, so each key can be added only once per
			// instance.
			data.Add (key, value);
			_jsonData[key] = value.ToString();
		}

		public string GetJsonData()
		{
			return _jsonData.ToString();
		}

		public Dictionary<string, string> GetHeaders()
		{
			// The header set is rebuilt on each call, so it always reflects the current session
			// value.
			headers = new Dictionary<string, string> ();
			// An empty session adds no Cookie header.
			if (Cache_SessionID.Length > 0) {
				headers.Add ("Cookie", Cache_SessionID);
			}

			return headers;
		}

		public WWWForm GetWWWForm()
		{
			WWWForm form = new WWWForm ();
			foreach (var kv in data) {
				form.AddField (kv.Key, kv.Value.ToString());
			}

			return form;
		}

		public static HttpPostData CreateHttpPostData()
		{
			return new HttpPostData ();
		}

		public static void SetCacheSessionID(string session)
		{
			Cache_SessionID = session;
		}
	}
}
