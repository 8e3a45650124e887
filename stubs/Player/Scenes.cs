// The start program's scene list: what a Unity build's scene files would hold, one entry per
// SceneName in build order, with the root MonoBehaviours of each and, where a job needs it, what
// the scene file would set (see DESIGN.md, "Scenes, without scene files").
using System;
using System.Collections.Generic;
using System.Linq;
using JALNEDOR.Ad;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.ClearScenes();
        Add("Main", MainSetup, typeof(MainManager), typeof(ModelInfomation), typeof(AdReward), typeof(AdInterstitial),
            typeof(AdBanner), typeof(LocalNotificationController), typeof(GoogleAnalyticsManager), typeof(AdfurikunMovieNativeAdViewUtility));
        Add("Title", roots => { MenuButtons(roots, SceneName.FreeBattle, SceneName.Shop, SceneName.Setting); TitleSetup(roots); },
            typeof(TitleManager), typeof(SceneChangeButton), typeof(SceneChangeButton), typeof(SceneChangeButton));
        Add("Game", GameSetup, typeof(GameController));
        Add("FreeBattle", roots => { MenuButtons(roots, SceneName.Title); FreeBattleSetup(roots); }, typeof(FreeBattleManager), typeof(SceneChangeButton));
        Add("RacketSelect", RacketSelectSetup, typeof(RacketSelectManager));
        Add("Shop", roots => { MenuButtons(roots, SceneName.Title); ShopSetup(roots); }, typeof(ShopManager), typeof(SceneChangeButton));
        Add("Setting", roots => { MenuButtons(roots, SceneName.Title); SettingSetup(roots); }, typeof(SettingManager), typeof(SceneChangeButton));
        Add("Achievement", AchievementSetup, typeof(AchievementManager));
        Add("BattleBoard", null);
    }

    /// <summary>
    /// Registers a scene. In every scene a dialog (DialogOpenClose) holds its "Frame" and
    /// "Back Filter" children and starts hidden until it is opened, as the scene files keep them.
    /// </summary>
    static void Add(string name, Action<GameObject[]> setup, params Type[] roots)
    {
        Engine.RegisterScene(name, roots, objects =>
        {
            foreach (GameObject root in objects)
            {
                foreach (DialogOpenClose dialog in root.GetComponentsInChildren<DialogOpenClose>(true))
                {
                    new GameObject("Frame").transform.SetParent(dialog.transform);
                    new GameObject("Back Filter").transform.SetParent(dialog.transform);
                    dialog.gameObject.SetActive(false);
                }
            }
            setup?.Invoke(objects);
        });
    }

    /// <summary>
    /// Main holds what lives across scenes: the ad and notification objects sit under MainManager,
    /// which keeps itself with DontDestroyOnLoad; dialogs start hidden.
    /// </summary>
    static void MainSetup(GameObject[] roots)
    {
        var main = roots[0].GetComponent<MainManager>();
        for (int i = 2; i < roots.Length; i++) roots[i].transform.SetParent(main.transform);
        // ModelInfomation keeps one copy by its tag, and holds a picture of each racket (blank art).
        roots[1].tag = "ModelInfomation";
        var models = roots[1].GetComponent<ModelInfomation>();
        Set(models, "racketTextures", MstData.RacketMsts.Select(m => new Texture { name = "racketTexture" + m.id }).ToArray());
        Set(models, "racketImages", MstData.RacketMsts.Select(m => new Sprite { name = "racketImage" + m.id }).ToArray());
        Set(models, "racketIcons", MstData.RacketMsts.Select(m => new Sprite { name = "racketIcon" + m.id }).ToArray());
        Hide(main, "communicationFailureDialog", "loadingObject");
        Ads(roots[2].GetComponent<AdReward>(), 1, typeof(AdfurikunMovieNativeAdView));
        Ads(roots[3].GetComponent<AdInterstitial>(), 0, typeof(AdfurikunMovieNativeAdView));
        Ads(roots[4].GetComponent<AdBanner>(), 2, typeof(AdMobMediationBannerView));
        // The banner's ad unit: AdMob's sample banner unit.
        Set(roots[4].GetComponentInChildren<AdMobMediationBannerView>(), "_adUnitId", "ca-app-pub-3940256099942544/6300978111");
    }

    /// <summary>
    /// An ad object's launcher: its placement (spot), the ad view it shows (type 0 of the ad list)
    /// and the object that hears its events.
    /// </summary>
    public static void Ads(AdEventBase ad, int spot, Type view, string launcherField = "adLauncher")
    {
        // Each ad has its own launcher, as in the scene file: the wiring shares the first one.
        var launcher = (AdLauncher)Get(ad, launcherField);
        if (launcher.transform.parent != ad.transform)
        {
            launcher = new GameObject(launcherField).AddComponent<AdLauncher>();
            launcher.transform.SetParent(ad.transform);
            Set(ad, launcherField, launcher);
        }
        Set(launcher, "_spot", spot);
        ((List<AdViewBase>)Get(launcher, "_adViewList")).Add((AdViewBase)launcher.gameObject.AddComponent(view));
        ((List<AdEventBase>)Get(launcher, "_adEventList")).Add(ad);
    }

    /// <summary>
    /// The menu buttons a scene file holds: one SceneChangeButton (with its Button) per target,
    /// named after it, e.g. "ShopButton", or "TitleButton" for the way back.
    /// </summary>
    static void MenuButtons(GameObject[] roots, params SceneName[] targets)
    {
        for (int i = 0; i < targets.Length; i++)
        {
            GameObject go = roots[roots.Length - targets.Length + i];
            go.name = targets[i] + "Button";
            go.AddComponent<Button>();
            Set(go.GetComponent<SceneChangeButton>(), "sceneName", targets[i]);
        }
    }

    /// <summary>Deactivates the objects held in the named fields, as a scene file keeps them hidden.</summary>
    public static void Hide(Component owner, params string[] fields)
    {
        foreach (string f in fields)
        {
            object v = Get(owner, f);
            (v as GameObject ?? (v as Component)?.gameObject)?.SetActive(false);
        }
    }

    public static object Get(object owner, string field)
    {
        return Field(owner, field).GetValue(owner);
    }

    public static void Set(object owner, string field, object value)
    {
        Field(owner, field).SetValue(owner, value);
    }

    static FieldInfo Field(object owner, string field)
    {
        return Field(owner.GetType(), field) ?? throw new MissingFieldException(owner.GetType().Name, field);
    }

    /// <summary>The field of that name, public or private, of the type or a base class; null if none.</summary>
    public static FieldInfo Field(Type type, string field)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        return null;
    }
}
