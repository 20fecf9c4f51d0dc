/*
 * Editor-created asset that holds the audio system's settings. It covers mixer groups for the
 * music channel and for newly created sound channels, whether a music channel is made and how many
 * sound channels to keep, master volumes for music and sound, and defaults for volume, pitch,
 * queue behaviour and music looping.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundSettings : ScriptableObject
{
    [Header("Mix groups (Opcional)")]
    [Tooltip("Audio Mixer Group para el Canal de la Música.\nCrea un AudioMixer y configuralo en Unity. Dentro de la configuración podras crear 'AudioMixerGroups'.\n Asignalos con el boton a la derecha")]
    [SerializeField]
    public AudioMixerGroup MusicMixerGroup;
    [Tooltip("Audio Mixer Group para los canales NUEVOS de Sonido (Si se encuentra un audio source ya creado, se respeta su Mixer Group).\nCrea un AudioMixer y configuralo en Unity. Dentro de la configuración podras crear 'AudioMixerGroups'.\n Asignalos con el boton a la derecha")]
    [SerializeField]
    public AudioMixerGroup NewSoundMixerGroup;

    [Header("Inicialización")]
    [Tooltip("Creamos canal de Musica?")]
    [SerializeField]
    public bool MusicChannel = true;
    [Tooltip("Cuantos canales de Sonidos debemos tener?\nSe crearan canales o destruiran si fuera necesario para llegar a este número.\n Se respetaran los AudioSources y su configuración creados como hijos de este objeto")]
    [SerializeField]
    public int NumberOfSoundChannels = 5;

    [Header("Master Volume")]
    [Tooltip("TODA música del juego se multiplica por este número")]
    [Range(0f, 1f)]
    [SerializeField]
    public float masterMusicVolume = 1f;
    [Tooltip("TODO sonido del juego se multiplica por este número")]
    [Range(0f, 1f)]
    [SerializeField]
    public float masterSoundVolume = 1f;

    [Header("Valores por defecto")]
    [Tooltip("Volumen por defecto")]
    [Range(0f, 1f)]
    public float defaultVolume = 1f;
    [Tooltip("Pitch por defecto")]
    [Range(-3f, 3f)]
    public float defaultPitch = 1f;
    [Tooltip("Comportamiento de Cola por defecto.\n¿Que ocurre cuando se va a reproducir un sonido y todos los canales estan llenos?")]
    public QueueBehaviour_default defaultQueueBehaviour = QueueBehaviour_default.NoQueue;
    [Tooltip("¿Debe la musica hacer loop por defecto?")]
    public bool defaultMusicLoop = true;
}
