using System.Collections.Generic;

/// <summary>
/// Effect parameters of a run, from the user/get_effects reply. Each part ("cosplay", "supporter",
/// "adult", "mutate") is an object keyed by effect_id whose values hold "param" (the adult part
/// also "second", "adult_id" and "item_id"), e.g. {"cosplay": {"12": {"param": 2500}}}.
/// A part the reply leaves out stays null.
/// </summary>
public class EffectParams
{
	public Dictionary<EffectBase.Type, Dictionary<string, int>> cosplayEffects { get; private set; }
	public Dictionary<EffectBase.Type, Dictionary<string, int>> supporterEffects { get; private set; }
	public Dictionary<EffectBase.Type, Dictionary<string, int>> adultEffects { get; private set; }
	public Dictionary<EffectBase.Type, Dictionary<string, int>> mutateEffects { get; private set; }

	public EffectParams(Dictionary<string, object> param)
	{
		cosplayEffects		= Convert(param, "cosplay");
		supporterEffects	= Convert(param, "supporter");
		adultEffects		= Convert(param, "adult");
		mutateEffects		= Convert(param, "mutate");
	}

	private static Dictionary<EffectBase.Type, Dictionary<string, int>> Convert(Dictionary<string, object> param, string key)
	{
		if (!param.ContainsKey(key)) return null;
		var effects = param[key] as Dictionary<string, object>;
		if (effects == null) return null;

		var result = new Dictionary<EffectBase.Type, Dictionary<string, int>>();
		foreach (var effect in effects) {
			var values = new Dictionary<string, int>();
			foreach (var value in (Dictionary<string, object>)effect.Value) {
				values[value.Key] = System.Convert.ToInt32(value.Value);
			}
			result[(EffectBase.Type)int.Parse(effect.Key)] = values;
		}
		return result;
	}
}
