/// <summary>
/// ランの中で起きるイベント (UFOEvent). RunSceneController keeps one and the UFOs trigger it through
/// RefCache "UFOEvent".
/// </summary>
public interface IEvent
{
	void Execution(int eventNo);
}
