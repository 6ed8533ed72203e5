/*
 * Obscures byte arrays by adding the characters of a fixed key to the input bytes, cycling through
 * the key; Decrypt subtracts the same key characters, so it undoes Encrypt on an output of the
 * same length.
 */
using UnityEngine;

public class SimpleEncrypt 
{	
	//使用Convert.ToBase64String接口编码错了,这边自己来写这个简单编解码

	private const string key = "ENCRYPTION_KEY_PLACEHOLDER";

	public static byte[] Encrypt(byte[] bytes)
	{
		byte[] buffer = new byte[bytes.Length];
		int j = 0;
		for (int i = 0; i < bytes.Length; i++)
		{
			if(j >= key.Length)
				j = 0;
			// The sum can exceed 255; the byte cast keeps only the low eight bits, so a byte of
			// 250 with a key character of 10 becomes 4.
			int temp = bytes[i] + key.ToCharArray()[j];
			buffer[i] = (byte)temp;
			j++;
		}
		return buffer;
	}

	public static byte[] Decrypt(byte[] bytes)
	{
		byte[] buffer = new byte[bytes.Length];
		int j = 0;
		for (int i = 0; i < bytes.Length; i++)
		{
			if(j >= key.Length)
				j = 0;
			// The subtraction can go negative; the byte cast wraps it back, so 4 minus 10 gives
			// 250 again.
			int temp = bytes[i] - key.ToCharArray()[j];
			buffer[i] = (byte)temp;
			j++;
		}
		return buffer;
	}
}
