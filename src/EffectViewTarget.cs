using System.Collections.Generic;

/// <summary>
/// Master row of effect_view_target: links an effect (effect_id) to its group of effect_view rows
/// (effect_view_id, matched by effect_view.effect_view_target_id).
/// </summary>
public class EffectViewTarget : RecordBase<EffectViewTarget>
{
	public EffectViewTarget(Dictionary<string, string> record) : base(record)
	{
		effect_id		= int.Parse(record["effect_id"]);
		effect_view_id	= int.Parse(record["effect_view_id"]);
	}

	public int effect_id		{ get; private set; }
	public int effect_view_id	{ get; private set; }

	public static implicit operator EffectViewTarget(Dictionary<string, string> record) {
		return new EffectViewTarget(record);
	}
}
