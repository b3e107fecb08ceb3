/*
 * Marks one ground group prefab. Awake finds its "GroupData/Exiter" child, which
 * BattleGroundController uses to place the next group, and throws if it is missing. On the first
 * Update it swaps default stage-1 ground sprites for the area's sprites in BattleParameter. On a
 * later Update it disables itself.
 */
using UnityEngine;


public class BattleGroundPartController : MonoBehaviour
{
	public GameObject exiter {get; private set;}

	bool innerAwaked = false;
	
	void Awake()
	{
		var exiterTransform = this.transform.Find("GroupData/Exiter");
		if (!exiterTransform)
		{
			throw new System.Exception("exiterTransform not found.");
		}

		exiter = exiterTransform.gameObject;
		if (!exiter)
		{
			throw new System.Exception("exiterTransform not found.");
		}
	}

	void Update()
	{
		if (!innerAwaked)
		{
			InnerAwake();
		}
		else
		{
			this.enabled = false;
		}
	}
	
	void InnerAwake()
	{
		var parameter = BattleParameter.instance;
		// This searches every object tagged "Ground" in the scene, not just this group's children.
		var gs = GameObject.FindGameObjectsWithTag("Ground");
		if (gs == null)
		{
			return;
		}

		// 地面のスプライト
		foreach (var g in gs)
		{
			var sr = g.GetComponent<SpriteRenderer>();
			if (!sr)
			{
				var sTrans = g.transform.Find("Sprite");
				if (sTrans)
				{
					sr = sTrans.GetComponent<SpriteRenderer>();
				}
			}
			if (!sr)
			{
				continue;
			}

			var srSpriteStr = sr.sprite.ToString();
			// A sprite whose text contains "f_stg01_03" gets groundSprites[2] and is drawn behind
			// other sprites at order -1.
			for (var level = 5; level > 0; --level)
			{
				if (srSpriteStr.IndexOf(string.Format("f_stg01_0{0}", level)) != -1)
				{ 
					sr.sprite = parameter.groundSprites[level - 1];
					sr.sortingOrder = -1;
					break;
				}
			}
		}
		innerAwaked = true;
	}
}
