/*
 * Serializable store entry for a music clip: the SoundParity fields plus a loop choice that starts
 * as Use_Default and is carried over by the copy constructor.
 */
using UnityEngine;

[System.Serializable]
public class MusicParity : SoundParity
{
    public LoopBehaviour loop;

    public MusicParity() : base()
    {
        loop = LoopBehaviour.Use_Default;
    }

    public MusicParity(AudioClip newclip) :base(newclip)
    {
        loop = LoopBehaviour.Use_Default;
    }

    public MusicParity(MusicParity sp) : base(sp)
    {
        loop = sp.loop;
    }
}
