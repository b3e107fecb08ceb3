/*
 * Shows a pooled decoy UFO that follows one of three camera-relative movement patterns and hides
 * itself when the pattern completes or fire mode begins. BeginMove sets the sprite, creates the
 * pattern object and registers UpdateImpl, which advances the pattern each frame and places the
 * UFO at its offset from the camera.
 */
using UnityEngine;
using UnityEngine.Events;

public class FeintUFOController : MonoBehaviour {

    public enum MoveType {
        Wave,
        Triangle,
        Pause,
    }

    UFOMoveTypeBase		move;

    public void BeginMove(MoveType moveType, Sprite ufoSprite) {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null) {
            spriteRenderer.sprite = ufoSprite;
        }

        switch (moveType) {
        case MoveType.Wave:
            move = new UFOMoveType1();
            break;
        case MoveType.Triangle:
            move = new UFOMoveType2();
            break;
        case MoveType.Pause:
            move = new UFOMoveType3();
            break;
        default:
            move = null;
            return;
        }
        move.Awake();

        UpdateProxy.Add(UpdateImpl);
    }

    void OnDisable() {
        UpdateProxy.Remove(UpdateImpl);
    }

    void UpdateImpl() {
        if (move == null) {
            gameObject.SetActive(false);
            return;
        }

        var camera = RunCommon.camera;
        if (camera == null) return;

        if (IsFireModeStart()) {
            gameObject.SetActive(false);
            return;
        }

        move.Update();
        // Pattern positions are offsets from the camera, so the decoy stays in view while the
        // camera scrolls.
        transform.position = move.position + camera.transform.position;

        if (move.completed) {
            gameObject.SetActive(false);
        }
    }

    bool IsFireModeStart() {
        if (Util.AnyNull(RunCommon.scene, RunCommon.camera)) return false;
        // Fire mode hides the decoy only once the camera fade-in has finished.
        return RunCommon.scene.isFireMode && RunCommon.camera.fade.IsFinishFadeIn();
    }

}
