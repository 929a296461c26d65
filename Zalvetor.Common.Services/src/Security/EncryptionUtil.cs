using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zalvetor.Common.Services.Security
{
	/// <summary>
	/// Helper method to encrypt and decrypt data using <see cref="AesManaged"/>
	/// </summary>
	public static class EncryptionUtil
	{
		private static byte[] _key;
		private static readonly RandomNumberGenerator _prng;
		private static readonly AesManaged _aes;

		/// <summary>
		/// Initializes the <see cref="EncryptionUtil"/> class.
		/// </summary>
		static EncryptionUtil()
		{
			_prng = RandomNumberGenerator.Create();
			GenerateKey();
			_aes = new AesManaged {Mode = CipherMode.CBC, KeySize = _key.Length*8};
		}

		/// <summary>
		/// Generates the key.
		/// </summary>
		static void GenerateKey()
		{
			_key = new byte[]
			       	{
			       		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			       		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			       		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			       		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
			       	};
		}

		/// <summary>
		/// Transforms the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="engine">The engine.</param>
		/// <param name="prefix">The prefix.</param>
		/// <returns></returns>
		static byte[] Transform(byte[] data, int offset, ICryptoTransform engine, byte[] prefix)
		{
			// perform AES transformation 
			var memStream = new MemoryStream();
			// write IV
			memStream.Write(prefix, 0, prefix.Length);
			// write transformed data 
			CryptoStream cryptoStream = new CryptoStream(memStream, engine, CryptoStreamMode.Write);
			// write the transformed block 
			cryptoStream.Write(data, offset, data.Length - offset);
			cryptoStream.Flush();
			cryptoStream.FlushFinalBlock();

			byte[] bits = new byte[memStream.Length];

			// retrieve the transformed bits 
			Buffer.BlockCopy(memStream.GetBuffer(), 0, bits, 0, (int) memStream.Length);
			return bits;
		}

		/// <summary>
		/// Encrypts the blob.
		/// </summary>
		/// <param name="plain">The plain.</param>
		/// <param name="iv">The iv.</param>
		/// <returns></returns>
		public static string EncryptBlob(string plain, byte[] iv)
		{
			// convert string to bytes 
			byte[] blob = Encoding.UTF8.GetBytes(plain);

			// transform bits 
			byte[] encrypted = Transform(blob, 0, _aes.CreateEncryptor(_key, iv), iv);

			// result is base 64 
			return Convert.ToBase64String(encrypted, 0, encrypted.Length);
		}

		/// <summary>
		/// Encrypts the blob.
		/// </summary>
		/// <param name="plain">The plain.</param>
		/// <returns></returns>
		public static string EncryptBlob(string plain)
		{
			byte[] iv = new byte[128 / 8];
			_prng.GetBytes(iv);
			return EncryptBlob(plain, iv);
		}

		/// <summary>
		/// Decrypts the blob.
		/// </summary>
		/// <param name="encrypted">The encrypted.</param>
		/// <returns></returns>
		public static string DecryptBlob(string encrypted)
		{
			// convert into encrypted bits 
			byte[] bits = Convert.FromBase64String(encrypted);
			if (bits.Length < 16)
			{
				throw new ArgumentException("Data must be over 16 bytes (has to contain IV)!");
			}
			byte[] iv = new byte[128 / 8];
			// extract prefix IV 
			Buffer.BlockCopy(bits, 0, iv, 0, iv.Length);

			// transform bits 
			byte[] decrypted = Transform(bits, iv.Length, _aes.CreateDecryptor(_key, iv), new byte[] {});

			// convert back to a string 
			return Encoding.UTF8.GetString(decrypted);
		}
	}
}
