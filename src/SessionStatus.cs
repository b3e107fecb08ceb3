/// <summary>
/// State of a local battle session, in the order a session goes through them: none yet, waiting
/// for the peer to connect, in the lobby, ready, playing a round.
/// </summary>
public enum SessionStatus
{
	BeforeSession,
	WaitConnect,
	InLobby,
	Standby,
	InRound,
}
