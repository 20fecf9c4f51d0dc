/*
 * Base of the game scene's controller. Holds the scene's GameController as `i`, finishes the level
 * (marks the session finished, saves it and hands it to GameFlow, which merges or discards it),
 * and after the win panel leaves the level as the game behaviour says: next level, restart or
 * back to the menu. Also shows the rate popup once when it is due, and takes the back button to
 * the menu when no popup is open.
 */
using System;
using UnityEngine;

public abstract class GameController_Template : MonoBehaviour
{
    public static GameController i;

    [SerializeField] int RatePopUp_AfterLevels = 5;
    [SerializeField] string RatePopUp_Alias = "RatePopUp";

    public bool ThisLevelHadRate;

    // The session LevelFinished handed to GameFlow; Post_LevelFinished decides by it.
    LevelSession finishedSession;

    public LevelSession currentSession
    {
        get { return GameFlow_Template.i.CurrentSession; }
    }

    LevelSession lastSession
    {
        get { return finishedSession != null ? finishedSession : currentSession; }
    }

    protected virtual void Awake()
    {
        i = this as GameController;
    }

    protected virtual void OnEnable()
    {
        GameFlow_Template.i.OnAndroidBackButtonPress += OnBackButton;
    }

    protected virtual void OnDisable()
    {
        if (GameFlow_Template.i != null)
        {
            GameFlow_Template.i.OnAndroidBackButtonPress -= OnBackButton;
        }
    }

    protected virtual void Start()
    {
        ThisLevelHadRate = currentSession.RatePopUpOnThisLevel;
    }

    void OnDestroy()
    {
        if (i == this)
        {
            i = null;
        }
    }

    void OnBackButton(bool popUpActive)
    {
        if (!popUpActive && GameFlow_Template.i.GB_BackButtonTakesToMenu)
        {
            PlayerBackToMenu();
        }
    }

    public virtual void PlayerBackToMenu()
    {
        GameFlow gf = GameFlow_Template.i;
        // A session BackToMenu finishes (not kept) is a level given up: it must not count as won.
        if (!gf.GB_SessionPersists || gf.GB_BackFromGameDiscardsSession)
            gf.CurrentSession.PlayerCannotWin = true;
        gf.BackToMenu(gf.GB_BackFromGameDiscardsSession);
    }

    public virtual void LevelFinished()
    {
        GameFlow gf = GameFlow_Template.i;
        finishedSession = gf.CurrentSession;
        finishedSession.FinishedSession = true;
        finishedSession.LevelFinished = DateTime.Now;
        finishedSession.Save();
        bool discard = !finishedSession.PlayerWon() && gf.GB_MergeWhenLoseBehaviour == MergeWhenLoseGameBehaviourEnum.DiscardSessionBenefits;
        gf.FinishSession(discard);
    }

    public virtual void Post_LevelFinished()
    {
        GameFlow gf = GameFlow_Template.i;
        LevelSession s = lastSession;
        if (s.PlayerWon())
        {
            if (!gf.GB_UseLevelsMenu)
            {
                if (gf.GB_WinGameBehaviour == WinGameBehaviourEnum.ContinueToNextLevel)
                    PlayerWon_NoLevelsMenu_GoToNextLevel();
                else
                    PlayerWon_NoLevelsMenu_BackToMenu();
                return;
            }
            WinGameBehaviourMenuLevelsEnum b = gf.GB_WinGameBehaviourMenuLevels;
            if (b == WinGameBehaviourMenuLevelsEnum.ContinueToNextLevel
                || (b == WinGameBehaviourMenuLevelsEnum.ContinueUntilTileCompleted && !s.LastLevelOnTile))
                PlayerWon_LevelsMenu_GoToNextLevel();
            else
                PlayerWon_LevelsMenu_BackToMenu();
            return;
        }

        bool restart = gf.GB_LoseGameBehaviour == LoseGameBehaviourEnum.RestartLevel;
        if (!gf.GB_UseLevelsMenu)
        {
            if (restart) PlayerLost_NoLevelsMenu_RestartLevel();
            else PlayerLost_NoLevelsMenu_BackToMenu();
        }
        else
        {
            if (restart) PlayerLost_LevelsMenu_RestartLevel();
            else PlayerLost_LevelsMenu_BackToMenu();
        }
    }

    protected virtual void PlayerWon_NoLevelsMenu_GoToNextLevel()
    {
        GameFlow_Template.i.GoToGame();
    }

    protected virtual void PlayerWon_NoLevelsMenu_BackToMenu()
    {
        GameFlow_Template.i.BackToMenu();
    }

    protected virtual void PlayerWon_LevelsMenu_GoToNextLevel()
    {
        GameFlow_Template.i.GoToGame();
    }

    protected virtual void PlayerWon_LevelsMenu_BackToMenu()
    {
        GameFlow_Template.i.BackToLevelsMenu();
    }

    protected virtual void PlayerLost_NoLevelsMenu_BackToMenu()
    {
        GameFlow_Template.i.BackToMenu();
    }

    protected virtual void PlayerLost_NoLevelsMenu_RestartLevel()
    {
        GameFlow_Template.i.GoToGame(lastSession.Parameters.ID);
    }

    protected virtual void PlayerLost_LevelsMenu_BackToMenu()
    {
        GameFlow_Template.i.BackToLevelsMenu();
    }

    protected virtual void PlayerLost_LevelsMenu_RestartLevel()
    {
        GameFlow_Template.i.GoToGame(lastSession.Parameters.ID);
    }

    /// <summary>
    /// True when this level shows (or showed) the rate popup. It is due once, after
    /// RatePopUp_AfterLevels distinct levels are beaten; its yes opens the store page.
    /// </summary>
    public bool CheckRatePopup(bool ShowPopUp = true)
    {
        if (ThisLevelHadRate)
            return true;

        Profile p = GameFlow_Template.i.Profile;
        if (p.RatePopUpSeen || p.GetHistory_DistinctLevelsCompleted(GameFlow_Template.i.GB_LevelWonThreshold) < RatePopUp_AfterLevels)
            return false;

        if (ShowPopUp)
        {
            p.RatePopUpSeen = true;
            p.Save();
            currentSession.RatePopUpOnThisLevel = true;
            PopUp_Template.ShowPopUp(RatePopUp_Alias, r =>
            {
                if (r == PopUpResponse.Yes)
                    Application.OpenURL(Linker_Template.i.AndroidBrowserURL);
            });
        }
        return true;
    }
}
