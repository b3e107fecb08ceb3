/*
 * Compresses and restores byte arrays with GZip entirely in memory. RequestController gzips large
 * request bodies before encrypting them, and gunzips responses flagged as compressed after
 * decrypting them.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using Unity.IO.Compression;
//---------------------------------------------------------------------------
// 圧縮・解凍系クラス
//---------------------------------------------------------------------------
public class CompressionGZ
{
	public CompressionGZ(){}
	//--------------------------------------------
	//	圧縮
	//--------------------------------------------
	public static byte[] Encode(byte[] input)
	{
		using (MemoryStream outms = new MemoryStream()) {
			// The inner using has to end before ToArray, because the final compressed block and
			// footer are only written when the GZip stream is disposed. ToArray still works on a
			// MemoryStream that has been closed.
			using (GZipStream gzip = new GZipStream(outms, CompressionMode.Compress)) {
				gzip.Write(input, 0, input.Length);
			}
			return outms.ToArray();
		}
	}
	//--------------------------------------------
	//	解凍
	//--------------------------------------------
	public static byte[] Decode(byte[] input)
	{
		using (MemoryStream outms=new MemoryStream()) {
			using (MemoryStream ms =new MemoryStream(input)) {
				using (GZipStream gzip = new GZipStream(ms,CompressionMode.Decompress)) {
					// Reads in 1 KB chunks until Read returns 0, so output of any size builds up
					// in outms.
					byte[] buffer = new byte[1024];
					while(true) {
						int size = gzip.Read(buffer,0,buffer.Length);
						if (size == 0) {
							break;
						}
						outms.Write(buffer,0,size);
					}
				}
			}
			return outms.ToArray();
		}
	}
}
