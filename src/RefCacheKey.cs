/// <summary>
/// RefCache のキー. Equal to the literals the controllers register themselves under.
/// </summary>
public static class RefCacheKey
{
	public const string CameraController = "CameraController";
	public const string GroundController = "GroundController";
}
