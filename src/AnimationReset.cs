/*
 * Plays the Animator state named by animeName on the first Update after each enable; the flag,
 * cleared on enable and on disable, limits Play to once per activation.
 */
using UnityEngine;

public class AnimationReset : MonoBehaviour
{
    private Animator anime;

    public string animeName = string.Empty;

    private bool initialized;

    private void OnEnable()
    {
        this.initialized = false;
    }

    private void OnDisable()
    {
        this.initialized = false;
    }

    void Awake()
    {
        this.anime = GetComponent<Animator>();
    }

    void Update()
    {
        if (this.initialized) return;

        this.anime.Play(this.animeName);
        this.initialized = true;
    }
}
