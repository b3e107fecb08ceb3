// Stand-in for the native Android bridge that reads the device's and SIM card's ids. This
// machine has no SIM: every id is the empty string.
using System;
using System.Collections.Generic;

public class AndroidSimInfo
{
    public enum SimInfoKey
    {
        AndroidID,
        IccId,
        Imei,
        Imsi,
        MacAddress,
    }

    public static Dictionary<SimInfoKey, string> GetSimInfo()
    {
        var info = new Dictionary<SimInfoKey, string>();
        foreach (SimInfoKey key in Enum.GetValues(typeof(SimInfoKey))) info[key] = string.Empty;
        return info;
    }
}
