/*
 * Encrypts and decrypts bytes or UTF-8 text with Rijndael, using its own length padding instead of
 * a built-in padding mode. Each encrypt call pads the data to whole 16-byte blocks, with the final
 * byte holding how many zero bytes were added before it. It returns a fresh random IV followed by
 * the cipher blocks. AESDecrypt takes the IV back from the first 16 bytes, decrypts the rest with
 * the same key string, and strips the filler and the count byte.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using UnityEngine;

 public class AESEncryption:MonoBehaviour
    {
        // Each encryption takes a new random IV and writes it before the cipher blocks; decryption
        // reads it back from there.
        const int IVSize = 16;

        //加密
        public static byte[] AESEncrypt(String plainText, string strKey)
        {
            // Padding is turned off because the buffer below is already sized to a multiple of 16;
            // the key string's UTF-8 bytes must be 16, 24 or 32 long, or setting Key throws.
            SymmetricAlgorithm mobjCryptoService = Rijndael.Create();
            mobjCryptoService.Padding = PaddingMode.None;

            //待加密内容
            byte[] inputByteArray = Encoding.UTF8.GetBytes(plainText);
            // One byte is reserved for the filler count. Example: 20 bytes gives (20+1)%16 = 5, so
            // addSize = 11 and size = 32; 15 bytes gives 0, so there is no filler and size = 16;
            // empty text gives 15 filler bytes and one 16-byte block.
            int inputSize = (inputByteArray.Length + 1) % 16;
            int addSize = 0;
            if (inputSize != 0)
            {
                addSize = 16 - inputSize;
            }
            int size = inputByteArray.Length + 1 + addSize;
            byte[] handleArray = new byte[size];

            Buffer.BlockCopy(inputByteArray, 0, handleArray, 0, inputByteArray.Length);
            handleArray[handleArray.Length - 1] = Convert.ToByte(addSize);//自定义填充值即是被填充字节的个数。解密的时候如果接触到自定义的这个值就知道填充了多少个字节！
            mobjCryptoService.Key = Encoding.UTF8.GetBytes(strKey);
            mobjCryptoService.GenerateIV();
            MemoryStream encryptMemoryStream = new MemoryStream();
            // The IV goes into the stream unencrypted before the CryptoStream is attached, so the
            // output is 16 IV bytes plus size cipher bytes.
            encryptMemoryStream.Write(mobjCryptoService.IV, 0, IVSize);
            CryptoStream encryptCryptoStream = new CryptoStream(encryptMemoryStream, mobjCryptoService.CreateEncryptor(), CryptoStreamMode.Write);

            encryptCryptoStream.Write(handleArray, 0, handleArray.Length);

            encryptCryptoStream.FlushFinalBlock();

            // ToArray comes after FlushFinalBlock so that the last block is in the result.
            byte[] cipherBytes = encryptMemoryStream.ToArray();

            //加密到此为止

            encryptCryptoStream.Close();//释放空间
            encryptMemoryStream.Close();//释放空间
            return cipherBytes;
        }

        /// <summary>
        /// Same scheme as the string overload, for raw bytes, so either overload's output decrypts
        /// with AESDecrypt.
        /// </summary>
        public static byte[] AESEncrypt(byte[] inputByteArray, string strKey)
        {
            SymmetricAlgorithm mobjCryptoService = Rijndael.Create();
            mobjCryptoService.Padding = PaddingMode.None;

            //待加密内容

            int inputSize = (inputByteArray.Length + 1) % 16;
            int addSize = 0;
            if (inputSize != 0)
            {
                addSize = 16 - inputSize;
            }
            int size = inputByteArray.Length + 1 + addSize;
            byte[] handleArray = new byte[size];

            Buffer.BlockCopy(inputByteArray, 0, handleArray, 0, inputByteArray.Length);
            handleArray[handleArray.Length - 1] = Convert.ToByte(addSize);//自定义填充值即是被填充字节的个数。解密的时候如果接触到自定义的这个值就知道填充了多少个字节！
            mobjCryptoService.Key = Encoding.UTF8.GetBytes(strKey);
            mobjCryptoService.GenerateIV();
            MemoryStream encryptMemoryStream = new MemoryStream();
            encryptMemoryStream.Write(mobjCryptoService.IV, 0, IVSize);
            CryptoStream encryptCryptoStream = new CryptoStream(encryptMemoryStream, mobjCryptoService.CreateEncryptor(), CryptoStreamMode.Write);

            encryptCryptoStream.Write(handleArray, 0, handleArray.Length);

            encryptCryptoStream.FlushFinalBlock();

            byte[] cipherBytes = encryptMemoryStream.ToArray();

            //加密到此为止

            encryptCryptoStream.Close();//释放空间
            encryptMemoryStream.Close();//释放空间
            return cipherBytes;
        }
        

        //解密，密钥要和加密的时候保持一致！
        public static byte[] AESDecrypt(byte[] cipherText, string strKey)
        {
            SymmetricAlgorithm mobjCryptoService = Rijndael.Create();
            mobjCryptoService.Key = Encoding.UTF8.GetBytes(strKey);
            byte[] iv = new byte[IVSize];
            // cipherText must hold at least IVSize bytes, or this copy throws.
            Buffer.BlockCopy(cipherText, 0, iv, 0, IVSize);
            mobjCryptoService.IV = iv;
            mobjCryptoService.Padding = PaddingMode.None;


            byte[] mValue = new byte[cipherText.Length - IVSize];
            MemoryStream decryptMemoryStream = new MemoryStream(cipherText, IVSize, cipherText.Length - IVSize);

            CryptoStream decryptCryptoStream = new CryptoStream(decryptMemoryStream, mobjCryptoService.CreateDecryptor(), CryptoStreamMode.Read);

            decryptCryptoStream.Read(mValue, 0, mValue.Length);

            // The last decrypted byte is the filler count; it is clamped so a wrong key or damaged
            // data cannot make the result length negative. Example: 48 input bytes decrypt to 32,
            // and a count of 11 leaves 32 - 1 - 11 = 20 bytes.
            int inputSize = mValue.Length > 0 ? Convert.ToInt32(mValue[mValue.Length - 1]) : 0;
            if (inputSize > mValue.Length - 1)
                inputSize = mValue.Length - 1;
            byte[] recoverArray = new byte[mValue.Length - 1 - inputSize];

            Buffer.BlockCopy(mValue, 0, recoverArray, 0, recoverArray.Length);
            //解密到此为止

            decryptCryptoStream.Close();//释放空间
            decryptMemoryStream.Close();//释放空间
            return recoverArray;
        }

    }
