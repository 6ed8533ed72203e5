using System;
using System.IO;

namespace NORDEREN
{
	/// <summary>
	/// Reads typed values from a stream in BitConverter byte order. Each Read returns the number
	/// of bytes read, 0 or less when the stream ran short.
	/// </summary>
	public class StreamHandle
	{
		protected Stream m_stream;

		public StreamHandle(Stream stream)
		{
			m_stream = stream;
		}

		/// <summary>
		/// Fills the buffer from the stream; returns how many bytes it got.
		/// </summary>
		public int Read(byte[] buffer)
		{
			int total = 0;
			while (total < buffer.Length)
			{
				int n = m_stream.Read(buffer, total, buffer.Length - total);
				if (n <= 0)
				{
					break;
				}
				total += n;
			}
			return total;
		}

		/// <summary>
		/// A 4-byte int; value is left unchanged on a short read.
		/// </summary>
		public virtual int Read(ref int value)
		{
			byte[] b = new byte[4];
			int ret = Read(b);
			if (ret < b.Length)
			{
				return 0;
			}
			value = BitConverter.ToInt32(b, 0);
			return ret;
		}

		/// <summary>
		/// A 4-byte length followed by that many UTF-8 bytes.
		/// </summary>
		public virtual int Read(ref string value)
		{
			int len = 0;
			int ret = Read(ref len);
			if (ret <= 0 || len < 0)
			{
				return 0;
			}
			byte[] b = new byte[len];
			ret += Read(b);
			value = System.Text.Encoding.UTF8.GetString(b);
			return ret;
		}
	}
}
