// Stand-in for the native bridge giving the device's unique identifier (spelled so). Here it is
// a UUID made once and kept on this machine in <persistentDataPath>/device-uuid.txt.
using System;
using System.IO;
using UnityEngine;

public class UniqueIdintifierPlugin
{
    public static string Uuid()
    {
        string path = Path.Combine(Application.persistentDataPath, "device-uuid.txt");
        if (File.Exists(path))
        {
            string kept = File.ReadAllText(path).Trim();
            if (kept.Length > 0) return kept;
        }
        string uuid = Guid.NewGuid().ToString().ToUpperInvariant();
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, uuid);
        return uuid;
    }
}
