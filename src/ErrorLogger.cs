/*
 * Records Unity log entries in an encrypted file in the temporary cache folder. Write reads and
 * decrypts the whole file, then skips the entry if the log has reached 128 KB or already holds the
 * same stack trace. For an empty log it starts with a header line of id, app version and device
 * model. It then appends time, type, message and trace with "|:" separators, encrypts the text
 * with the AES key and IV from Config, and stores it as Base64. Read returns the decrypted text or
 * an empty string, and Delete removes the file.
 */
using System;
using System.IO;
using UnityEngine;

public class ErrorLogger
{
    private const int MAX_LOG_SIZE = 128 * 1024; // 128kb

    private static string ERROR_LOG_FILE_PATH { get { return string.Format("{0}/error.log", Application.temporaryCachePath); } }

    public static void Write(string logString, string stackTrace, LogType type)
    {
        // Returns only when the message and the trace are both empty.
        if (string.IsNullOrEmpty(logString + stackTrace))
        {
            return;
        }
        string results = Read();
        // Length counts characters of the decrypted text; once the limit is reached, nothing is
        // added until Delete.
        if (results.Length >= MAX_LOG_SIZE)
        {
            return;
        }
        // A stack trace already present in the log is not recorded twice.
        if (results.Contains(stackTrace))
        {
            return;
        }
        if (string.IsNullOrEmpty(results))
        {
            // The id is drawn only when a new log begins, so it stays the same for every entry in
            // one file.
            int uniqueID = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            string version = Config.Get("Application", "Version");
            string deviceModel = UnityEngine.SystemInfo.deviceModel;
            results = string.Format("{0}|:{1}|:{2}", uniqueID, version, deviceModel);
        }
        int currentTime = Util.CurrentTime();

        logString = string.IsNullOrEmpty(logString) ? "-" : logString;
        stackTrace = string.IsNullOrEmpty(stackTrace) ? "-" : stackTrace;

        results = string.Format("{0}|:{1}|:{2}|:{3}|:{4}", results, currentTime, type.ToString(), logString, stackTrace);
        // The whole file is rewritten on each call.
        File.WriteAllText(ERROR_LOG_FILE_PATH, Encrypte(results));
    }

    public static string Read()
    {
        if (File.Exists(ERROR_LOG_FILE_PATH))
        {
            string enctyptedText = File.ReadAllText(ERROR_LOG_FILE_PATH);
            return Decrypte(enctyptedText);
        }
        return string.Empty;
    }

    public static void Delete()
    {
        File.Delete(ERROR_LOG_FILE_PATH);
    }

    private static string Encrypte(string input)
    {
        var data = System.Text.Encoding.UTF8.GetBytes(input);
        var encrypto = CryptAES.EncryptRJ256(Config.Get("AES", "Key"), Config.Get("AES", "Iv"), data);
        return Convert.ToBase64String(encrypto);
    }

    private static string Decrypte(string input)
    {
        var data = Convert.FromBase64String(input);
        var decrypto = CryptAES.DecryptRJ256(Config.Get("AES", "Key"), Config.Get("AES", "Iv"), data);
        return System.Text.Encoding.UTF8.GetString(decrypto);
    }
}
