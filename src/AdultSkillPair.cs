/// <summary>
/// One adult (yell seat) skill effect of a run: its value, its duration and the adult and item it
/// comes from. A struct, so a copy read from a dictionary must be written back after a change.
/// </summary>
public struct AdultSkillPair
{
	public float value;
	/// <summary>Duration; 0 means the skill is over (or never had a duration).</summary>
	public float second;
	public int adult_id;
	public int item_id;
}
