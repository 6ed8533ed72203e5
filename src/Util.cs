using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// File helpers shared by the capture and update code.
	/// </summary>
	public class Util
	{
		/// <summary>
		/// The game's writable folder, ending in a separator so a file name can be appended.
		/// </summary>
		public static string DataPath
		{
			get
			{
				string path = Application.persistentDataPath + "/";
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				return path;
			}
		}

		/// <summary>
		/// Lower-case hex MD5 of a file's bytes; empty when the file does not exist, so it never
		/// equals a real checksum.
		/// </summary>
		public static string md5file(string file)
		{
			if (!File.Exists(file))
			{
				return string.Empty;
			}
			using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(fs);
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < hash.Length; i++)
				{
					sb.Append(hash[i].ToString("x2"));
				}
				return sb.ToString();
			}
		}
	}
}
