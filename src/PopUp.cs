/*
 * Concrete popup component that PopUp_Template finds with FindObjectOfType or adds to its pool
 * object; it only adds string constants shaped as advanced popup aliases.
 */
using UnityEngine;

public class PopUp : PopUp_Template
{
    public const string QUEST_ADV_POPUP = "QuestPopUp";
    public const string MARKET_ADV_POPUP = "MarketPopUp";
    public const string SETTINGS_ADV_POPUP = "SettingsPopUp";
    public const string DAILYGIFT_ADV_POPUP = "DailyGiftPopUp";
    public const string WINPANEL_ADV_POPUP = "WinPanelPopUp";
    public const string RECIEVE_COINS_ADV_POPUP = "RecieveCoinsPopUp";
    public const string TIRED_ADS_ADV_POPUP = "TiredAdsPopUp";
}
