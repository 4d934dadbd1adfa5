// The small pieces the game's scenes and prefabs held, placed where their callers reach them: the camera fitting and shake
// (every scene's camera), the scene fader's clip and the loading spinner (Loader), the audio sources, the currency pickups
// and their counters, the fight-boss hand, the toast, the grid reset, the back-button switches and Area6Start (Area
// scenes), the trash shown while a tower is held (tower prefabs), and the shield enemy intro's clip. Art is blank.
using System.Collections;
using System.Linq;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Pieces
{
    /// <summary>The size the game was laid out for: a taller screen gets a larger camera (CameraManager).</summary>
    public const int BaseWidth = 1080, BaseHeight = 1920;

    public static void Register()
    {
        foreach (UITower tower in Resources.LoadAll<GameObject>("Prefabs/Towers").Select(t => t.GetComponent<UITower>()).Where(t => t != null))
            tower.gameObject.AddComponent<UIClickHandler>();
        Resources.Register("Prefabs/UI/CollectGem", () => Pickup("CollectGem", MasterCanvasUIManager.PickupType.Gem));
        Resources.Register("Prefabs/UI/CollectCoin", () => Pickup("CollectCoin", MasterCanvasUIManager.PickupType.Coin));
        Resources.Register("Prefabs/UI/CollectEnergy", () => Pickup("CollectEnergy", MasterCanvasUIManager.PickupType.Energy));
    }

    public static void MainCamera(Camera camera)
    {
        CameraManager fit = camera.gameObject.AddComponent<CameraManager>();
        fit.baseWidth = BaseWidth;
        fit.baseHeight = BaseHeight;
    }

    /// <summary>The Loader: the game's fixed resolution, the fader's fade-out clip (its end event hides the panel) and
    /// the spinner on the splash.</summary>
    public static void Loader(LevelManager level)
    {
        UnityEngine.Camera.main.gameObject.AddComponent<CameraManger>();
        ClipEvent fadeOut = level.sceneFaderPanel.AddComponent<ClipEvent>();
        fadeOut.trigger = "FadeOut";
        fadeOut.at = 0.5f;
        fadeOut.onEvent.AddPersistentListener(level.sceneFaderPanel.GetComponent<SceneFaderPanel>(), "SetDeactive");
        Game.Make<CFX_AutoRotate>("Spinner", level.splashImage.transform).rotation = new Vector3(0, 0, -360);
    }

    /// <summary>Music on its own source, effects on the mid and high sources (the clips are blank placeholders).</summary>
    public static void Audio(AudioManager audio)
    {
        audio.musicAudioSource = Game.Make<AudioSource>("Music", audio.transform);
        audio.musicAudioSource.clip = Resources.Load<AudioClip>("Audio/Music");
        audio.midAudioSource = Game.Make<AudioSource>("MidEffects", audio.transform);
        audio.highAudioSource = Game.Make<AudioSource>("HighEffects", audio.transform);
    }

    public static void Area(MasterCanvasUIManager master, GameCanvasUIManager canvas)
    {
        master.collectGemPrefab = Resources.Load<CollectableMove>("Prefabs/UI/CollectGem");
        master.collectCoinPrefab = Resources.Load<CollectableMove>("Prefabs/UI/CollectCoin");
        master.collectEnergyPrefab = Resources.Load<CollectableMove>("Prefabs/UI/CollectEnergy");
        Target(master.shopGemAmountIcon, "CollectableGem");
        Target(master.shopCoinAmountIcon, "CollectableCoin");
        GameObject energy = new GameObject("EnergyTarget");
        energy.transform.SetParent(master.transform, false);
        energy.transform.position = canvas.energyAmountText.transform.position;
        Target(energy, "CollectableTarget");

        GameObject hand = new GameObject("FightBossHand");
        hand.transform.SetParent(master.fightBossButton.transform, false);
        hand.SetActive(false);
        hand.AddComponent<Animator>();
        hand.AddComponent<HandMove>();
        Object.FindObjectOfType<TutorialManager>().fightBossTutorial = hand;

        Toast toast = Game.Make<Toast>("Toast", master.transform);
        toast.txt = Game.Make<Text>("ToastText", toast.transform);
        toast.txt.gameObject.SetActive(false);
        Game.Make<TestFunctions>("BackButtonSwitch", master.transform);
        ViewManager views = Game.Make<ViewManager>("ViewManager", master.transform);
        foreach (UIView view in master.GetComponentsInChildren<UIView>(true).Where(v => v.GetComponentInChildren<GridLayoutGroup>(true) != null))
            view.OnShow.AddPersistentListener(views, "ResetGrid");
        if (SceneManager.GetActiveScene().name == "Area6") Game.Make<Area6Start>("Area6Start");
    }

    /// <summary>The intro clip: the three towers attack the shield enemy one after another, then the close button shows.</summary>
    public static void ShieldEnemyIntro(UIPopup popup, ShieldEnemyIntroPopup intro)
    {
        for (int i = 1; i <= 3; i++)
        {
            ClipEvent attack = popup.gameObject.AddComponent<ClipEvent>();
            attack.at = 0.5f * i;
            attack.onEvent.AddPersistentListener(intro, "AttackTower" + i);
        }
        GameObject close = popup.transform.Find("ButtonClose").gameObject;
        close.SetActive(false);
        ButtonDelayShow delay = popup.gameObject.AddComponent<ButtonDelayShow>();
        delay.button = close.GetComponent<Button>();
        delay.delay = 2f;
    }

    /// <summary>A currency pickup: it homes in on its counter's trigger once MasterCanvasUIManager releases it.</summary>
    static GameObject Pickup(string name, MasterCanvasUIManager.PickupType type)
    {
        var go = new GameObject(name);
        go.AddComponent<Image>();
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        go.GetComponent<CircleCollider2D>().radius = 25;
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        CollectableMove move = go.AddComponent<CollectableMove>();
        move.pickupType = type;
        move.speed = 3000;
        return go;
    }

    static void Target(GameObject counter, string tag)
    {
        counter.tag = tag;
        var trigger = counter.AddComponent<CircleCollider2D>();
        trigger.isTrigger = true;
        trigger.radius = 25;
    }
}

/// <summary>One animation event of a clip (nothing is animated): when the Animator gets the trigger (or, without one, when
/// the object shows), the event runs that many seconds into the clip.</summary>
public class ClipEvent : MonoBehaviour
{
    public string trigger;
    public float at;
    public UnityEvent onEvent = new UnityEvent();

    void OnEnable()
    {
        if (string.IsNullOrEmpty(trigger)) StartCoroutine(Play());
    }

    void Update()
    {
        if (!string.IsNullOrEmpty(trigger) && GetComponent<Animator>().triggers.Remove(trigger)) StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        yield return new WaitForSeconds(at);
        onEvent.Invoke();
    }
}
