using Doozy.Engine.UI;
using UnityEngine;

/// <summary>
/// Guides a new player through the first levels: the fire slots the level unlocks do not start
/// before level 3, so the tutorial opens the first one at level 1 and the second at level 2. It also
/// introduces the shield enemies once, and points at the Fight Boss button the first time a boss
/// level is lost.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance;

    /// <summary>
    /// The gem icon shown in reward messages.
    /// </summary>
    public Sprite gemSprite;
    /// <summary>
    /// The hint (a hand) pointing at the Fight Boss button.
    /// </summary>
    public GameObject fightBossTutorial;

    /// <summary>
    /// The fire slot each tutorial step opens: step 0 at level 1, step 1 at level 2. These are the
    /// two slots PositionManager.InitLevelStart never opens.
    /// </summary>
    private readonly int[] tutorialFireSlots = { 0, 5 };

    void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Runs at each level start, before the level's own fire slots are unlocked.
    /// </summary>
    public void InitLevel()
    {
        int currentLevelNumber = GameManager.Instance.CurrentLevelNumber;
        // Each step opens one fire slot, at most one step per level, so level 1 gets a slot for its
        // first tower and level 2 a second one.
        int step = PlayerPrefsManager.Instance.TutorialStep;
        if (step < tutorialFireSlots.Length && currentLevelNumber > step)
        {
            PositionManager.Instance.ChangeFireState(new int[] { tutorialFireSlots[step] },
                new PositionManager.PositionState() { IsLocked = false, Visible = true });
            PlayerPrefsManager.Instance.TutorialStep = step + 1;
        }

        // Shield enemies start in this area; the popup shows how break towers deal with them.
        if (GameManager.Instance.CurrentArea == PlayerPrefsManager.ShieldEnemyIntroAreaNumber && !PlayerPrefsManager.Instance.EnemyShieldIntroduced)
        {
            UIPopupManager.ShowPopup(UIPopupManager.GetPopup("ShieldEnemyIntroPopup"));
            PlayerPrefsManager.Instance.EnemyShieldIntroduced = true;
        }
    }

    /// <summary>
    /// Shows or hides the hint at the Fight Boss button. A shown hint hides itself when the button
    /// is pressed.
    /// </summary>
    public void ShowFightBossTutorial(bool show)
    {
        fightBossTutorial.SetActive(show);
        if (show)
        {
            MasterCanvasUIManager.Instance.fightBossButton.onClick.AddListener(HideFightBossTutorial);
        }
    }

    private void HideFightBossTutorial()
    {
        MasterCanvasUIManager.Instance.fightBossButton.onClick.RemoveListener(HideFightBossTutorial);
        fightBossTutorial.SetActive(false);
    }
}
