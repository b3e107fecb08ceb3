/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode, using zero padding and 256-bit
 * blocks. The byte-array overloads do the work. The string overloads UTF-8 encode the key and IV
 * first. RequestController uses them for the data2 field in both directions.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class CryptAES
{
	//--------------------------------------------
	//	定数
	//--------------------------------------------
	private const int BlockSize = 256;
	/// <summary>
	/// Both sizes are in bits. A 256-bit block is wider than the 128 bits fixed by standard AES, so
	/// the IV must be 32 bytes.
	/// </summary>
	private const int KeySize = 256;

	// 暗号化
	public static byte[] EncryptRJ256(byte[] key, byte[] iv, byte[] input)
	{
		// RijndaelManagedオブジェクトを作成
		// 秘密鍵、初期化ベクタを使い、データを
		// 暗号化するためのオブジェクト。
		using (RijndaelManaged rijndael = new RijndaelManaged())
		{
			// 使用する暗号化モードのタイプ
			rijndael.Padding = PaddingMode.Zeros;
			// Zero padding rounds the output up to whole 32-byte blocks. For example, a 40-byte
			// input encrypts to 64 bytes, and a 64-byte input stays at 64.
			rijndael.Mode = CipherMode.CBC;

			// 共有キーの作成
			rijndael.KeySize = KeySize;
			rijndael.BlockSize = BlockSize;

			// RijndaelManagedオブジェクトと関連するICryptoTransformを作る
			using (ICryptoTransform encryptor = rijndael.CreateEncryptor(key, iv))
			{
				using (MemoryStream encryptedStream = new MemoryStream())
				{
					using (CryptoStream encryptStreamWriter = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write))
					{
						encryptStreamWriter.Write(input, 0, input.Length);
						// FlushFinalBlock pads and encrypts the last partial block; ToArray is
						// read only after that, so the tail is included.
						encryptStreamWriter.FlushFinalBlock();
						// 戻り値として、暗号化された値を返す。
						return encryptedStream.ToArray();
					}
				}
			}
		}
	}

	// 暗号化
	public static byte[] EncryptRJ256(string key, string iv, byte[] input)
	{
		// The byte length depends on the characters: a 32-character ASCII IV gives exactly 32
		// bytes.
		byte[] bKeys = System.Text.Encoding.UTF8.GetBytes(key);
		byte[] bIVs = System.Text.Encoding.UTF8.GetBytes(iv);
		return EncryptRJ256(bKeys, bIVs, input);
	}

	// 復号化
	public static byte[] DecryptRJ256(byte[] key, byte[] iv, byte[] input)
	{
		//RijndaelManagedオブジェクトを作成
		//秘密鍵、初期化ベクタ、暗号化されたデータを、復号化するのに使用
		using (RijndaelManaged rijndael = new RijndaelManaged())
		{
			// 使用する暗号化モードのタイプ。
			rijndael.Padding = PaddingMode.Zeros;
			rijndael.Mode = CipherMode.CBC;

			// 共有キーの作成。
			rijndael.KeySize = KeySize;
			rijndael.BlockSize = BlockSize;

			// RijndaelManagedオブジェクトと関連するICryptoTransformを作る。
			using (ICryptoTransform decryptor = rijndael.CreateDecryptor(key, iv))
			{
				// The result has the ciphertext's length, and zero padding is not stripped, so
				// callers get trailing zero bytes after the plaintext.
				byte[] fromEncrypt = new byte[input.Length];
				using (MemoryStream msDecrypt = new MemoryStream(input))
				{
					using (CryptoStream decryptStreamReader = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
					{
						decryptStreamReader.Read(fromEncrypt,0,fromEncrypt.Length);
						return fromEncrypt;
					}
				}
			}
		}
	}

	// 復号化
	public static byte[] DecryptRJ256(string key, string iv, byte[] input)
	{
		byte[] bKeys = System.Text.Encoding.UTF8.GetBytes(key);
		byte[] bIVs = System.Text.Encoding.UTF8.GetBytes(iv);
		return DecryptRJ256(bKeys, bIVs, input);
	}
}
