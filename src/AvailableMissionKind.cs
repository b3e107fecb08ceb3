/// <summary>
/// Kind of mission a run counts for (run/start reply "mission_kind"). Numbered as
/// UserData.MissionKind (None, Normal, Event) and MissionController.MissionKind (Event, Daily),
/// which each hold only part of the kinds.
/// </summary>
public enum AvailableMissionKind
{
	None = 0,
	Normal = 1,
	Event = 2,
	Daily = 3,
}
