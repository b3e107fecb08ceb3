/*
 * Dialog that wires its close button to Close in Awake; Start, Update and NextStage do nothing.
 */
using UnityEngine;

public class Bonus : DialogBase
{
    protected override void Awake()
    {
        var buttonClose = this.gameObject.transform.FindChild("ButtonClose").gameObject;
        UIEventListener.Get(buttonClose).onClick = this.Close;
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public void NextStage()
    {
    }
}
