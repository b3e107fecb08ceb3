/*
 * Shows a pooled multiplier popup that rises moveY units over dulation seconds, fading out during
 * the second half, then returns itself to the prefab pool. Setup runs from Update whenever
 * initialized is false, which holds on first use, after bonusRate changes and after the object is
 * disabled, so a reused instance restarts from wherever it is placed.
 */
using UnityEngine;

public class SpinBonusRate : MonoBehaviourExtends
{
    #region member variable...
    public float dulation = 1f;
    public float moveY = 4f;

    float bonusRate__;
    #endregion

    #region accessor...
    public float bonusRate
    {
        get
        {
            return this.bonusRate__;
        }
        set
        {
            if(this.bonusRate__ != value)
            {
                this.bonusRate__ = value;
                // Only a different value forces a rebuild; assigning the same rate leaves a
                // running animation untouched.
                this.initialized = false;
            }
        }
    }
    #endregion

    #region method...

    #region unity method...
    void Update()
    {
        if (!initialized)
        {
            Initialize();
            return;
        }
        InnerUpdate();
    }
    void OnDisable()
    {
        this.initialized = false;
    }
    #endregion

    void Initialize()
    {
        spriteText = transform.Find("BonusPointNumber02").GetComponent<SpriteText>();
        if (spriteText == null) return;
        // Whole rates print with no decimals, others with up to two: 2.0 gives *2, 1.5 gives *1.5
        // and 1.25 gives *1.25.
        int rate = Mathf.FloorToInt(this.bonusRate * 100);
        if( rate % 100 == 0)
        {
            spriteText.text = string.Format( "*{0:0}", this.bonusRate );
        }
        else
        {
            spriteText.text = string.Format( "*{0:#0.##}", this.bonusRate );
        }
        renderers = spriteText.GetComponentsInChildren<SpriteRenderer>();
        if (renderers == null) return;

        // The start point is captured at setup, so the popup rises from its position at the first
        // update after being enabled.
        beginPosition = transform.position;
        endPosition = beginPosition;
        endPosition.y += this.moveY;
        beginColor = Color.white;
        endColor = beginColor;
        endColor.a = 0;

        for (int i = 0; i < renderers.Length; i ++)
        {
            renderers[i].color = beginColor;
        }

        elapsed = 0;

        initialized = true;
    }

    void InnerUpdate()
    {
        // Paused frames skip both movement and the clock.
        if(Time.timeScale == 0)
        {
            return;
        }

        bool end = this.UpdateBehaviour(elapsed);
        if (end)
        {
            // Reaching a factor of 1 hands the object back to the pool instead of advancing time.
            PoolContainer.ReleaseToPrefabPools(this.gameObject);
        }
        else
        {
            elapsed += Time.deltaTime;
        }
    }

    bool UpdateBehaviour(float elapsedTime)
    {
        float factor = elapsedTime / dulation;

        if (factor >= 1f)
        {
            return true;
        }

        Vector3 position = Vector3.Lerp(beginPosition, endPosition, factor);
        transform.position = position;

        if (factor >= 0.5f)
        {
            // The fade uses only the second half: factor 0.75 maps to 0.5, leaving the digits half
            // transparent.
            Color color = Color.Lerp(beginColor, endColor, (factor - 0.5f) * 2);
            for (int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].color = color;
            }
        }
        return false;
    }
    #endregion

    #region variable...
    bool initialized;
    SpriteText spriteText;
    SpriteRenderer[] renderers;
    float elapsed;
    Vector3 beginPosition;
    Vector3 endPosition;
    Color beginColor;
    Color endColor;
    #endregion
}
