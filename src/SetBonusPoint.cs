/*
 * Shows a bonus score popup that slides from beginPosition to endPosition, holds, then fades out
 * and deactivates itself. The state machine built in Awake first waits in Construct until its
 * number text, its own sprite renderer and a RefCache entry exist, then moves to Initialize and
 * deactivates the object. After that, each assignment to bonusPoint restarts the sequence from
 * Initialize and reactivates the object; assignments made before construction only store the
 * value.
 */
using System;
using UnityEngine;

public class SetBonusPoint : MonoBehaviourExtends
{
    #region member variable...
    public Vector3 beginPosition;
    public Vector3 endPosition;
    public float moveDulation = 0.5f;
    public float waitDulation = 1.0f;
    public float outDulation = 0.5f;

    bool constructed;
    long bonusPoint__;
    Color beginColor;
    Color endColor;
    SpriteText spriteText;
    SpriteRenderer perfectRenderer;
    SpriteRenderer[] renderers;
    float elapsed = 128f;
    #endregion

    #region accessor...
    public long bonusPoint
    {
        set
        {
            this.bonusPoint__ = value;
            if (!constructed)
            {
                return;
            }
            // The state is set before reactivation, so the first Update after it runs
            // InitializeUpdate with the new value.
            this.stateMachine.SetState(State.Initialize);
            this.gameObject.SetActive(true);
        }
    }
    #endregion

    #region method...

    #region unity method...
    void Awake()
    {
        this.stateMachine.Add(State.Construct, null, ConstructUpdate, ConstructExit);
        this.stateMachine.Add(State.Initialize, null, InitializeUpdate);
        this.stateMachine.Add(State.Move, MoveEnter, MoveUpdate);
        this.stateMachine.Add(State.Wait, WaitEnter, WaitUpdate);
        this.stateMachine.Add(State.Out, OutEnter, OutUpdate);
        this.stateMachine.SetState(State.Construct);
    }
    void Update()
    {
        this.stateMachine.Update();
    }
    #endregion

    #region state update...
    void ConstructUpdate()
    {
        if (spriteText == null)
        {
            spriteText = transform.Find("BonusPointNumber03").GetComponent<SpriteText>();
            if (spriteText == null)
            {
                return;
            }
        }
        if (renderers == null)
        {
            spriteText.text = "+1,2345";
        }
        if (perfectRenderer == null)
        {
            perfectRenderer = this.GetComponent<SpriteRenderer>();
            if (perfectRenderer == null)
            {
                return;
            }
        }
        // Construction keeps retrying each frame until RefCache contains the key SetBonusPoint.
        if (!RefCache.Contains("SetBonusPoint"))
        {
            return;
        }
        this.stateMachine.SetState(State.Initialize);
    }
    void ConstructExit()
    {
        this.constructed = true;
        this.gameObject.SetActive(false);
    }
    void InitializeUpdate()
    {
        // The n0 format adds group separators and no decimals, so 12345 becomes +12,345 in a
        // culture that uses commas.
        spriteText.text = string.Format("+{0:n0}", bonusPoint__);
        transform.position = this.beginPosition;
        beginColor = Color.white;
        endColor = beginColor;
        endColor.a = 0;
        perfectRenderer.color = beginColor;
        // Renderers are re-gathered on each initialization rather than kept from construction.
        renderers = spriteText.GetComponentsInChildren<SpriteRenderer>();
        for (var i = 0; i < renderers.Length; ++i)
        {
            renderers[i].color = beginColor;
        }
        this.stateMachine.SetState(State.Move);
    }

    void MoveEnter()
    {
        elapsed = 0;
    }
    void MoveUpdate()
    {
        // While timeScale is 0 all three animation phases freeze, since none of them advance
        // elapsed.
        if (Time.timeScale == 0) return;
        transform.position = Vector3.Lerp(this.beginPosition, this.endPosition, elapsed / this.moveDulation);
        // elapsed grows after the lerp, so the last Move frame is drawn short of endPosition;
        // WaitEnter snaps the position there.
        elapsed += Time.deltaTime;
        if (elapsed < moveDulation)
        {
            return;
        }
        this.stateMachine.SetState(State.Wait);
    }
    void WaitEnter()
    {
        transform.position = this.endPosition;
        // Subtracting instead of zeroing carries the overshoot into the wait: with moveDulation
        // 0.5, an elapsed of 0.53 enters Wait with 0.03 already counted.
        elapsed -= this.moveDulation;
    }
    void WaitUpdate()
    {
        if (Time.timeScale == 0) return;
        elapsed += Time.deltaTime;
        if (elapsed < this.waitDulation)
        {
            return;
        }
        this.stateMachine.SetState(State.Out);
    }
    void OutEnter()
    {
        // Carries the wait overshoot into the fade the same way.
        elapsed -= this.waitDulation;
    }
    void OutUpdate()
    {
        if (Time.timeScale == 0) return;
        // Alpha falls linearly from 1 toward 0 over outDulation, and this object's sprite fades
        // together with the digit sprites.
        var factor = Color.Lerp(this.beginColor, this.endColor, elapsed / this.outDulation);
        perfectRenderer.color = factor;
        for (var i = 0; i < renderers.Length; ++i)
        {
            renderers[i].color = factor;
        }
        elapsed += Time.deltaTime;
        if (elapsed < this.outDulation)
        {
            return;
        }
        // Deactivation ends the cycle; the state stays Out until the next bonusPoint assignment
        // resets it.
        this.gameObject.SetActive(false);
    }
    #endregion

    #endregion

    #region sub class, enum, struct...

    #region enum...operator...
    enum State
    {
        Construct,
        Initialize,
        Move,
        Wait,
        Out,
    }
    #endregion

    #endregion

    #region state machine...
    StateMachine<State> stateMachine = new StateMachine<State>();
    #endregion
}
