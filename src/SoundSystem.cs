/*
 * Plays the game's sounds and music by alias: the clips come from the SoundStore, the defaults and
 * the number of channels from the SoundSettings asset. Each channel is a SoundSource (music: a
 * MusicSource) on its own AudioSource; the master volumes reach them through ChangeVolumeHandler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundSystem : SingletonPersistant<SoundSystem>
{
    public static bool debug = false;

    public delegate void ChangeVolumeHandler(float volume);

    [Tooltip("SoundSettings asset")]
    public ScriptableObject Settings;
    public SoundStore Store;

    private ChangeVolumeHandler SoundVolumeChanged;
    private ChangeVolumeHandler MusicVolumeChanged;
    private readonly List<SoundSource> channels = new List<SoundSource>();
    private MusicSource music;

    private SoundSettings settings { get { return (SoundSettings)Settings; } }
    public float defaultVolume { get { return settings.defaultVolume; } }
    public float defaultPitch { get { return settings.defaultPitch; } }
    public bool defaultMusicLoop { get { return settings.defaultMusicLoop; } }

    protected override void Awake()
    {
        base.Awake();
        if (i != this) return;
        if (Settings == null) Settings = Resources.Load<SoundSettings>("SoundSettings");
        if (Store == null) Store = GetComponent<SoundStore>();
        SoundSource.GetDefaultQueueBehaviourDelegate queue = () => (QueueBehaviour)settings.defaultQueueBehaviour;

        // AudioSources already under this object are kept as sound channels; more are made up to the number asked.
        List<AudioSource> sources = GetComponentsInChildren<AudioSource>(true).ToList();
        while (sources.Count < settings.NumberOfSoundChannels)
        {
            AudioSource added = NewChannel("SoundChannel" + sources.Count);
            added.outputAudioMixerGroup = settings.NewSoundMixerGroup;
            sources.Add(added);
        }
        foreach (AudioSource source in sources)
        {
            SoundSource channel = source.GetComponent<SoundSource>();
            if (channel == null) channel = source.gameObject.AddComponent<SoundSource>();
            channel.Initialize(source, settings.masterSoundVolume, ref SoundVolumeChanged, queue);
            channels.Add(channel);
        }
        if (settings.MusicChannel)
        {
            AudioSource source = NewChannel("MusicChannel");
            source.outputAudioMixerGroup = settings.MusicMixerGroup;
            music = source.gameObject.AddComponent<MusicSource>();
            music.Initialize(source, settings.masterMusicVolume, ref MusicVolumeChanged, queue);
        }
    }

    private AudioSource NewChannel(string channelName)
    {
        GameObject go = new GameObject(channelName);
        go.transform.SetParent(transform);
        return go.AddComponent<AudioSource>();
    }

    /// <summary>
    /// The player's volumes (0 to 1), applied over the master volumes of the settings.
    /// </summary>
    public void InitializeVolumes(float soundVolume, float musicVolume)
    {
        if (SoundVolumeChanged != null) SoundVolumeChanged(settings.masterSoundVolume * soundVolume);
        if (MusicVolumeChanged != null) MusicVolumeChanged(settings.masterMusicVolume * musicVolume);
    }

    /// <summary>
    /// Plays a clip of the store by its alias: a sound on a free channel (or the one closest to free,
    /// which then queues, plays over or discards it as the clip says), or music on the music channel.
    /// </summary>
    public void PlayClipAlias(string alias, bool isMusic = false)
    {
        if (isMusic)
        {
            MusicParity song = Store.GetMusicAlias(alias);
            if (song != null && music != null) music.PlayClip(new MusicConfig(song));
            else if (debug) Debug.LogWarning("SoundSystem: no music '" + alias + "'");
            return;
        }
        SoundParity clip = Store.GetAlias(alias);
        if (clip == null || channels.Count == 0)
        {
            if (debug) Debug.LogWarning("SoundSystem: no sound '" + alias + "'");
            return;
        }
        SoundSource channel = channels.Find(c => !c.InUse) ?? channels.OrderBy(c => c.TimeRemaining()).First();
        channel.PlayClip(new SoundConfig(clip));
    }
}
