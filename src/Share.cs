/*
 * Shares the game through the platform share sheet, either as text or with a screenshot. Each path
 * reports a SHARE condition to the quest manager, builds localized text that carries the Android
 * link from Linker_Template, and hands off to Share_Template. It then logs an analytics event when
 * analytics is present.
 */
using UnityEngine;


public class Share : Share_Template
{

	public void ShareTEXT()
    {
		DoShareTEXT();
    }

	public static void DoShareTEXT()
    {

		if(QuestManager_Template.i != null)
        {
			QuestManager_Template.i.ValidateAllConditions("SHARE");
		}

		string ANDROID_URL = Linker_Template.i.AndroidBrowserURL;
		string GAME_NAME = Localization.Translate("<GAME_NAME>");
		string text_to_share = Localization.Translate("<SHARE_TEXT>", GAME_NAME, ANDROID_URL);

		Share_Template.Share(GAME_NAME, GAME_NAME, text_to_share);

		if (Analytics_Template.i != null)
		{
			Analytics_Template.i.Share_URL();
		}
	}

    /// <summary>
    /// While the share tutorial is running, sharing is passed as the FinishTutorial callback;
    /// otherwise, or when no such tutorial exists, it shares at once.
    /// </summary>
    public void ShareText_Tutorial()
    {
        Tutorial tut = Tutorial.GetTutorial("ShareTutorial");
        if (tut != null)
        {
            if (tut.isActive)
            {
                tut.FinishTutorial(ShareTEXT);
            }
            else
            {
                ShareTEXT();
            }
        }
        else
        {
            ShareTEXT();
        }
    }

    public void ShareWithSCREENSHOT()
    {
		DoShareWithSCREENSHOT();
    }

	public static void DoShareWithSCREENSHOT()
    {
		// ShareScreenshot needs an instance to run its coroutine, so a scene Share is looked up;
		// without one nothing happens, not even the quest or analytics calls.
		Share Instance = FindObjectOfType<Share>();
		if (Instance == null) return;

		if (QuestManager_Template.i != null)
		{
			QuestManager_Template.i.ValidateAllConditions("SHARE");
		}

		// Left null, so no objects are hidden or shown for the capture.
		GameObject[] DeactivateObjects = null;
		GameObject[] ActiveObjects = null;

		string ANDROID_URL = string.Empty;
		if (Linker_Template.i != null)
		{
			ANDROID_URL = Linker_Template.i.AndroidBrowserURL;
		}

		string GAME_NAME = Localization.Translate("<GAME_NAME>");
		string text_to_share = Localization.Translate("<SHARE_TEXT_SS>", ANDROID_URL);

		Instance.ShareScreenshot(DeactivateObjects, ActiveObjects, GAME_NAME, GAME_NAME, text_to_share);

		if(Analytics_Template.i != null)
        {
			Analytics_Template.i.Share_Screenshot();
        }
	}

}
