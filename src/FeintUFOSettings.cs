/*
 * Holds the timing values and weighted choice tables for decoy UFOs, which FeintUFOEmitter uses to
 * pick each spawn's move pattern and sprite.
 */
using System.Linq;
using UnityEngine;

public class FeintUFOSettings : ScriptableObject {
	public enum UFOType {
		Lv1,
		Lv2,
		Lv3,
		Lv4,
	}

	[System.Serializable]
	public class MoveWeight {
		public FeintUFOController.MoveType		type;
		public int								weight;
	}

	[System.Serializable]
	public class SpriteWeight {
		public UFOType	type;
		public Sprite	sprite;
		public int		weight;
	}

	public float			delayTime;
	public float			intervalBaseTime;
	public float			amplitudeTime;
	public MoveWeight[]		moveWeights;
	public SpriteWeight[]	spriteWeightsNormal;
	public SpriteWeight[]	spriteWeightsSpecial;

	public FeintUFOController.MoveType SelectMoveType() {
		var weights = moveWeights.Select(m => m.weight).ToArray();
		var index = Util.RandomSelectIndex(weights);
		// A negative index falls back to the first entry, so each table needs at least one
		// element.
		return index < 0 ? moveWeights[0].type : moveWeights[index].type;
	}

	public Sprite SelectSpriteNormal() {
		return SelectSpriteImpl(spriteWeightsNormal);
	}

	public Sprite SelectSpriteSpecial() {
		return SelectSpriteImpl(spriteWeightsSpecial);
	}

	Sprite SelectSpriteImpl(SpriteWeight[] spriteWeights) {
		var weights = spriteWeights.Select(s => s.weight).ToArray();
		var index = Util.RandomSelectIndex(weights);
		// Same fallback as SelectMoveType, shared by the normal and special sprite tables.
		return index < 0 ? spriteWeights[0].sprite : spriteWeights[index].sprite;
	}

}
