public class AcountData
{
	public string uuId{get; private set;}
	public int deviceType{get; private set;}
	public int userId{get; private set;}
	public int playerId{get; private set;}
	public int ralbenorId{get; private set;}
	
	public AcountData (int userId_, int playerId_)
	{
		// The UUID comes from the device plugin on construction; deviceType and ralbenorId are
		// never set here.
		uuId = UniqueIdintifierPlugin.Uuid ();
		userId = userId_;
		playerId = playerId_;
	}
}
