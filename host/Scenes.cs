// The host's scenes and prefabs, in the order of the build settings: Splash (GameFlow, its settings
// assets and the lasting managers), Loading, Menu and Game (GameScene.cs).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Scenes
{
    public const string Splash = "Splash";
    public static readonly (string code, SystemLanguage language)[] Languages = { ("EN", SystemLanguage.English), ("ES", SystemLanguage.Spanish),
        ("FR", SystemLanguage.French), ("DE", SystemLanguage.German), ("PT", SystemLanguage.Portuguese), ("RU", SystemLanguage.Russian) };

    public static void Register()
    {
        SceneManager.RegisterScene(Splash, BuildSplash);
        SceneManager.RegisterScene("Loading", BuildLoading);
        SceneManager.RegisterScene("Menu", BuildMenu);
        SceneManager.RegisterScene("Game", GameScene.Build);
        RegisterPrefabs();
    }

    static GameObject Prefab(string path)
    {
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), typeof(RectTransform));
        Resources.RegisterPrefab(path, go);
        return go;
    }

    static void RegisterPrefabs()
    {
        // PopUpPrefabs/PopUpObject: the standard popup that PopUp_Template pools.
        GameObject popUp = Prefab("PopUpPrefabs/PopUpObject");
        PopUpObject obj = popUp.AddComponent<PopUpObject>();
        GameObject main = UI.Obj("MainPanel", popUp.transform, false);
        TButton background = UI.Button("Background", main.transform);
        PersistentCall.Wire(background, obj, "ButtonOutside");
        GameObject title = UI.Obj("TitlePanel", main.transform);
        GameObject content = UI.Obj("ContentPanel", main.transform);
        GameObject yesNo = UI.Obj("YesNoPanel", main.transform);
        GameObject ok = UI.Obj("OkPanel", main.transform);
        TButton yes = UI.Button("YesButton", yesNo.transform), no = UI.Button("NoButton", yesNo.transform), okButton = UI.Button("OkButton", ok.transform);
        PersistentCall.Wire(yes, obj, "ButtonYes");
        PersistentCall.Wire(no, obj, "ButtonNo");
        PersistentCall.Wire(okButton, obj, "ButtonOK");
        UI.Set(obj, "MainPanel", main);
        UI.Set(obj, "BackgroundPanel", background.gameObject);
        UI.Set(obj, "YesNoPanel", yesNo);
        UI.Set(obj, "OkPanel", ok);
        UI.Set(obj, "_TitlePanel", title);
        UI.Set(obj, "_TitleText", UI.Label("Title", title.transform));
        UI.Set(obj, "_ContentPanel", content);
        UI.Set(obj, "_ContentText", UI.Label("Content", content.transform));
        UI.Set(obj, "_ContentImage", UI.Img("ContentImage", content.transform));
        UI.Set(obj, "_YesText", UI.Label("Text", yes.transform));
        UI.Set(obj, "_NoText", UI.Label("Text", no.transform));
        UI.Set(obj, "_OkText", UI.Label("Text", okButton.transform));

        // ToastDefaultPrefab: a toast is a panel with its text.
        GameObject toast = Prefab("ToastDefaultPrefab");
        toast.AddComponent<Image>().sprite = UI.Sprite("toast");
        UI.Label("Text", toast.transform);

        // singlecoin: one flying coin of ParticleManager.
        Prefab("singlecoin").AddComponent<Image>().sprite = UI.Sprite("coin");
    }

    static Canvas Canvas(string name)
    {
        GameObject go = UI.Obj(name);
        return go.AddComponent<Canvas>();
    }

    static void BuildSplash()
    {
        // The lasting managers come first: GameFlow's start calls them.
        GameObject sound = UI.Obj("SoundSystem");
        SoundStore store = UI.Add<SoundStore>(sound, ("SoundStoreSettings_Object", Resources.Load<SoundStoreSettings>("SoundStoreSettings")));
        UI.Add<SoundSystem>(sound, ("Settings", Resources.Load<SoundSettings>("SoundSettings")), ("Store", store));
        UI.Obj("CurrencyManager").AddComponent<CurrencyManager>();
        UI.Obj("IAPManager").AddComponent<IAPManager>();
        UI.Obj("AdManager").AddComponent<AdManager_Template>();
        UI.Obj("Analytics").AddComponent<Analytics>();
        UI.Obj("RemoteConfig").AddComponent<RemoteConfigManager>();
        Canvas particles = Canvas("ParticlesCanvas");
        UI.Add<ParticleManager>(particles.gameObject, ("CoinPrefabs", new List<GameObject> { Resources.Load<GameObject>("singlecoin") }));

        Canvas popUpCanvas = Canvas("PopUp");
        PopUp popUp = popUpCanvas.gameObject.AddComponent<PopUp>();
        GameScene.BuildAdvancedPopUps(popUp);

        Canvas canvas = Canvas("SplashCanvas");
        GameObject logo = UI.Img("SplashLogo", canvas.transform, "splash").gameObject;
        UI.Add<Canvas_Template>(canvas.gameObject, ("SplashAnimator", UI.Animator(logo, ("Splash", 1.5f, null))));

        UI.Add<GameFlow>(UI.Obj("GameFlow"),
            ("GameBehaviourSettings", Resources.Load<GameBehaviour>("GameBehaviour")),
            ("LocalizationConfigs", Resources.Load<LocalizationPrefs>("LocalizationPrefs")),
            ("LocalizationCSV", Resources.Load<TextAsset>("Localization_Template")),
            ("LocalizationCSV_Child", Resources.Load<TextAsset>("Localization_Child")),
            ("ToastSettings", Resources.Load<ToastSettings>("ToastSettings")),
            ("PopUpSettings", Resources.Load<PopUpSettings>("PopUpSettings")),
            ("PopUpI", popUp));
    }

    static void BuildLoading()
    {
        Canvas canvas = Canvas("LoadingCanvas");
        GameObject panel = UI.Obj("LoadingPanel", canvas.transform);
        UI.Img("LoadingBackground", panel.transform, "loading");
        UI.Add<LoadingScreenManager>(canvas.gameObject, ("LoadingPanel", panel));
    }

    static void BuildMenu()
    {
        Canvas canvas = Canvas("MenuCanvas");
        MenuController_Template menu = canvas.gameObject.AddComponent<MenuController_Template>();
        // The title follows the language (one blank sprite a language), with its twinkling stars.
        GameObject title = UI.Img("Title", canvas.transform, "title").gameObject;
        title.SetActive(false);
        var titles = new LocalizationImageSwitcher_Dictionary();
        foreach (var (code, language) in Languages) titles.Add(language, UI.Sprite("title_" + language));
        UI.Add<LocalizationImageSwitcher>(title, ("Images", titles));
        for (int i = 0; i < 3; i++)
        {
            GameObject star = UI.Img("Star" + i, title.transform, "star").gameObject;
            Animator a = star.AddComponent<Animator>();
            foreach (string parameter in new[] { "giggle", "scale", "shine" })
                for (int v = 1; v <= 3; v++) a.AddClip(parameter + v, 1, null, parameter + "=" + v);
            UI.Add<StarAnimatorController>(star, ("myAnimator", a), ("steps", new List<float> { -.5f, .5f }), ("speedMin", .5f));
        }
        title.SetActive(true);
        UI.Obj("Version", canvas.transform).AddComponent<VersionCode>();
        UI.Button("PlayButton", canvas.transform, menu.Play, "<PLAY>");
        GameObject money = UI.Obj("Money", canvas.transform);
        UI.Img("CoinIcon", money.transform, "coin");
        UI.Add<CurrencyUI>(money, ("Currency", "Money"), ("AmountText", UI.Label("Amount", money.transform)));
    }
}
