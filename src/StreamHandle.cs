using System;
using System.IO;

namespace NORDEREN
{
	/// <summary>
	/// Reads typed values from a stream in BitConverter byte order. Each Read returns the number
	/// of bytes read, 0 or less when the stream ran short. How a string is sent is the
	/// subclass's (HttpStreamHandle).
	/// </summary>
	public abstract class StreamHandle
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

		public abstract int Read(ref string value);
	}
}
