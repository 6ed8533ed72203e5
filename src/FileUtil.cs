using System.IO;
using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Where game files live: downloaded files in the writable folder, shipped files in the
	/// streaming assets. A downloaded copy is preferred to the shipped one.
	/// </summary>
	public class FileUtil
	{
		/// <summary>
		/// Path in the writable folder; GetWritePath("") is the folder itself with a trailing
		/// separator.
		/// </summary>
		public static string GetWritePath(string path)
		{
			return Util.DataPath + path;
		}

		/// <summary>
		/// Path of a shipped file in the streaming assets.
		/// </summary>
		public static string GetReadOnlyPath(string path)
		{
			return Application.streamingAssetsPath + "/" + path;
		}

		/// <summary>
		/// A file:// URL for WWW: the downloaded copy when there is one, else the shipped file.
		/// </summary>
		public static string GetWWWReadPath(string path)
		{
			string write = GetWritePath(path);
			if (File.Exists(write))
			{
				return "file://" + write;
			}
			return "file://" + GetReadOnlyPath(path);
		}

		/// <summary>
		/// Writes the stream's bytes to the file in the writable folder, creating its folder.
		/// False when the write fails.
		/// </summary>
		public static bool Save(MemoryStream stream, string path)
		{
			try
			{
				string file = GetWritePath(path);
				string dir = Path.GetDirectoryName(file);
				if (!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}
				File.WriteAllBytes(file, stream.ToArray());
				return true;
			}
			catch (IOException e)
			{
				Debug.LogError("[FileUtil Save] " + path + ": " + e.Message);
				return false;
			}
		}
	}
}
