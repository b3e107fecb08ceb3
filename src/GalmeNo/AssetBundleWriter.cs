/*
 * Checks a downloaded byte array against an expected checksum and writes it to a file only on a
 * match, doing both on a thread-pool worker while callers poll isRunning and then read
 * isChecksumError.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using UnityEngine;

namespace GalmeNo {
    public class AssetBundleWriter {
        private volatile string path = string.Empty;
        private volatile byte[] bytes;
        private volatile int checksum;

        private volatile bool checksumError;
        private volatile bool running;
        
        public AssetBundleWriter(string path, byte[] bytes, int checksum)
        {
            // Any early return leaves running false, so isRunning reports false at once and
            // nothing is written.
            if(path == null){
                return;
            }
            if(bytes == null){
                return;
            }
            if(checksum < 0){
                return;
            }
            this.path = path;
            this.bytes = bytes;
            this.checksum = checksum;
            
            this.checksumError = false;
            this.running = true;

            try{
                ThreadPool.QueueUserWorkItem(new WaitCallback(WriteAssetBundle), this);
            }
            catch(Exception){
                running = false;
                return;
            }
        }

        public bool isRunning
        {
            get { return running; }
        }

        public bool isChecksumError
        {
            get { return checksumError; }
        }

        private static void WriteAssetBundle(System.Object args)
        {
            AssetBundleWriter argObject = (AssetBundleWriter)args;
            
            try{
                // The old file is deleted before the check, so after a checksum mismatch no file
                // is left at the path.
                if(File.Exists(argObject.path)){
                    File.Delete(argObject.path);
                }
                
                argObject.checksumError = argObject.checksum != CalcCheckSum(argObject.bytes, 0);
                if(!argObject.checksumError){
                    File.WriteAllBytes(argObject.path, argObject.bytes);
                }
            }
            catch(Exception e){
                Debug.LogException(e);
            }
            finally{
                // Runs even after an exception, so running always becomes false and the byte array
                // is dropped.
                argObject.bytes = null;
                argObject.running = false;
            }
            argObject = null;
        }

        /// <summary>
        /// Two running sums reduced to eight bits each: bytes {1, 2} give a=1, b=1 and then a=3,
        /// b=4, so the result is 3&lt;&lt;8|4 = 772; results range from 0 to 65535.
        /// </summary>
        private static int CalcCheckSum(byte[] bytes, int offset)
        {
            uint a = 0;
			uint b = 0;
			int bytesLeft = bytes.Length - offset;
			// Full 4096-byte blocks are summed first, masking after each block so the sums stay
			// small, and then the tail bytes.
			int blocks = (int)((uint)bytesLeft >> 12);
			for(int i = 0; i < blocks; i++) {
				int from = (i << 12) + offset;
				for(int j = 0; j < 4096; j++) {
					a += bytes[from + j];
					b += a;
				}
				a &= 255;
				b &= 255;
			}
			for(int k = (blocks << 12) + offset; k < bytes.Length; k++) {
				a += (uint)bytes[k];
				b += a;
			}
			a &= 255;
			b &= 255;
			return (int)a << 8 | (int)b;
        }
    }

}
