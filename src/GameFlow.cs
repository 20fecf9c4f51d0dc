/*
 * The game's GameFlow: its scene names, the image dictionary asset, the start of a new profile
 * (it takes over the old game's progress), the game's own start, the profile's adaptation to a
 * new version, the testing instance, and a reminder notification scheduled while the player is
 * away (if the player has notifications on) and cancelled on return.
 */
using System;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Enums;
using UnityEngine;

public class GameFlow : GameFlow_Template
{
    [Header("Imágenes")]
    [SerializeField] ImageDicctionary imageDictionary;

    [Header("Notificaciones")]
    [SerializeField] float ReminderAfterHours = 24f;
    [SerializeField] Color ReminderColor = Color.white;
    int reminderId = -1;

    public override string splashSceneName { get { return "Splash"; } }
    public override string menuSceneName { get { return "Menu"; } }
    public override string loadingSceneName { get { return "Loading"; } }
    public override string levelsMenuSceneName { get { return "LevelsMenu"; } }
    public override string IAPMarketScene { get { return "IAPMarket"; } }
    public override string gameSceneName { get { return "Game"; } }

    /// <summary>
    /// El asset ImageDicctionary (Resources/ImageDictionary si no se asignó en la scene).
    /// </summary>
    public ImageDicctionary Image_Dictionary
    {
        get
        {
            if (imageDictionary == null)
                imageDictionary = Resources.Load<ImageDicctionary>("ImageDictionary");
            return imageDictionary;
        }
    }

    protected override void FirstInit()
    {
        Trace.Log("GF: Nuevo perfil, adaptando el progreso del juego anterior...");
        Profile.Adapt_Old2Images();
        Profile.Save();
    }

    protected override void Initialize(Action ReadyToChangeToMenu)
    {
        // Copia/abre la base de datos de niveles y deja el diccionario de imágenes listo.
        Trace.Log("GF: " + NumberOfLevels + " niveles en la base de datos, diccionario: " + Image_Dictionary.name);
        // El gestor de misiones escucha los eventos de GameFlow desde el inicio.
        new QuestManager();
        ReadyToChangeToMenu();
    }

    protected override void AdaptGame(int version)
    {
        // Cada versión trae su base de datos: la lista de niveles aleatorios del final del juego se rehace con ella.
        Trace.Log("GF: Adaptando el juego a la versión " + version);
        Profile.RegenerateRandomLevelsList();
    }

    protected override void ThisInstanceIsTest()
    {
        CurrentSession = new LevelSession(false);
        GameController gc = FindObjectOfType<GameController>();
        if (gc != null)
            CurrentSession.StartSession(gc.TestLevel);
    }

    protected override void InitializeNotifications()
    {
        // El jugador volvió: se quita el recordatorio que quedó de la última vez.
        NotificationManager.CancelAll();
        reminderId = -1;
    }

    protected override void ScheduleNotificaions()
    {
        UnScheduleNotifications();
        if (Profile == null || !Profile.Settings.UseNotifications) return;

        reminderId = NotificationManager.SendWithAppIcon(TimeSpan.FromHours(ReminderAfterHours),
            Localization.Translate("<GAME_NAME>"), Localization.Translate("<NOTIFICATION_TEXT>"),
            ReminderColor, NotificationIcon.Bell);
    }

    protected override void UnScheduleNotifications()
    {
        if (reminderId < 0) return;
        NotificationManager.Cancel(reminderId);
        reminderId = -1;
    }
}
