/*
 * The scene changes of GameFlow_Template: leaving the splash for the menu, changing scene with or
 * without the loading screen, starting (or resuming) the session of a level and opening its scene,
 * and running the notification hooks of the game.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract partial class GameFlow_Template
{
    /// <summary>
    /// Se llama cuando la Splash terminó (Canvas_Template.ChangeToMenu): pasa al Menú.
    /// </summary>
    void FinishSplash()
    {
        Trace.Log("GF: Splash terminada, cambiando al Menú...");
        ChangeScene(menuSceneName, SplashToMenu_LoadingScreen);
    }

    /// <summary>
    /// Cambia de scene con pantalla de carga, de forma síncrona o asíncrona. El callback se llama al cambiar de scene.
    /// </summary>
    public void ChangeScene(string SceneName, LoadingMode mode, Action callback = null)
    {
        Trace.Log("GF: ChangeScene -> " + SceneName + " (" + mode + ")");
        if (mode == LoadingMode.LoadingScreen)
        {
            ChangeSceneWithLoadingScreen(SceneName, callback);
            return;
        }
        unicoCallback = callback;
        if (mode == LoadingMode.Sync)
            SceneManager.LoadScene(SceneName);
        else
            SceneManager.LoadSceneAsync(SceneName);
    }

    /// <summary>
    /// Inicia la sesión del nivel (o retoma la sesión en curso de ese mismo nivel) y abre su scene.
    /// -2 lleva al Home (Menú) y -3 al Mapa, como dice el EndGame del Perfil.
    /// </summary>
    protected virtual void GoToGame_Internal(int level_id, bool showNewLevelsPopUp, int relativeLevel, int relativeTile, bool isLastLevelInTile)
    {
        if (level_id == -2)
        {
            ChangeScene(menuSceneName, GameToMenu_LoadingScreen);
            return;
        }
        if (level_id == -3)
        {
            ChangeScene(levelsMenuSceneName, MenuToGame_LoadingScreen);
            return;
        }

        LoadingMode mode = isGameScene ? GameToGame_LoadingScreen : (IsSplashScene ? SplashToGame_LoadingScreen : MenuToGame_LoadingScreen);
        bool inProgress = CurrentSession != null && !CurrentSession.NewSession && !CurrentSession.FinishedSession;

        if (inProgress && CurrentSession.Parameters.ID == level_id)
        {
            Trace.Log("GF: Retomando la sesión del nivel " + level_id);
        }
        else
        {
            if (inProgress)
            {
                // Otra partida a medias: se aborta.
                CurrentSession.PlayerCannotWin = true;
                SessionDiscard(GB_SaveAbortedLevelsOnHistory);
            }
            else
            {
                FinishSession();
            }
            CurrentSession.StartSession(level_id, relativeLevel, relativeTile, isLastLevelInTile, showNewLevelsPopUp);
            CurrentSession.Save();
        }

        ChangeScene(CurrentSession.Parameters.SceneName, mode);
    }

    #region Notifications
    protected abstract void InitializeNotifications();

    void FireOnInitializeNotifications()
    {
        InitializeNotifications();
    }
    void FireOnScheduleNotifications()
    {
        ScheduleNotificaions();
    }
    void FireOnUnScheduleNotification()
    {
        UnScheduleNotifications();
    }
    #endregion
}
