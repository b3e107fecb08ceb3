/*
 * Prepares a ground part and, once the run scene exists, swaps stage ground sprites. Awake caches
 * the Exiter child that GroundController uses to chain the next part. Update retries InnerAwake
 * each frame until it finishes, then disables itself on the following frame.
 */
using UnityEngine;

public class GroundPartController : MonoBehaviourExtends
{
    public GameObject exiter { get; private set; }

    private bool innerAwaked = false;

    private void Awake() {
        var dataObj = this.transform.Find("GroupData");
        dataObj.gameObject.AddComponent<DelayActivation>();

        var exitObj = this.transform.Find("GroupData/Exiter");
        exiter = exitObj.gameObject;
    }

    private void Update()
    {
        if(!innerAwaked) {
            InnerAwake();
        } else {
            this.enabled = false;
        }
    }

    /// <summary>
    /// Returns unfinished while there is no scene, and finishes without swapping in tutorial runs.
    /// It scans every Ground-tagged object in the scene, not only this part.
    /// </summary>
    private void InnerAwake()
    {
        if(RunCommon.scene == null) {
            return;
        }

        if(RunCommon.scene.tutorialFlag) {
            innerAwaked = true;
            return;
        }

        var objs = GameObject.FindGameObjectsWithTag("Ground");
        if(objs == null) {
            return;
        }

        for(int i = 0; i < objs.Length; ++i) {
            var sprite = objs[i].GetComponent<SpriteRenderer>();
            if(!sprite) {
                var child = objs[i].transform.Find("Sprite");
                if(child) {
                    sprite = child.GetComponent<SpriteRenderer>();
                }
            }

            if(!sprite) {
                continue;
            }

            var name = sprite.sprite.ToString();
            // Checks levels 5 down to 1 and stops at the first match, using groundSprites[lv - 1]
            // at sorting order -1.
            for(int lv = 5; lv > 0; --lv) {
                if(name.IndexOf(string.Format("f_stg01_0{0}", lv)) != -1) {
                    sprite.sprite = RunParameter.instance.groundSprites[lv - 1];
                    sprite.sortingOrder = -1;
                    break;
                }
            }
        }

        innerAwaked = true;
    }
}
