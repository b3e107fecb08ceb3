/*
 * Keeps two tables of effect values in a lazily created singleton: one from skills and one of
 * pairs from adult skills. It answers whether an effect is on and what value it has. Initialize
 * must run before any query, because the lookups use the dictionaries directly; Clear empties them
 * and isInitialized reports whether both are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectUtil {
	static volatile EffectUtil instance__;
	public static EffectUtil instance {
		get {
			if ( instance__ != null ) {
				return instance__;
			}
			// Double-checked locking: the volatile field skips the lock once the instance exists,
			// and the lock ensures only one instance is built.
			lock ( syncRoot__ ) {
				return instance__ = instance__ ?? new EffectUtil();
			}
		}
	}
	static object syncRoot__ = new object();

	private EffectUtil () {}



	Dictionary<EffectBase.Type, float> skillEffect;
	Dictionary<EffectBase.Type, AdultSkillPair> adultSkillEffect;

	public static bool isInitialized {
		get {
			return instance.skillEffect != null
			    && instance.adultSkillEffect != null;
		}
	}

	public static void Initialize (
		Dictionary<EffectBase.Type, float> skillEffect,
		Dictionary<EffectBase.Type, AdultSkillPair> adultSkillEffect
	) {
		instance.skillEffect = skillEffect;
		instance.adultSkillEffect = adultSkillEffect;
	}

	public static void Clear () {
		instance.skillEffect = null;
		instance.adultSkillEffect = null;
	}

	public static bool IsEnable ( EffectBase.Type effectID ) {
		return instance.IsEnableImpl( effectID );
	}

	public static bool IsEnableSkill ( EffectBase.Type effectID ) {
		return instance.IsEnableSkillImpl( effectID );
	}

	public static bool IsEnableAdultSkill ( EffectBase.Type effectID ) {
		return instance.IsEnableAdultSkillImpl( effectID );
	}

	public static float GetValue ( EffectBase.Type effectID ) {
		return instance.GetValueImpl( effectID );
	}

	public static float GetValue ( EffectBase.Type effectID, float denomitor ) {
		return instance.GetValueImpl( effectID, denomitor );
	}

	public static float GetMinValue ( EffectBase.Type effectID ) {
		return instance.GetValueMinImpl( effectID );
	}

	bool IsEnableImpl ( EffectBase.Type effectID ) {
		return IsEnableSkillImpl( effectID )
			|| IsEnableAdultSkillImpl( effectID );
	}

	bool IsEnableSkillImpl ( EffectBase.Type effectID ) {
		return skillEffect.ContainsKey( effectID );
	}

	bool IsEnableAdultSkillImpl ( EffectBase.Type effectID ) {
		// An adult-skill effect counts as on only when its pair's second is above zero.
		return adultSkillEffect.IsMatch( effectID, s => s.second > 0 );
	}

	/// <summary>
	/// Returns the larger of the skill value and an enabled adult-skill value; e.g. a skill value
	/// of 0.1 and an adult value of 0.3 give 0.3 here, while GetMinValue gives 0.1.
	/// </summary>
	float GetValueImpl ( EffectBase.Type effectID ) {
		var sum = skillEffect.GetValueOrDefault( effectID );
		if ( IsEnableAdultSkillImpl( effectID ) ) {
			if ( adultSkillEffect[ effectID ].value > sum ) {
				sum = adultSkillEffect[ effectID ].value;
			}
		}
		return sum;
	}

	float GetValueMinImpl ( EffectBase.Type effectID ) {
		var sum = skillEffect.GetValueOrDefault( effectID );
		if ( IsEnableAdultSkillImpl( effectID ) ) {
			if ( adultSkillEffect[ effectID ].value < sum ) {
				sum = adultSkillEffect[ effectID ].value;
			}
		}
		return sum;
	}

	/// <summary>
	/// Divides the larger value by the denominator; e.g. 30 / 100 gives 0.3.
	/// </summary>
	float GetValueImpl ( EffectBase.Type effectID, float denomitor ) {
		return GetValueImpl( effectID ) / denomitor;
	}
}
