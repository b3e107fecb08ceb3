// Stand-in for the native Android runtime-permission bridge. This machine asks for no
// permission, so every check is granted at once through the granted callback.
using System;

public static class PermissionController
{
    public enum PermissionCode
    {
        READ_CONTACTS,
        WRITE_EXTERNAL_STORAGE,
        READ_PHONE_STATE,
        ACCESS_FINE_LOCATION,
        Denied,
    }

    /// <summary>Checks a permission without asking for it: granted here.</summary>
    public static void CheckPermissionOnly(PermissionCode code, Action<PermissionCode> granted, Action<PermissionCode> alert)
    {
        if (granted != null) granted(code);
    }

    /// <summary>Releases the native helper: nothing to release.</summary>
    public static void Destroy()
    {
    }

    /// <summary>Would open the OS settings page of the app: there is none.</summary>
    public static void SettingDetail()
    {
    }
}
