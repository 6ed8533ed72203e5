/*
 * Reads version records from a stream. Each string is a two-byte length taken by BitConverter in
 * machine byte order, followed by that many bytes.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;

namespace NORDEREN
{
	public class HttpStreamHandle : StreamHandle
	{
		public HttpStreamHandle(Stream stream):base(stream)
		{

		}

		public override int Read(ref string value)
		{
			byte[] lengthBytes = new byte[2];
			int ret = Read (lengthBytes);

			short len = System.BitConverter.ToInt16(lengthBytes, 0);

			// A failed length read returns 0 and leaves value unchanged.
			if (ret <= 0) {
				return 0;
			}

			byte[] valueBytes = new byte[len];
			// The return value counts the prefix as well, so a five-byte string fully read gives 2
			// + 5 = 7.
			ret += Read (valueBytes);
			value = System.Text.Encoding.Default.GetString (valueBytes);

			return ret;
		}
			

		public VersionData ReadVersionData()
		{
			VersionData vdata = new VersionData ();
			int ret = 0;

			// The fields are read in a fixed order: crc, devid, path, fileSize, opType, opId. Any
			// read that returns 0 or less discards the whole record as null.
			ret = Read (ref vdata.crc);
			if (ret <= 0) {
				return null;
			}

			ret = Read (ref vdata.devid);
			if (ret <= 0) {
				return null;
			}
			ret = Read (ref vdata.path);
			if (ret <= 0) {
				return null;
			}

			ret = Read (ref vdata.fileSize);
			if (ret <= 0) {
				return null;
			}

			ret = Read (ref vdata.opType);
			if (ret <= 0) {
				return null;
			}

			ret = Read (ref vdata.opId);
			if (ret <= 0) {
				return null;
			}

			return vdata;
		}

		public List<VersionData> ReadVersionList()
		{
			List<VersionData> list = new List<VersionData> ();
			int count = 0;
			Read (ref count);

			// The loop stops when the count runs out or the stream ends, and null records are
			// dropped, so the list can be shorter than the count.
			for (; count > 0 && m_stream.Position < m_stream.Length; count--) {
				VersionData vdata = ReadVersionData ();
				if (vdata != null) {
					list.Add (vdata);
				}
			}

			return list;
		}
	}

	}
