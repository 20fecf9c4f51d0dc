/*
 * Plays music through the SoundSource base and adds rules for looping. Queued entries go into the
 * inherited Queue list. Both CheckQueue and PlayClip take the loop setting from LastClipPlayed
 * cast to MusicConfig, so the last played entry is expected to be a MusicConfig.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Emisor de musica. 
/// </summary>
public class MusicSource: SoundSource
{
    #region For Next
    public override void Next()
    {
        base.Next();
    }

    public void AddMusicToQueue(MusicConfig musicConfig)
    {
        // Creates the inherited queue on first use, so music can be added before anything else has
        // set it up.
        if (Queue == null)
        {
            Queue = new List<SoundConfig>();
        }
        Queue.Add(musicConfig);
    }
    #endregion

    #region For Play Clips

    protected override void CheckQueue(bool _loop = true)
    {
        MusicConfig music = LastClipPlayed as MusicConfig;
        // The caller's loop argument is replaced by the Loop setting of the last played music.
        bool loop = music.Loop;
        base.CheckQueue(loop);
    }

    public override void PlayClip(SoundConfig soundConfig)
    {
        // While the source is in use, the incoming config is set to NoQueue if the last music
        // loops or if nothing has played yet; otherwise its queue setting is kept. This changes
        // the caller's SoundConfig object itself.
        if (InUse == true) // Checar si el sonido esta en uso
        {
            bool loop = true; // True, Para el caso de musica. 
            if (LastClipPlayed != null)
            {
                // Esta basada en una musicconfig, entonces apartir de si tiene loop o no, el sonido a renderear debe hacer lo mismo.
                MusicConfig music = LastClipPlayed as MusicConfig;
                loop = music.Loop;
            }
            if (loop)
            {
                // Ignorar el queue de este sonido directamente desde el parámetro que se le pasa.
                soundConfig.Queue = QueueBehaviour.NoQueue;
            }
        }
        base.PlayClip(soundConfig);
    }

    #endregion
}
