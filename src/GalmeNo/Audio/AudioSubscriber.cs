/*
 * Bridges the Kuchen message bus to the static AudioPlayer calls. On Awake the component
 * subscribes topic strings for mute, volume, play and stop to the matching methods, so other code
 * can drive audio by publishing a topic and its payload.
 */
using System;
using UnityEngine;
using Kuchen;

namespace GalmeNo.Audio
{

    public class AudioSubscriber : MonoBehaviour
    {

        /// <summary>
        /// Awake runs when AudioPlayer's constructor adds this component, so the topics are live as
        /// soon as the player exists.
        /// </summary>
        private void Awake()
        {
            this.Subscribe<bool>("Audio.Mute.BGM",   (f) => AudioPlayer.muteBGM = f);
            this.Subscribe<bool>("Audio.Mute.SE",    (f) => AudioPlayer.muteSE = f);
            this.Subscribe<bool>("Audio.Mute.VOICE", (f) => AudioPlayer.muteVOICE = f);

            this.Subscribe<float>("Audio.Volume.BGM",   (v) => AudioPlayer.volumeBGM = v);
            this.Subscribe<float>("Audio.Volume.SE",    (v) => AudioPlayer.volumeSE = v);
            this.Subscribe<float>("Audio.Volume.VOICE", (v) => AudioPlayer.volumeVOICE = v);

            this.Subscribe<string>("Audio.Play.OneShot.BGM",   AudioPlayer.PlayOneShotBGM);
            this.Subscribe<string>("Audio.Play.OneShot.SE",    AudioPlayer.PlaySE);
            this.Subscribe<string>("Audio.Play.OneShot.VOICE", AudioPlayer.PlayVOICE);

            this.Subscribe<string>("Audio.Play.Single.SE",    AudioPlayer.PlaySingleSE);
            this.Subscribe<string>("Audio.Play.Single.VOICE", AudioPlayer.PlaySingleVOICE);

            // The Loop.BGM topic maps to PlayBGM because the BGM source is the looping one.
            this.Subscribe<string>("Audio.Play.Loop.BGM", AudioPlayer.PlayBGM);
            this.Subscribe<string>("Audio.Play.Loop.SE",  AudioPlayer.PlayLoopSE);

            this.Subscribe<string, float>("Audio.Play.Delayed.BGM",   AudioPlayer.PlayDelayedBGM);
            this.Subscribe<string, float>("Audio.Play.Delayed.SE",    AudioPlayer.PlayDelayedSE);
            this.Subscribe<string, float>("Audio.Play.Delayed.VOICE", AudioPlayer.PlayDelayedVOICE);

            this.Subscribe("Audio.Stop.BGM", AudioPlayer.StopBGM);
            // Stop.SE stops only the looping SE source, and the other SE kinds have no stop topic.
            this.Subscribe("Audio.Stop.SE",  AudioPlayer.StopLoopSE);
        }

    }

}
