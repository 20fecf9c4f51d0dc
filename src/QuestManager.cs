/*
 * Concrete quest manager: it reports whether a completed quest is still waiting to be collected,
 * pays a collected quest's Reward into the "Money" currency, and maps each condition type string
 * to a builder of ValidateParameters. The builders read the profile, the current session or the
 * selected language when they are invoked. Validate_NoParameter in the condition template looks up
 * a builder by the condition's Type and invokes it at once, so the values match the moment of
 * validation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestManager: QuestManager_Template {
    
	public QuestManager(): base(){ 


    }

    public bool isANYQuestReadyToCollect(){
        // Find returns the first quest that is completed but not yet collected, or null, so an
        // empty CompletedQuest list gives false.
        if (CompletedQuest.Find(x => x.isCompleted && !x.isCollected) != null)
        {
            return true;
        }
        return false;
    }

    #region overridable methods
    protected override string LevelsQuest{
        get{ return "LEVELSQUEST"; }
    }

        // <returns>The default Quest list defined in the games conditions.</returns>
    public override List<Quest> GenerateDefaultListOfQuest(){
        return base.GenerateDefaultListOfQuest();
    }

        // <returns>The levels menu quests first in QuestSet.</returns>
    public override Quest FirstLevelsMenuQuest(){
        return base.FirstLevelsMenuQuest();
    }

        protected override void QuestCollected(Quest quest)
        {
            Trace.Log("QM: Quest Collected! "+quest.Type+"("+quest.ID+") => +"+quest.Reward);
                    // The button-click check runs first so that the button's position is read only
                    // when a button was recorded; with no recorded button, useAnim is false and
                    // the origin stays null.
                    bool useAnim = QuestManager_Template.LastQuestButtonClickedByPlayer != null;
                    Vector3? origin = useAnim ? QuestManager_Template.LastQuestButtonClickedByPlayer.position : (Vector3?)null;
                    // The quest's Reward is passed as the amount for the "Money" currency,
                    // together with the animation flag and origin worked out above.
                    CurrencyManager_Template.i.AddCurrency_UpdateUIAnimate("Money", quest.Reward, useAnim, origin, null, "singlecoin");
        }

        public override ValidateParameterHandler GetParametersOfType(string type)
        {
            // The case labels must match the Type string each condition carries, because
            // Validate_NoParameter passes that Type here. The condition types that
            // QuestProfile.AddCondition accepts are also the keys used here.
            switch (type)
            {
            	case "LEVELS":    return new ValidateParameterHandler(LevelsParameters);
                case "TILE":    return new ValidateParameterHandler(PageParameters);
                case "HINT":  return new ValidateParameterHandler(HintParameters);
                case "SHARE":  return new ValidateParameterHandler(ShareParameters);
                case "SHOP":  return new ValidateParameterHandler(ShopParameters);
                case "PLAY":  return new ValidateParameterHandler(PlayParameters);
                case "RUSH": return new ValidateParameterHandler(RushParameters);
                case "FLASH": return new ValidateParameterHandler(FlashParameters);
                case "SUPERFLASH": return new ValidateParameterHandler(SuperFlashParameters);
                case "HIDDEN": return new ValidateParameterHandler(HiddenParameters);
                case "NOHINTLEVELS": return new ValidateParameterHandler(NoHintLevelsParameters);
                case "2LANGLEVELS": return new ValidateParameterHandler(twoLanguagesLevelsParameters);
                case "3LANGLEVELS": return new ValidateParameterHandler(twoLanguagesLevelsParameters);
            }
            // An unmatched type only logs an error and hands back null instead of a handler.
            Trace.LogError("QM: No encuentro el tipo de PARAMETRO!");

            return null;
        }

        #endregion

    ValidateParameters StarsParameters(){
        ValidateParameters vp = new ValidateParameters();
        vp.ParameterInt1 = GameFlow_Template.i.Profile.GetHistory_DistinctLevelsCompleted(GameFlow_Template.i.GB_LevelWonThreshold);
        return vp;
    }

        ValidateParameters MoneyParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterInt1 = CurrencyManager_Template.i.GetCurrency("Money");
            return vp;
        }

        /// <summary>
        /// ParameterInt1 is the number of distinct levels completed, as counted by the profile with
        /// GB_LevelWonThreshold, and ParameterBool1 is set to true.
        /// </summary>
        ValidateParameters LevelsParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterBool1 = true;
            vp.ParameterInt1 = GameFlow_Template.i.Profile.GetHistory_DistinctLevelsCompleted(GameFlow_Template.i.GB_LevelWonThreshold);
            return vp;
        }

        /// <summary>
        /// The current session is read directly, so this builder may only be used while
        /// GameFlow_Template.i.CurrentSession is set. ParameterInt1 is that session's level ID and
        /// ParameterBool1 is whether the player won it.
        /// </summary>
        ValidateParameters PageParameters(){
            ValidateParameters vp = new ValidateParameters();
                vp.ParameterInt1 = GameFlow_Template.i.CurrentSession.Parameters.ID;
                vp.ParameterBool1 = GameFlow_Template.i.CurrentSession.PlayerWon();
            return vp;
        }

        /// <summary>
        /// This builder and the share, shop, flash, superflash and hidden builders carry no data
        /// beyond ParameterBool1 set to true.
        /// </summary>
        ValidateParameters HintParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterBool1 = true;
            return vp;
        }
        ValidateParameters ShareParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterBool1 = true;
            return vp;
        }

        ValidateParameters ShopParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterBool1 = true;
            return vp;
        }

  /// <summary>
  /// The play builder leaves every parameter at its default.
  /// </summary>
  ValidateParameters PlayParameters(){
            ValidateParameters vp = new ValidateParameters();
            return vp;
        }
        ValidateParameters RushParameters(){
            ValidateParameters vp = new ValidateParameters();
            // PlayerWon is read without a session check, so a session must exist.
            vp.ParameterBool1 = GameFlow_Template.i.CurrentSession.PlayerWon();
            return vp;
        }
        ValidateParameters FlashParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterBool1 = true;
            return vp;
        }
        ValidateParameters SuperFlashParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterBool1 = true;
            return vp;
        }
        ValidateParameters HiddenParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterBool1 = true;
            return vp;
        }

        /// <summary>
        /// Both flags start false and stay false when there is no GameFlow or no session. With a
        /// session, ParameterBool2 is true once any hint was taken and ParameterBool1 is the win
        /// flag. For example, HintsTaken 0 gives ParameterBool2 false, and HintsTaken 3 gives true.
        /// </summary>
        ValidateParameters NoHintLevelsParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterBool1 = false;
            vp.ParameterBool2 = false;
            if(GameFlow_Template.i!=null && GameFlow_Template.i.CurrentSession!=null){
                vp.ParameterBool2 = ! (GameFlow_Template.i.CurrentSession.HintsTaken == 0);
                vp.ParameterBool1 = GameFlow_Template.i.CurrentSession.PlayerWon();
            }
            return vp;
        }

        ValidateParameters twoLanguagesLevelsParameters(){
            ValidateParameters vp = new ValidateParameters();
            vp.ParameterBool1 = false;
            // Only the first short code returned for the selected language is kept. This is set
            // even without a session, while the win flag stays false in that case.
            vp.ParameterString1 = Localization.LanguageShortCodes(Localization.SelectedLanguage) [0] ;
            if(GameFlow_Template.i!=null && GameFlow_Template.i.CurrentSession!=null){
                vp.ParameterBool1 = GameFlow_Template.i.CurrentSession.PlayerWon();
            }
            return vp;
        }
}
