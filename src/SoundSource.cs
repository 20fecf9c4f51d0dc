/*
 * Drives one AudioSource as a playback channel. PlayClip starts a clip with an optional fade-in;
 * when the source is busy, it queues, interrupts or drops the clip according to the config's queue
 * behaviour. Each started clip launches a WaitForClip coroutine, which applies the fade-out, waits
 * for the source to go quiet, fires the clip's finish callback and starts the next queued config
 * through CheckQueue. At most one wait and one fade are tracked, in currentWait and currentFade,
 * and each new one stops the old one. Volumes are scaled by a master factor that the owner pushes
 * through the event subscribed in Initialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundSource : MonoBehaviour {
    [HideInInspector]
    public AudioSource AudioSource;

    /// <summary>
    /// The config started most recently. CheckQueue(true) replays it, and TimeRemaining and
    /// VolumeChange read its length and volume.
    /// </summary>
    [HideInInspector]
    public SoundConfig LastClipPlayed;

    public List<SoundConfig> Queue;
    private Coroutine currentWait;
    private Coroutine currentFade;

    public delegate QueueBehaviour GetDefaultQueueBehaviourDelegate();
    protected GetDefaultQueueBehaviourDelegate GetDefaultQueueBehaviour;

    protected float myMasterVolume = 1;

    public bool InUse {
        get
        {
            return AudioSource.isPlaying;
        }
    }

    /// <summary>
    /// Reads and writes the volume before the master factor is applied. Example: a master of 0.5
    /// and a source volume of 0.4 read back as 0.8. A master of 0 with a nonzero source volume
    /// divides to infinity and reads as 0.
    /// </summary>
    public float AudioVolume {
        get {
            if(AudioSource.volume == 0 && myMasterVolume == 0)
            {
                return 0;
            }
            var unscaledVolume = (AudioSource.volume / myMasterVolume);
            if(unscaledVolume == Mathf.Infinity || unscaledVolume == Mathf.NegativeInfinity)
            {
                return 0;
            }
            return Mathf.Clamp01(unscaledVolume);
        }
        set {
            AudioSource.volume = Mathf.Clamp01(myMasterVolume * value);
        }
    }

    /// <summary>
    /// The event is taken by ref so that the subscription lands on the caller's own delegate
    /// variable. This must run before any clip is queued, because it creates the queue.
    /// </summary>
    public virtual void Initialize(AudioSource _audioSource, float initialMasterVolume, ref SoundSystem.ChangeVolumeHandler ChangeVolumenEvent, GetDefaultQueueBehaviourDelegate defaultQueueCallback) {
        ChangeVolumenEvent += VolumeChange;
        AudioSource = _audioSource;
        Queue = new List<SoundConfig>();
        myMasterVolume = initialMasterVolume;
        GetDefaultQueueBehaviour = defaultQueueCallback;
    }

    public virtual void PlayClip(SoundConfig soundConfig) {
        if(soundConfig == null)
        {
            return;
        }

        if (AudioSource == null || soundConfig.Clip == null)
        {
            return;
        }

		var wantedVolume = soundConfig.Volume;

        // Use_Default is resolved once and written into the config, so a config that is queued or
        // replayed later keeps the resolved behaviour.
        if(soundConfig.Queue == QueueBehaviour.Use_Default)
        {
            if (GetDefaultQueueBehaviour != null)
            { 
                soundConfig.Queue = GetDefaultQueueBehaviour();
            }
            else
            {
                soundConfig.Queue = QueueBehaviour.NoQueue;
            }
        }

        bool proceed = true;

		if (InUse) {

			// Only reached while the source is busy: Queue appends the config for later, NoQueue
			// falls through and cuts off the current clip, and Discard drops the request.
			switch (soundConfig.Queue) {
				case QueueBehaviour.Queue:
					Queue.Add (soundConfig);
					proceed = false;
					if (SoundSystem.debug) {
						Debug.Log ("Channel @ " + this.gameObject.name + " is Full, Queuing Clip: " + soundConfig.Clip.name);
					}
					break;
				case QueueBehaviour.NoQueue:
					break;

				case QueueBehaviour.Discard:
					proceed = false;
					if (SoundSystem.debug) {
						Debug.Log ("Channel @ " + this.gameObject.name + " is Full, Discarding Clip: " + soundConfig.Clip.name);
					}
					break;
			}
		}


        if (proceed) {

            // Stopping the old wait keeps the interrupted clip from firing its finish callback or
            // pulling the next queued config.
            if (currentWait != null) {
                StopCoroutine (currentWait);
                currentWait = null;
            }

            AudioSource.Stop();

            if(currentFade != null)
            {
                StopCoroutine(currentFade);
                currentFade = null;
            }

            if(soundConfig.FadeInTime > 0)
            {
                // A fade-in longer than the clip is cut to the clip's length; the volume starts at
                // 0 and rises to the config's volume.
                soundConfig.FadeInTime = Mathf.Clamp(soundConfig.FadeInTime, 0, soundConfig.Clip.length);
                AudioVolume = 0f;
                currentFade = StartCoroutine(_Fade(soundConfig.FadeInTime,wantedVolume));
            }
            else
            {
                AudioVolume = wantedVolume;
            }

            AudioSource.pitch = soundConfig.Pitch;
            // PlayOneShot does not assign AudioSource.clip, which is why TimeRemaining falls back
            // to LastClipPlayed.
            AudioSource.PlayOneShot(soundConfig.Clip);

            if (SoundSystem.debug) {
                Debug.Log ("Channel @ " + this.gameObject.name + " is Ready, Playing Clip: " + soundConfig.Clip.name);
            }

            LastClipPlayed = soundConfig;

            currentWait = StartCoroutine(WaitForClip(soundConfig));
        }
    }

    public void StopPlaying() {
        if (InUse) {
            AudioSource.Stop();
        }

        StopAllCoroutines();

        if (Queue == null) {
            Queue = new List<SoundConfig> ();
        }

        Queue.Clear();
    }

    /// <summary>
    /// Fades from the current volume to 0 over at most the clip's remaining time. It then stops
    /// everything, clears the queue and calls OnFinish before the clip's own finish callback. When
    /// nothing is playing, only OnFinish runs.
    /// </summary>
    public void StopPlaying(float FadeOut, Action OnFinish = null) {
        if (InUse) {
            var totalClipTime = LastClipPlayed.Clip.length - AudioSource.time;
            FadeOut = Mathf.Clamp(FadeOut, 0, totalClipTime);

            if (currentFade != null) {
                StopCoroutine (currentFade);
                currentFade = null;
            }
            currentFade = StartCoroutine(_Fade(FadeOut, 0, true, delegate ()  {
                StopPlaying();
                if(OnFinish != null) OnFinish();
                LastClipPlayed.FireOnClipFinish();
            }));
        } else if(OnFinish != null) {
            OnFinish();
        }
    }

    public virtual void Next() {
        if (Queue == null) {
            return;
        }

        if (Queue.Count == 0) {
            return;
        }

        // StopAllCoroutines cancels the pending WaitForClip, so it cannot also advance the queue.
        if (InUse) {
            AudioSource.Stop();
        }

        StopAllCoroutines();

        CheckQueue();
    }

    /// <summary>
    /// Seconds left in the current clip plus the full length of every queued clip. Example: a 10 s
    /// clip at 4 s with 3 s and 5 s clips queued gives 14. It returns 0 while the source is idle,
    /// even if clips are queued.
    /// </summary>
    public float TimeRemaining() {
        var res = 0f;

        if (InUse) {
            float clipTime = 0;
            if(AudioSource.clip == null)
            {
                if (LastClipPlayed != null)
                {
                    clipTime = LastClipPlayed.Clip.length;
                }
            }
            else
            {
                clipTime = AudioSource.clip.length;
            }
             
             res = clipTime - AudioSource.time;

            if (Queue != null && Queue.Count > 0) {
                foreach (var sc in Queue) {
                    res += sc.Clip.length;
                }
            }
        }
        return res;
    }

    private IEnumerator WaitForClip(SoundConfig sc) {
        var ClipTime = sc.Clip.length;
        var name = sc.Clip.name;

        if (sc.FadeOutTime > 0) {

            // The fade-out may not overlap the fade-in. Example: length 10, fade-in 3 and fade-out
            // 8 cuts the fade-out to 7, so the wait is 3 s before fading to 0.
            sc.FadeOutTime = Mathf.Clamp(sc.FadeOutTime, 0, (sc.Clip.length - sc.FadeInTime));
            yield return new WaitForSeconds(ClipTime - sc.FadeOutTime);
            if (currentFade != null) {
                StopCoroutine (currentFade);
                currentFade = null;
            }
            currentFade = StartCoroutine(_Fade(sc.FadeOutTime, 0, true, null));
            yield return currentFade;
        } else {
            yield return new WaitForSeconds (ClipTime);
        }

        while (InUse) {
            yield return null;
        }

        if (SoundSystem.debug) {
            Debug.Log ("Channel @ " + this.gameObject.name + " Finished Playing: " + name);
        }

        sc.FireOnClipFinish();

        CheckQueue ();
    }

    public void FadeTo(float time, float volume, Action OnFadeFinish = null) {
        if(currentFade != null) {
            StopCoroutine (currentFade);
            currentFade = null;
        }
        currentFade = StartCoroutine(_Fade(time,volume, (AudioVolume > volume), OnFadeFinish));
    }

    private IEnumerator _Fade(float time = 0, float volume = 1, bool Out = false, Action OnFadeFinish = null) {
        var timer = 0f;
        var deltaVolume = 0f;
        var from = AudioVolume;

        // deltaVolume holds the last step, so the loop stops once the next step would reach or
        // pass the target; the volume then snaps to exactly the target.
        while((!Out && AudioVolume + deltaVolume < volume) || (Out && AudioVolume + deltaVolume > volume)) {
            yield return null;
            timer += Time.deltaTime;

            // Progress is timer/time, which Mathf.Lerp clamps to 1, so the target is reached no
            // later than time seconds.
            var currentVolume = Mathf.Lerp(from, volume, timer / time);
            deltaVolume = currentVolume - AudioVolume;
            AudioVolume = currentVolume;
        }
        currentFade = null;
        AudioVolume = volume;

        if(OnFadeFinish != null)
        {
            OnFadeFinish();
        }
    }

    /// <summary>
    /// With loop set, this replays LastClipPlayed, or takes the queue head if there is none. For a
    /// MusicSource, a fade on only one side is dropped, so a looped track fades only when it has
    /// both a fade-in and a fade-out. Without loop, the queue head is played and then removed.
    /// </summary>
    protected virtual void CheckQueue(bool loop = false) {
        if (loop) {
            if (LastClipPlayed == null && Queue != null && Queue.Count > 0) {
                LastClipPlayed = Queue [0];
                Queue.RemoveAt (0);
            }

            if (this is MusicSource) {
                if (LastClipPlayed.FadeInTime > 0 && LastClipPlayed.FadeOutTime == 0) {
                    LastClipPlayed.FadeInTime = 0;
                }
                if (LastClipPlayed.FadeOutTime > 0 && LastClipPlayed.FadeInTime == 0) {
                    LastClipPlayed.FadeOutTime = 0;
                }
            }

            PlayClip (LastClipPlayed);
        } else {
            if (Queue != null && Queue.Count > 0) {
                PlayClip (Queue [0]);
                Queue.RemoveAt (0);
            }
        }
    }

    private void VolumeChange(float MasterVolume) {
        myMasterVolume = MasterVolume;

        // During a fade, the new master takes effect on the fade's next step instead.
        if(currentFade != null)
        {
            return;
        }

        if(LastClipPlayed != null)
        {
            AudioSource.volume = myMasterVolume * LastClipPlayed.Volume;
        }
    }
}
