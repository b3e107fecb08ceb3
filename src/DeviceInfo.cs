/*
 * Turns a hardware model identifier into a readable device name using a fixed lookup table.
 * Several identifiers map to the same name, and any identifier not in the table is returned
 * unchanged.
 */
using System.Collections.Generic;

public class DeviceInfo
{
	/// <summary>
	/// Keys use the default ordinal comparer, so an identifier must match character for character;
	/// one that differs only in letter case falls through to the unchanged input.
	/// </summary>
	static Dictionary<string, string> deviceList = new Dictionary<string, string> () {
		{ "AppleTV2,1", "Apple TV 2G"},
		{ "AppleTV3,1", "Apple TV 3G"},
		{ "AppleTV3,2", "Apple TV 3G"},
		{ "AppleTV5,3", "Apple TV 4G"},
		{ "Watch1,1", "Apple Watch"},
		{ "Watch1,2", "Apple Watch"},
		{ "iPad1,1", "iPad"},
		{ "iPad2,1", "iPad 2"},
		{ "iPad2,2", "iPad 2"},
		{ "iPad2,3", "iPad 2"},
		{ "iPad2,4", "iPad 2"},
		{ "iPad3,1", "iPad 3"},
		{ "iPad3,2", "iPad 3"},
		{ "iPad3,3", "iPad 3"},
		{ "iPad3,4", "iPad 4"},
		{ "iPad3,5", "iPad 4"},
		{ "iPad3,6", "iPad 4"},
		{ "iPad4,1", "iPad Air"},
		{ "iPad4,2", "iPad Air"},
		{ "iPad4,3", "iPad Air"},
		{ "iPad5,3", "iPad Air 2"},
		{ "iPad5,4", "iPad Air 2"},
		{ "iPad6,7", "iPad Pro"},
		{ "iPad6,8", "iPad Pro"},
		{ "iPad2,5", "iPad mini"},
		{ "iPad2,6", "iPad mini"},
		{ "iPad2,7", "iPad mini"},
		{ "iPad4,4", "iPad mini 2"},
		{ "iPad4,5", "iPad mini 2"},
		{ "iPad4,6", "iPad mini 2"},
		{ "iPad4,7", "iPad mini 3"},
		{ "iPad4,8", "iPad mini 3"},
		{ "iPad4,9", "iPad mini 3"},
		{ "iPad5,1", "iPad mini 4"},
		{ "iPad5,2", "iPad mini 4"},
		{ "iPhone1,1", "iPhone"},
		{ "iPhone1,2", "iPhone 3G"},
		{ "iPhone2,1", "iPhone 3GS"},
		{ "iPhone3,1", "iPhone 4"},
		{ "iPhone3,2", "iPhone 4"},
		{ "iPhone3,3", "iPhone 4"},
		{ "iPhone4,1", "iPhone 4S"},
		{ "iPhone5,1", "iPhone 5"},
		{ "iPhone5,2", "iPhone 5"},
		{ "iPhone5,3", "iPhone 5c"},
		{ "iPhone5,4", "iPhone 5c"},
		{ "iPhone6,1", "iPhone 5s"},
		{ "iPhone6,2", "iPhone 5s"},
		{ "iPhone7,2", "iPhone 6"},
		{ "iPhone7,1", "iPhone 6 Plus"},
		{ "iPhone8,1", "iPhone 6s"},
		{ "iPhone8,2", "iPhone 6s Plus"},
		{ "iPod1,1", "iPod touch"},
		{ "iPod2,1", "iPod touch 2G"},
		{ "iPod3,1", "iPod touch 3G"},
		{ "iPod4,1", "iPod touch 4G"},
		{ "iPod5,1", "iPod touch 5G"},
		{ "iPod7,1", "iPod touch 6G"},
	};
	
	/// <summary>
	/// A key present in the table returns its mapped name, while an unknown string such as "X9,9"
	/// comes back as given.
	/// </summary>
	public static string GetDeviceName(string deviceModel)
	{
		// A null model makes ContainsKey throw ArgumentNullException rather than return the input.
		if (!deviceList.ContainsKey(deviceModel))
		{
			return deviceModel;
		}
		return deviceList[deviceModel];
	}
}
