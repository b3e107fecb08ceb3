/*
 * Every 300 seconds of unpaused run time, records the player's x position, divided by a fixed
 * factor and floored, as a chain of XORed integers. Logging is one IEnumerator made in Awake and
 * reused, so the start and stop topics pause and resume it where it was. GetLog stops it for good
 * and hands back the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Kuchen;
using UnityEngine;

public class MileageLogger : MonoBehaviour
{
    List<object> checks;
    IEnumerator loggingCoroutine;

    public const string LoggingStartTopic = "MileageLogger.LoggingStart";
    public const string LoggingStopTopic = "MileageLogger.LoggingStop";

    public List<object> GetLog()
    {
        LoggingStop();
        // Clearing the coroutine makes later start or stop topics do nothing.
        loggingCoroutine = null;

        return checks;
    }

    void Awake()
    {
        this.Subscribe(LoggingStopTopic, () => LoggingStop());
        this.Subscribe(LoggingStartTopic, () => LoggingStart());

        loggingCoroutine = Logging(); 
    }

    void Start()
    {
        checks = new List<object>();
        LoggingStart();
    }

    void LoggingStart()
    {
        if(loggingCoroutine == null) {
            return;
        }
        StartCoroutine(loggingCoroutine);
    }

    void LoggingStop()
    {
        if(loggingCoroutine == null) {
            return;
        }
        StopCoroutine(loggingCoroutine);
    }

    IEnumerator Logging()
    {
        yield return new WaitUntil(() => RunCommon.scene != null);
        yield return new WaitUntil(() => RunCommon.scene.initialized == true);

        float elapsedTime = 0.0f;
        // The first entry is a random seed. Each later entry is the new value XORed with the
        // previous raw value, so value n is recovered as entry n XOR value n-1, starting from the
        // seed.
        int previousX = UnityEngine.Random.Range(173, int.MaxValue);
        checks.Add(previousX);
        while (true) {
            if(Time.timeScale > 0f) {
                elapsedTime += Time.deltaTime;
            }

            if(elapsedTime < 300.0f) {
                yield return null;
                continue;
            }

            var x = Mathf.FloorToInt(RunCommon.player.transform.position.x / 3.34f);
            checks.Add(x ^ previousX);
            previousX = x;

            // Subtracting rather than resetting keeps the overshoot, so samples stay 300 seconds
            // apart on average.
            elapsedTime -= 300.0f;
        }
    }
}
