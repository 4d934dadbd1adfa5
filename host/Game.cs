// The start program's scenes: what the game's scene files held, built from code. Each builder makes the scene's objects,
// sets the references the game's scripts need, and lets SceneFiller give every other serialized reference a blank object.
using System;
using System.Collections.Generic;
using Doozy.Engine.UI;
using RTLTMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Game
{
    /// <summary>
    /// Collects every MonoBehaviour that Make creates while one scene builder runs, so Build can
    /// hand each to SceneFiller afterwards. It is emptied before and after each build.
    /// </summary>
    static readonly List<Component> built = new List<Component>();

    /// <summary>Registers scenes and prefabs and loads the Loader scene (the game's start).</summary>
    public static void Boot()
    {
        Prefabs.Register();
        Pieces.Register();
        Cards.Register();
        SceneManager.Register("Loader", () => Build(BuildLoader));
        SceneManager.Register("_Map", () => Build(BuildMap));
        // Each of Area1 to Area8 maps to the same builder; the lambda never passes the area number
        // on.
        for (int area = 1; area <= 8; area++) SceneManager.Register("Area" + area, () => Build(BuildArea));
        // Loader is loaded only after every scene and prefab is registered.
        SceneManager.LoadScene("Loader");
    }

    static void Build(Action builder)
    {
        built.Clear();
        builder();
        // Fill works on a snapshot, so if it creates objects through Make the loop does not break.
        // Components added that way are not filled in turn.
        foreach (Component c in built.ToArray()) SceneFiller.Fill(c);
        built.Clear();
    }

    /// <summary>A new object with the given components (the first one returned), under the parent.</summary>
    internal static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // A GameObject already owns its Transform, so asking for a Transform returns that one
        // instead of adding a second.
        T c = typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
        // Only MonoBehaviours are handed to SceneFiller; built-in components such as Image or
        // Camera are not.
        if (c is MonoBehaviour) built.Add(c);
        // A Button or other Selectable gets an Image on its own object as the graphic its
        // transitions act on.
        if (c is Selectable selectable) selectable.targetGraphic = go.AddComponent<Image>();
        return c;
    }

    internal static RTLTextMeshPro Label(string name, Transform parent, string text = "")
    {
        RTLTextMeshPro label = Make<RTLTextMeshPro>(name, parent);
        label.text = text;
        return label;
    }

    internal static UIView View(string category, string name, Transform parent, bool visible)
    {
        UIView view = Make<UIView>(name + "View", parent);
        view.ViewCategory = category;
        view.ViewName = name;
        // Hidden views are made inactive here; in the area scene, Main is the only view built
        // visible.
        if (!visible) view.gameObject.SetActive(false);
        return view;
    }

    static void MainCamera()
    {
        Camera camera = Make<Camera>("Main Camera");
        // The MainCamera tag is what Unity's Camera.main looks for.
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<CameraShake>();
        Pieces.MainCamera(camera);
    }

    static void BuildLoader()
    {
        MainCamera();
        Make<PlayerPrefsManager>("PlayerPrefsManager");

        LevelManager level = Make<LevelManager>("LevelManager");
        level.gameObject.AddComponent<Canvas>();
        level.sceneFaderPanel = Make<SceneFaderPanel>("SceneFaderPanel", level.transform).gameObject;
        level.sceneFaderPanel.AddComponent<Animator>();
        // The fader panel and the splash image both start inactive.
        level.sceneFaderPanel.SetActive(false);
        level.splashImage = Make<Image>("Splash", level.transform);
        level.splashImage.gameObject.SetActive(false);
        level.progressText = Label("LoadingProgress", level.transform);
        Pieces.Loader(level);

        Make<GameAnalyticsManager>("GameAnalyticsManager");
        Make<IABManager>("IABManager");
        AdManager ads = Make<AdManager>("AdManager");
        ads.gameObject.AddComponent<AppodealManager>();
        LoaderManager loader = Make<LoaderManager>("LoaderManager");
        loader.gameObject.AddComponent<CafeIntent>();
    }

    static void BuildMap()
    {
        MainCamera();
        Make<NakamaManager>("NakamaManager");
        MapManager map = Make<MapManager>("MapManager");
        var scroll = Make<UnityEngine.UI.Extensions.HorizontalScrollSnap>("AreaScroll", map.transform);
        map.hScroll = scroll;
        scroll.Content = Make<Transform>("Content", scroll.transform);
        // Page changes call MapManager's OnPageChanged, bound by name.
        scroll.PageChanged.AddPersistentListener(map, "OnPageChanged");
        map.areasImageList = new Image[8];
        for (int i = 0; i < 8; i++)
        {
            // Image index i is area i + 1, so the titles read Area 1 to Area 8.
            map.areasImageList[i] = Make<Image>("Area" + (i + 1), scroll.Content);
            Label("Title", map.areasImageList[i].transform, "Area " + (i + 1));
        }
        // A prefab: MapManager.Start puts a copy on each area after the current one.
        map.lockImage = Resources.Register("Prefabs/UI/LockImage", () =>
        {
            var lockImage = new GameObject("LockImage");
            Popups.Text(lockImage.transform, "Lock", "Locked");
            return lockImage;
        });
        map.startButton = Make<Button>("StartButton", map.transform);
        map.startButton.onClick.AddPersistentListener(map, "LoadCurrentArea");
        map.progressText = Label("Progress", map.transform);
    }
}
