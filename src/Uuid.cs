/*
 * Caches a device identifier in a static field. On first use it loads the value from player prefs,
 * or creates one through the plugin and stores it. Update replaces both the cached and the stored
 * value whenever the plugin returns something different.
 */
using UnityEngine;

public class Uuid
{
    static string uuid__ = string.Empty;

    public static string Get()
    {
        if (string.IsNullOrEmpty(uuid__))
        {
            if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.Uuid))
            {
                uuid__ = GamePlayerPrefs.Get(GamePlayerPrefs.Uuid);
            }
            else
            {
                uuid__ = GetNew();
                GamePlayerPrefs.Save(GamePlayerPrefs.Uuid, uuid__);
            }
        }

        return uuid__;
    }

    public static string GetNew()
    {
        return UniqueIdintifierPlugin.Uuid();
    }

    public static bool IsNeedUpdate()
    {
        // Calls Get first, so the cache is filled before it is compared with a fresh plugin value.
        return Get() != GetNew();
    }

    public static void Update()
    {
        if (IsNeedUpdate())
        {
            uuid__ = GetNew();
            GamePlayerPrefs.Save(GamePlayerPrefs.Uuid, uuid__);
        }
    }
}
