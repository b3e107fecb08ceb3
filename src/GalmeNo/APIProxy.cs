/*
 * Sends game API calls over HTTP one at a time. Wildcard message topics are turned into request
 * objects by APIFactory and placed in a static queue, which the Run coroutine drains. Each request
 * body is JSON, gzipped when large, encrypted with the configured key and iv, and Base64-encoded;
 * replies are decoded the same way in reverse. A successful reply is published on the request's
 * responseTopic. Any failure is published on its errorTopic, and Run waits for an Error.Close
 * message before going on. Only one live instance, tracked through the static self, owns the
 * queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GalmeNo.Internal;
using GalmeNo.Internal.API;
using Kuchen;
using UnityEngine;
using UnityEngine.Networking;

namespace GalmeNo
{
    public class APIProxy : MonoBehaviour
    {
        private UnityWebRequest request;
        /// <summary>
        /// Set by TimeOutChecker only after it aborts the request, so Run can tell a timeout apart
        /// from other request errors.
        /// </summary>
        private bool isTimeout;

        private const float TimeOutSeconds = 60f;
        /// <summary>
        /// Byte length of the UTF-8 JSON at or above which ToForm gzips the body.
        /// </summary>
        private const int CompressionBaseSize = 512;
        private static GameObject self;
        /// <summary>
        /// Static, so pending calls outlive any one component. An entry leaves only on success or
        /// on a failure that carries a message, so the head is the request Run resends.
        /// </summary>
        private static Queue<Base> queue = new Queue<Base>();

        /// <summary>
        /// Stays true while a request is being sent, because Run dequeues the head only after
        /// handling its reply.
        /// </summary>
        public static bool isRunning
        {
            get { return !queue.Empty(); }
        }

        public static bool isAlive
        {
            get { return self != null; }
        }

        private void Awake()
        {
            // The first instance claims self and subscribes. Later ones destroy only their own
            // component, leaving their GameObject in place.
            if(self == null)
            {
                self = gameObject;
                // The matched topic is handed on so APIFactory can choose the request type from
                // it.
                this.SubscribeWithTopic<Dictionary<string, object>>("Request.*", (_, data) => Enqueue(_, data));
                this.SubscribeWithTopic<Dictionary<string, object>>("RequestOnly.*", (_, data) => RequestImmediately(_, data));
            }
            else
            {
                Destroy(this);
            }
        }

        private void OnDestroy()
        {
            // Only the owning instance clears the shared static state, so destroying a duplicate
            // never cancels the owner's pending calls.
            if(self == gameObject)
            {
                StopCoroutine("Run");
                StopCoroutine("TimeOutChecker");
                if(request != null)
                {
                    request.Abort();
                }
                queue.Clear();
                request = null;
                self = null;
            }
        }

        /// <summary>
        /// Sends outside the queue, with no timeout, indicator or reply handling. Topics for which
        /// APIFactory returns null are dropped.
        /// </summary>
        private void RequestImmediately(string topic, Dictionary<string, object> data)
        {
            var api = APIFactory.Create(topic, data);
            if (api == null)
            {
                return;
            }
            var req = UnityWebRequest.Post(api.url, ToForm(api.parameter));
            req.Send();
        }

        private void Enqueue(string topic, Dictionary<string, object> data)
        {
            var api = APIFactory.Create(topic, data);
            if(api == null)
            {
                return;
            }

            // While Run is looping it reaches the new entry by itself. Otherwise Run is restarted,
            // and the StopCoroutine first keeps two copies from running.
            if(isRunning)
            {
                queue.Enqueue(api);
            }
            else
            {
                queue.Enqueue(api);
                StopCoroutine("Run");
                StartCoroutine("Run");
            }
        }

        /// <summary>
        /// On success, or on a server failure that has failed_mes, the head is dequeued. After a
        /// timeout, an HTTP error, an unreadable body or a failure without a message, it stays
        /// queued and is sent again with rebuilt parameters once Error.Close arrives.
        /// </summary>
        private IEnumerator Run()
        {
            while (!queue.Empty())
            {
                ShowIndicator();
                var api = queue.Peek();
                request = UnityWebRequest.Post(api.url, ToForm(api.parameter));
                // Restarted for each send, so the 60-second limit counts from this request and is
                // stopped as soon as Send completes.
                StartCoroutine("TimeOutChecker");
                yield return request.Send();
                StopCoroutine("TimeOutChecker");
                HideIndicator();
                // Timeouts and response codes outside 100–999 are both reported as 500 with an
                // empty message.
                if (request.isError && isTimeout)
                {
                    this.Publish(api.errorTopic, 500L, string.Empty);
                    yield return this.WaitForMessage("Error.Close");
                }
                else if((request.responseCode < 100) || (999 < request.responseCode))
                {
                    this.Publish(api.errorTopic, 500L, string.Empty);
                    yield return this.WaitForMessage("Error.Close");
                }
                else if(request.responseCode != 200)
                {
                    // Other non-200 codes pass through unchanged; for example, a 404 is published
                    // as 404.
                    this.Publish(api.errorTopic, request.responseCode, string.Empty);
                    yield return this.WaitForMessage("Error.Close");
                }
                else
                {
                    Dictionary<string, object> result = null;
                    try
                    {
                        // Any exception while decoding, such as a missing data field or bad
                        // Base64, leaves result null, which is reported as 500.
                        result = ToResultData(request.downloadHandler.text) as Dictionary<string, object>;
                    }
                    catch (Exception)
                    {
                        result = null;
                    }
                    if (result == null)
                    {
                        this.Publish(api.errorTopic, 500L, string.Empty);
                        yield return this.WaitForMessage("Error.Close");
                        // Skips the dequeue, so the same request is resent.
                        continue;
                    }
                    // failed must be present in every decrypted reply; 0 means success, and any
                    // other value becomes the published error code.
                    var errorCode = result["failed"].ToLong();
                    if (errorCode == 0)
                    {
                        this.Publish(api.responseTopic, result);
                        queue.Dequeue();
                    }
                    else
                    {
                        string errorMessage = (result.ContainsKey("failed_mes")) ? (result["failed_mes"].ToString()) : (string.Empty);
                        this.Publish(api.errorTopic, errorCode, errorMessage);
                        yield return this.WaitForMessage("Error.Close");
                        // An absent or empty failed_mes keeps the request at the head, so it is
                        // retried after the error is closed.
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            queue.Dequeue();
                        }
                    }
                }
            }
            // Cleared so that OnDestroy has nothing left to abort once the queue is drained.
            request = null;
        }

        /// <summary>
        /// Counts unscaled real time, so pausing through Time.timeScale does not stretch the
        /// 60-second limit.
        /// </summary>
        private IEnumerator TimeOutChecker()
        {
            isTimeout = false;
            var limitTime = Time.realtimeSinceStartup + TimeOutSeconds;
            yield return new WaitWhile(() => Time.realtimeSinceStartup < limitTime);
            request.Abort();
            isTimeout = true;
        }

        /// <summary>
        /// data0 is the format flag, data1 the iv in clear, and data2 the payload. For example, a
        /// 600-byte JSON gets "2" and is gzipped before encryption, while a 100-byte JSON gets "1"
        /// and is encrypted as is.
        /// </summary>
        private static Dictionary<string, string> ToForm(Dictionary<string, object> data)
        {
            var key = Config.Get("AES", "Key");
            var iv = Config.Get("AES", "Iv");
            var form = new Dictionary<string, string>();
            var json = Conversion.Json.Encode(data);
            var jsonBytes = UTF8Encoding.UTF8.GetBytes(json);
            if (jsonBytes.Length >= CompressionBaseSize)
            {
                form["data0"] = "2";
                form["data1"] = iv;
                form["data2"] = Encode(key, iv, jsonBytes, true);
            }
            else
            {
                form["data0"] = "1";
                form["data1"] = iv;
                form["data2"] = Encode(key, iv, jsonBytes);
            }
            return form;
        }

        /// <summary>
        /// Reverses ToForm for the reply. Only the key comes from Config: the iv is read from the
        /// reply's data1, and a data0 of "2" turns on decompression. A missing field throws, which
        /// Run catches.
        /// </summary>
        private static Dictionary<string, object> ToResultData(string jsonString)
        {
            var json = Conversion.Json.Decode(jsonString) as Dictionary<string, object>;
            var key = Config.Get("AES", "Key");
            var flag = (json["data0"].ToString() == "2");
            var iv = json["data1"].ToString();
            var data = json["data2"].ToString();
            var jsonDecode = Decode(key, iv, data, flag);
            return jsonDecode;
        }

        /// <summary>
        /// Gzip runs before encryption and Base64 runs last, the exact reverse of Decode.
        /// </summary>
        private static string Encode(string key, string iv, byte[] jsonBytes, bool compressed = false)
        {
            var compress = compressed ? CompressionGZ.Encode(jsonBytes) : jsonBytes;
            var encrypt = CryptAES.EncryptRJ256(key, iv, compress);
            return Convert.ToBase64String(encrypt);
        }

        /// <summary>
        /// Returns null when the decrypted JSON is not an object, which Run treats as an unreadable
        /// reply.
        /// </summary>
        private static Dictionary<string, object> Decode(string key, string iv, string data, bool compressed = false)
        {
            var bytes = Convert.FromBase64String(data);
            var decrypt = CryptAES.DecryptRJ256(key, iv, bytes);
            var decompress = compressed ? CompressionGZ.Decode(decrypt) : decrypt;
            var jsonString = UTF8Encoding.UTF8.GetString(decompress);
            return Conversion.Json.Decode(jsonString) as Dictionary<string, object>;
        }

        private static void ShowIndicator()
        {
            if(SceneLoader.isLoading)
            {
                return;
            }
        }

        private static void HideIndicator()
        {
        }
    }
}
