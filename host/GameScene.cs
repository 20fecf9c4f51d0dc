// The Game scene (keyboard, preview, pictures, buttons, quest screen, tutorials) and the four
// advanced popups of the persistent PopUp, set up as a scene file holds them: objects, components,
// serialized fields, and each button wired to the handler the code has.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class GameScene
{
    public static void Build()
    {
        Transform c = NewCanvas("Canvas", null);
        GameController gc = UI.Obj("GameController", c).AddComponent<GameController>();

        // The two pictures; tapping one shows it enlarged, tapping the enlarged one closes it.
        Transform pictures = UI.Obj("TwoImagesPanel", c).transform;
        GameObject previewGo = UI.Obj("ImagePreviewPanel", c);
        ImagePreviewPanel preview = previewGo.AddComponent<ImagePreviewPanel>();
        Image picture1 = UI.Button("Picture1", pictures, preview.OpenImage1).GetComponent<Image>();
        Image picture2 = UI.Button("Picture2", pictures, preview.OpenImage2).GetComponent<Image>();
        UI.Add<ImagesTwoImagesPanel>(pictures.gameObject, ("Image1", picture1), ("Image2", picture2));
        Fill(preview, ("BackPanel", Hide(UI.Button("PreviewBack", previewGo.transform, preview.CloseImages).gameObject)),
            ("previewImage1", BigPicture("BigPicture1", previewGo.transform, preview.CloseImages)),
            ("previewImage2", BigPicture("BigPicture2", previewGo.transform, preview.CloseImages)),
            ("Image1", picture1), ("Image2", picture2));

        // The boxes of the word and the keyboard, cloned from their templates by their controllers.
        GameObject boxes = UI.Obj("Preview", c);
        UI.Add<PreviewController>(boxes, ("BoxTemplate", Hide(UI.Button("BoxTemplate", boxes.transform).gameObject)), ("BoxesParent", boxes.transform));
        GameObject keyboard = UI.Obj("Keyboard", c);
        GameObject key = UI.Obj("KeyTemplate", keyboard.transform, false);
        SingleKeyUI keyUI = UI.Add<SingleKeyUI>(key, ("BackImg", UI.Img("Back", key.transform)), ("myButton", key.AddComponent<TButton>()), ("myImageRT", key.transform));
        UI.Add<KeyBoardController>(keyboard, ("KeyTemplate", keyUI), ("KeysParent", keyboard.transform));

        // The letters flying between keys and boxes.
        Transform flying = UI.Obj("FlyingKeys", c).transform;
        var particles = new List<(string, object)> { ("keys_AnimationTime", .5f), ("particleKey_pool_spawnTo", flying),
            ("keys_AnimationCurveX", AnimationCurve.Linear(0, 0, 1, 1)), ("keys_AnimationCurveY", AnimationCurve.EaseInOut(0, 0, 1, 1)) };
        foreach (string color in new[] { "Green", "Pink", "Orange", "Blue", "Grey" })
        {
            GameObject p = UI.Obj("FlyingKey" + color, flying, false);
            particles.Add(("particleKey_pool_original_" + color, UI.Add<KeyParticle>(p, ("myImage", p.AddComponent<Image>()))));
            particles.Add(("particleKey_pool_" + color, new List<KeyParticle>()));
        }
        UI.Add<GameParticles>(UI.Obj("GameParticles", c), particles.ToArray());

        // The quest screen, its button and the top and bottom bars.
        GameObject questsGo = UI.Obj("QuestUIManager", c);
        QuestUIManager quests = questsGo.AddComponent<QuestUIManager>();
        Transform top = UI.Obj("TopBar", c).transform;
        UI.Button("BackButton", top, gc.PlayerBackToMenu);
        Text money = UI.Label("Money", top, "0");
        UI.Add<CurrencyUI>(money.gameObject, ("Currency", "Money"), ("AmountText", money));
        RectTransform questButton = RT(UI.Button("QuestButton", top, quests.Open));
        UI.Button("SettingsButton", top, gc.OpenSettingsPanel);
        Transform bottom = UI.Obj("BottomBar", c).transform;
        TButton hint = UI.Button("HintButton", bottom, gc.GiveHint);
        UI.Add<HintButtonBlinker>(hint.gameObject, ("myTButton", hint),
            ("BlinkingAnim", UI.Img("HintBlinking", hint.transform, "hint_blinking").gameObject.AddComponent<Animator>()),
            ("NotBlinkingAnim", UI.Img("HintStill", hint.transform, "hint_still").gameObject.AddComponent<Animator>()));
        UI.Button("ShareButton", bottom, () => IAPManager_Template.i.Purchase(IAPIds.FBShare));
        TButton screenshot = UI.Button("ShareScreenshotButton", bottom);
        Share share = screenshot.gameObject.AddComponent<Share>();
        screenshot.OnClick += share.ShareWithSCREENSHOT;

        GameObject panel = UI.Obj("QuestPanel", questsGo.transform);
        UI.Loc("Title", panel.transform, "<QUESTS>");
        GameObject slate = UI.Obj("QuestSlate", UI.Obj("QuestList", panel.transform).transform);
        QuestSlate_Template slateUI = UI.Add<QuestSlate_Template>(slate, ("Title", UI.Label("Title", slate.transform)),
            ("Description", UI.Label("Description", slate.transform)), ("Progress", UI.Label("Progress", slate.transform)),
            ("CollectButton", UI.Button("CollectButton", slate.transform, null, "<COLLECT>")));
        UI.Button("CloseQuestsButton", panel.transform, quests.Close);
        RectTransform arrowStart = RT(UI.Obj("QuestArrowStart", panel.transform).transform);
        Fill(quests, ("Panel", panel), ("SlateTemplate", slateUI), ("TutorialArrowStart", arrowStart));

        // What the end of a level shows.
        GameObject confetti = Hide(UI.Img("Confetti", c, "confetti").gameObject);
        Fill(gc, ("PreviewEmptySprite", UI.Sprite("empty_box")), ("ConffetiGO", confetti),
            ("PlayerBlocker", Hide(UI.Img("PlayerBlocker", c, "blocker").gameObject)),
            ("Conffeti1", UI.Obj("Confetti1", confetti.transform).AddComponent<ParticleSystem>()),
            ("Conffeti2", UI.Obj("Confetti2", confetti.transform).AddComponent<ParticleSystem>()),
            ("Conffeti3", UI.Obj("Confetti3", confetti.transform).AddComponent<ParticleSystem>()));

        // The tutorials, found by name: one form a screen orientation, and the share tutorial.
        GameObject manager = UI.Obj("TutorialManager", c);
        manager.AddComponent<TutorialManager>();
        manager.AddComponent<testTut>();
        Transform tutorials = UI.Obj("Tutorials", c).transform;
        foreach (string o in new[] { "_Portrait", "_Landscape" })
        {
            MakeTutorial(tutorials, "Tutorial0" + o, "<TUTORIAL_0>", RT(pictures), null, true);
            MakeTutorial(tutorials, "Tutorial1" + o, "<TUTORIAL_1>", RT(keyboard.transform), null, true);
            MakeTutorial(tutorials, "TutorialHint" + o, "<TUTORIAL_HINT>", RT(hint), RT(hint), false);
            MakeTutorial(tutorials, "TutorialQuest1" + o, "<TUTORIAL_QUEST1>", questButton, questButton, false);
            MakeTutorial(tutorials, "TutorialQuest2" + o, "<TUTORIAL_QUEST2>", null, arrowStart, false);
        }
        Transform shareFocus = MakeTutorial(tutorials, "ShareTutorial", "<TUTORIAL_SHARE>", null, null, true);
        UI.Button("TutorialShareButton", shareFocus, share.ShareText_Tutorial, "<SHARE>");
    }

    public static void BuildAdvancedPopUps(PopUp popUp)
    {
        Transform c = NewCanvas("AdvancedPopUps", popUp.transform);
        var popUps = new AdvancedPopUpDictionary();

        // The win panel, with the rewarded video offer inside it.
        Transform p = PopUpPanel(c, "WinPanelPopUp", "<LEVEL_COMPLETED>", out Template_Animation_UIPanel animation);
        WinPanelPopUp win = p.parent.gameObject.AddComponent<WinPanelPopUp>();
        TButton next = UI.Button("ContinueButton", p, win.ContinueClicked, "<CONTINUE>");
        next.myAnimator = next.gameObject.AddComponent<Animator>();
        popUps.Add("WinPanelPopUp", Fill(win, ("myAnimator", animation), ("myButton", next),
            ("SCR_first_text", UI.Label("ScoreFirst", p)), ("SCR_rest_text", UI.Label("ScoreRest", p)),
            ("SCR_Reward", UI.Label("Score", p)), ("Coins_Reward", UI.Label("Coins", p)),
            ("RewardPopUp", Reward(UI.Obj("RewardPanel", p), null, win))));

        p = PopUpPanel(c, "RewardedPopUp", null, out animation);
        Reward_PopUp rewarded = Reward(p.parent.gameObject, animation, null);
        UI.Button("CloseButton", p, rewarded.ClosePopUp);
        popUps.Add("RewardedPopUp", rewarded);

        p = PopUpPanel(c, "SettingsPopUp", "<SETTINGS>", out animation);
        SettingsPanelController s = p.parent.gameObject.AddComponent<SettingsPanelController>();
        Transform audio = UI.Obj("Audio", p).transform;
        var languages = new SettignsLanguageDictionary_Image();
        Transform langs = UI.Obj("Languages", p).transform;
        foreach (var (code, language) in Scenes.Languages)
            languages.Add(language, UI.Button("Lang_" + code, langs, () => s.Button_ChangeLanguage(code)));
        TButton privacy = UI.Button("PrivacyButton", p, s.UpdateGDPR, "<PRIVACY>");
        UI.Add<Underline>(privacy.transform.Find("Label").gameObject, ("lineSprite", UI.Sprite("underline")));
        Transform notifications = UI.Obj("Notifications", p).transform;
        popUps.Add("SettingsPopUp", Fill(s, ("UI_Animator", animation), ("lang_Dict", languages),
            ("SoundObject", audio.gameObject), ("SoundOn_Active", Choice(audio, "SoundOn", "<SOUND>", s.Button_Sound, true)),
            ("SoundOff_Active", Choice(audio, "SoundOff", "<SOUND>", s.Button_Sound, false)),
            ("MusicObject", UI.Obj("MusicPage", p)), ("MusicOn_Active", Choice(audio, "MusicOn", "<MUSIC>", s.Button_Music, true)),
            ("MusicOff_Active", Choice(audio, "MusicOff", "<MUSIC>", s.Button_Music, false)),
            ("NotObject", notifications.gameObject), ("NotOn_Active", Choice(notifications, "NotificationsOn", "<NOTIFICATIONS>", s.Button_Not, true)),
            ("NotOff_Active", Choice(notifications, "NotificationsOff", "<NOTIFICATIONS>", s.Button_Not, false)),
            ("Privacy_GO", privacy.gameObject),
            ("Restore_Purchases_GO", UI.Button("RestoreButton", p, s.RestorePurchases, "<RESTORE>").gameObject)));
        UI.Button("CloseButton", p, s.ClosePopUp);

        p = PopUpPanel(c, "TiredAdsPopUp", "<TIRED_ADS_TITLE>", out animation);
        TiredAdsPopUp tired = p.parent.gameObject.AddComponent<TiredAdsPopUp>();
        UI.Loc("Text", p, "<TIRED_ADS_TEXT>");
        TButton buy = UI.Button("BuyButton", p, tired.ButtonClicked, "<BUY>");
        UI.Button("CloseButton", p, tired.ClosePopUp);
        popUps.Add("TiredAdsPopUp", Fill(tired, ("temp_animator", animation), ("ButtonTransform", buy.transform)));

        UI.Set(popUp, "AdvancedPopUp", popUps);
    }

    // A Reward_PopUp on go: its title, amount and CollectButton (Rewarded) with the spinner shown while the video loads.
    static Reward_PopUp Reward(GameObject go, Template_Animation_UIPanel animation, WinPanelPopUp win)
    {
        Transform p = animation != null ? go.transform.Find("Panel") : go.transform;
        Reward_PopUp r = go.AddComponent<Reward_PopUp>();
        Text title = UI.Loc("RewardTitle", p, "<FREE_COINS>");
        Text amount = UI.Label("RewardAmount", p);
        TButton collect = UI.Button("CollectButton", p, r.Rewarded, "<WATCH_VIDEO>");
        return Fill(r, ("temp_animator", animation), ("title", title), ("collectAmount", amount), ("collectButton", collect.transform),
            ("LoadingAnim", Hide(UI.Img("Loading", collect.transform, "loading").gameObject).transform),
            ("ButtonTextGO", collect.transform.Find("Label").gameObject),
            ("CollectButtonAnimator", collect.gameObject.AddComponent<Animator>()), ("winPanel", win));
    }

    // An inactive advanced popup under parent; its content goes on the returned Panel, which its
    // Template_Animation_UIPanel scales in and out.
    static Transform PopUpPanel(Transform parent, string alias, string titleKey, out Template_Animation_UIPanel animation)
    {
        GameObject go = UI.Obj(alias, parent, false);
        Transform panel = UI.Img("Panel", go.transform, "popup_panel").transform;
        animation = UI.Add<Template_Animation_UIPanel>(go, ("Panel", panel));
        if (titleKey != null) UI.Loc("Title", panel, titleKey);
        return panel;
    }

    // A settings button calling handler(value); returns its "Selected" mark, which the panel shows for the current choice.
    static GameObject Choice(Transform parent, string name, string labelKey, Action<bool> handler, bool value)
    {
        TButton b = UI.Button(name, parent, () => handler(value), labelKey);
        UI.Loc("State", b.transform, value ? "<ON>" : "<OFF>");
        return UI.Img("Selected", b.transform, "selected").gameObject;
    }

    // An enlarged picture: the animator's clips open and close it on the "active" parameter and tell it when they end.
    static TwoImagesSingleImage BigPicture(string name, Transform parent, UnityAction close)
    {
        GameObject go = Hide(UI.Button(name, parent, close).gameObject);
        Animator a = go.AddComponent<Animator>();
        a.AddClip("Open", .3f, "_animator_OpenAnimationFinished", "active=true");
        a.AddClip("Close", .3f, "_animator_CloseAnimationFinished", "active=false");
        return UI.Add<TwoImagesSingleImage>(go, ("myImage", go.GetComponent<Image>()), ("myAnimator", a));
    }

    // A tutorial named name: a focus over focusOn holding its message, an arrow pointing at arrowTo,
    // and a finish button FinishTutorial over a back panel. Returns the focus, where more of it goes.
    static Transform MakeTutorial(Transform parent, string name, string messageKey, RectTransform focusOn, RectTransform arrowTo, bool finish)
    {
        Transform t = UI.Obj(name, parent).transform;
        GameObject focus = UI.Img("Focus", t, "tutorial_focus").gameObject;
        UI.Loc("Message", focus.transform, messageKey);
        UI.Add<TutorialComponent_Focus>(focus, ("Focus_CG", focus.AddComponent<CanvasGroup>()), ("Focus_RT", focus.transform),
            ("_Target", new TutorialPosition { RectTransform = focusOn, Transform = focusOn }));
        if (arrowTo != null)
        {
            GameObject arrow = UI.Img("Arrow", t, "tutorial_arrow").gameObject;
            UI.Add<TutorialComponent_Arrow>(arrow, ("Arrow_CG", arrow.AddComponent<CanvasGroup>()), ("Arrow_RT", arrow.transform),
                ("InitialPos", Position(RT(UI.Obj("ArrowFrom", t).transform))), ("FinalPos", Position(arrowTo)));
        }
        if (finish)
        {
            GameObject go = UI.Obj("FinishPanel", t);
            TutorialComponent_FinishButton f = go.AddComponent<TutorialComponent_FinishButton>();
            TButton back = UI.Button("TutorialBack", go.transform, f.BackPanelClicked);
            TButton button = UI.Button("FinishTutorial", go.transform, f.FinishButton, "<OK>");
            Fill(f, ("Button", button.GetComponent<Image>()), ("canvasGroup", go.AddComponent<CanvasGroup>()),
                ("Button_RT", button.transform), ("Background_RT", back.transform));
        }
        t.gameObject.AddComponent<Tutorial>();
        return focus.transform;
    }

    static TutorialPosition_Animation Position(RectTransform rt)
    {
        return new TutorialPosition_Animation { RectTransform = rt, Transform = rt, Curve = AnimationCurve.EaseInOut(0, 0, 1, 1) };
    }

    static Transform NewCanvas(string name, Transform parent)
    {
        GameObject go = UI.Obj(name, parent);
        go.AddComponent<Canvas>();
        return go.transform;
    }

    static T Fill<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) UI.Set(target, field, value);
        return target;
    }

    static GameObject Hide(GameObject go) { go.SetActive(false); return go; }

    static RectTransform RT(Component c) { return (RectTransform)c.transform; }
}
