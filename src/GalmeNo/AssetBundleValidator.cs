/*
 * Checks files on disk against expected checksums on a thread-pool worker and deletes each
 * existing file whose checksum differs, while callers poll isRunning to learn when the pass ends.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace GalmeNo {
    public class AssetBundleValidator {
        /// <summary>
        /// Keys are file paths and values are expected 16-bit checksums; the worker empties this
        /// dictionary, which is the caller's own object, when it finishes.
        /// </summary>
        private volatile Dictionary<string, int> checksums;
        private volatile bool running;
        
        public AssetBundleValidator(Dictionary<string, int> checksums)
        {
            // With null input, or if queuing the work fails, running is false, so isRunning
            // reports false at once and nothing is checked.
            if(checksums == null){
                return;
            }
            this.checksums = checksums;
            
            this.running = true;
            try{
                ThreadPool.QueueUserWorkItem(new WaitCallback(RemoveInvalidAssetBundles), this);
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

        private static void RemoveInvalidAssetBundles(System.Object args)
        {
            AssetBundleValidator argObject = (AssetBundleValidator)args;
            
            foreach(var checksumPair in argObject.checksums){
                // I/O and access errors are swallowed per file, so one failing file does not stop
                // the rest.
                try{
                    if(File.Exists(checksumPair.Key) && IsInvalidCheckSum(checksumPair.Key, checksumPair.Value)){
                        File.Delete(checksumPair.Key);
                    }
                }
                catch(IOException){
                }
                catch(UnauthorizedAccessException){
                }
            }

            argObject.checksums.Clear();
            argObject.checksums = null;
            argObject.running = false;
            argObject = null;
        }

        private static bool IsInvalidCheckSum(string path, int checksum)
        {
            uint a = 0;
			uint b = 0;
            byte[] cache = new byte[4096];
            int bytesRead = 0;

            using(FileStream reader = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
				do {
					bytesRead = reader.Read(cache, 0, cache.Length);
					for(int i = 0; i < bytesRead; i++) {
						a += cache[i];
						b += a;
					}
					a &= 255;
					b &= 255;
				} while(bytesRead > 0);
			}
            
			// Same sum as AssetBundleWriter.CalcCheckSum; masking after each read only keeps the
			// sums small and leaves their low eight bits unchanged.
			return !(((a << 8) | b) == checksum);
        }

    }

}
