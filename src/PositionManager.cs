/*
 * Tracks, saves and shows the locked and visible state of two grids of tower slots, the merge area
 * and the fire area, with each slot keyed by its child index under the canvas containers. Init
 * loads both dictionaries through LoadPositionState, which seeds and saves defaults when storage
 * is empty, and then paints each slot with SetMergeState or SetFireState. Later changes go through
 * ChangeMergeState and ChangeFireState, which write the dictionary, save it and repaint the slot.
 * GetTwoTowers scans the towers parented under both areas and picks merge candidates by level. The
 * dictionaries are empty after Awake, so Init must run before anything else indexes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PositionManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it unchanged but still build
    /// their own dictionaries.
    /// </summary>
    public static PositionManager Instance;

    /// <summary>
    /// Sprite pairs for each area: the lock sprite is shown on a visible but locked slot, and the
    /// normal sprite on a visible, open slot.
    /// </summary>
    public Sprite mergeNormalSprite;
    public Sprite mergeLockSprite;
    public Sprite fireNormalSprite;
    public Sprite fireLockSprite;

    /// <summary>
    /// Keyed by child index in the matching area, so each area is expected to have one entry for
    /// every child from 0 to childCount - 1.
    /// </summary>
    Dictionary<int, PositionState> mergePositionDic;
    Dictionary<int, PositionState> firePositionDic;

    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }

        // Placeholders only; LoadPositionState replaces both with the stored or seeded
        // dictionaries.
        mergePositionDic = new Dictionary<int, PositionState>();
        firePositionDic = new Dictionary<int, PositionState>();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Call this once the canvas is ready, because both the loading and the painting read the child
    /// counts of the area containers.
    /// </summary>
    public void Init()
    {
        LoadPositionState();

        for (int i = 0; i < GameCanvasUIManager.Instance.mergeArea.childCount; i++)
        {
            // When the TowerSpot card is fully upgraded, every merge slot is opened. This writes
            // to the dictionary without calling SavePositionsState, so it is applied again on each
            // Init.
            if (CardManager.Instance.AllCardsState[Card.CardName.TowerSpot].isMaxUpgrade)
            {
                mergePositionDic[i].IsLocked = false;
                mergePositionDic[i].Visible = true;
            }
            SetMergeState(i);
        }

        for (int i = 0; i < GameCanvasUIManager.Instance.fireArea.childCount; i++)
        {
            SetFireState(i);
        }
    }

    /// <summary>
    /// Unlocks the next fire position that the current level number allows.
    /// </summary>
    public void InitLevelStart()
    {
        // The else-if chain opens at most one group per call, and it checks thresholds in
        // ascending order. For example, at level 12 with slot 4 still locked, only slot 4 opens;
        // with 4, 6 and 10 open and 3 locked, slot 3 opens instead.
        int currentLevelNumber = GameManager.Instance.CurrentLevelNumber;
        if (currentLevelNumber >= 3 && firePositionDic[4].IsLocked)
        {
            ChangeFireState(new int[] { 4 }, new PositionState() { IsLocked = false, Visible = true });
        }
        else if (currentLevelNumber >= 5 && (firePositionDic[6].IsLocked || firePositionDic[10].IsLocked))
        {
            // Slots 6 and 10 open together; the branch is taken if either of them is still locked.
            ChangeFireState(new int[] { 6, 10 }, new PositionState() { IsLocked = false, Visible = true });
        }
        else if (currentLevelNumber >= 11 && firePositionDic[3].IsLocked)
        {
            ChangeFireState(new int[] { 3 }, new PositionState() { IsLocked = false, Visible = true });
        }
        else if (currentLevelNumber >= 13 && firePositionDic[11].IsLocked)
        {
            ChangeFireState(new int[] { 11 }, new PositionState() { IsLocked = false, Visible = true });
        }
        else if (currentLevelNumber >= 17 && firePositionDic[8].IsLocked)
        {
            ChangeFireState(new int[] { 8 }, new PositionState() { IsLocked = false, Visible = true });
        }
        else if (currentLevelNumber >= 21 && firePositionDic[2].IsLocked)
        {
            ChangeFireState(new int[] { 2 }, new PositionState() { IsLocked = false, Visible = true });
        }
        else if (currentLevelNumber >= 25 && firePositionDic[1].IsLocked)
        {
            ChangeFireState(new int[] { 1 }, new PositionState() { IsLocked = false, Visible = true });
        }
        else if (currentLevelNumber >= 29 && firePositionDic[9].IsLocked)
        {
            ChangeFireState(new int[] { 9 }, new PositionState() { IsLocked = false, Visible = true });
        }
        else if (currentLevelNumber >= 33 && firePositionDic[7].IsLocked)
        {
            ChangeFireState(new int[] { 7 }, new PositionState() { IsLocked = false, Visible = true });
        }
    }

    /// <summary>
    /// Each slot has two parallel children: an image under mergeAreaImage and a drop target under
    /// mergeArea, both found at the same index.
    /// </summary>
    private void SetMergeState(int index)
    {
        Image areaImage = GameCanvasUIManager.Instance.mergeAreaImage.GetChild(index).GetComponent<Image>();
        UITowerDropHandler dropHandler = GameCanvasUIManager.Instance.mergeArea.GetChild(index).GetComponent<UITowerDropHandler>();

        // Initialize
        areaImage.color = new Color(1, 1, 1, 0);
        // Starts from hidden and not droppable, so an invisible slot ends up transparent and
        // refuses drops whatever its lock flag says.
        dropHandler.enabled = false;

        // Visible slots become opaque; only a visible slot that is also unlocked accepts dropped
        // towers.
        if (mergePositionDic[index].Visible)
        {
            areaImage.color = new Color(1, 1, 1, 1);
            areaImage.sprite = mergePositionDic[index].IsLocked ? mergeLockSprite : mergeNormalSprite;
            dropHandler.enabled = !mergePositionDic[index].IsLocked;
        }
    }

    /// <summary>
    /// Same painting rules as SetMergeState, applied to the fire area's image and drop-target
    /// children.
    /// </summary>
    private void SetFireState(int index)
    {
        Image areaImage = GameCanvasUIManager.Instance.fireAreaImage.GetChild(index).GetComponent<Image>();
        UITowerDropHandler dropHandler = GameCanvasUIManager.Instance.fireArea.GetChild(index).GetComponent<UITowerDropHandler>();

        // Initialize
        areaImage.color = new Color(1, 1, 1, 0);
        dropHandler.enabled = false;

        if (firePositionDic[index].Visible)
        {
            areaImage.color = new Color(1, 1, 1, 1);
            areaImage.sprite = firePositionDic[index].IsLocked ? fireLockSprite : fireNormalSprite;
            dropHandler.enabled = !firePositionDic[index].IsLocked;
        }
    }

    /// <summary>
    /// Opens the lowest-index merge slot that is still locked, including a hidden one, and makes it
    /// visible. If no slot is locked, nothing changes.
    /// </summary>
    public void UnlockNextMergePosition()
    {
        for (int i = 0; i < GameCanvasUIManager.Instance.mergeArea.childCount; i++)
        {
            if (mergePositionDic[i].IsLocked)
            {
                ChangeMergeState(i, new PositionState() { IsLocked = false, Visible = true });
                break;
            }
        }
    }

    public void ChangeMergeState(int index, PositionState state)
    {
        mergePositionDic[index].IsLocked = state.IsLocked;
        mergePositionDic[index].Visible = state.Visible;
        // Saves before repainting, so the stored state already reflects the change when the UI
        // updates.
        SavePositionsState();
        SetMergeState(index);
    }

    /// <summary>
    /// Every index receives the same state. Each slot is repainted inside the loop, and the save
    /// runs once after all of them.
    /// </summary>
    public void ChangeFireState(int[] indexes, PositionState state)
    {
        for (int i = 0; i < indexes.Length; i++)
        {
            firePositionDic[indexes[i]].IsLocked = state.IsLocked;
            firePositionDic[indexes[i]].Visible = state.Visible;
            SetFireState(indexes[i]);
        }
        SavePositionsState();
    }

    /// <summary>
    /// A slot counts as free when it is visible, unlocked and its merge-area child has no child
    /// tower. The method returns false at the first free slot, and true when there is none,
    /// including when no slot is open at all.
    /// </summary>
    public bool IsMergePositionsFull()
    {
        for (int i = 0; i < GameCanvasUIManager.Instance.mergeArea.childCount; i++)
        {
            if (mergePositionDic[i].Visible && !mergePositionDic[i].IsLocked && GameCanvasUIManager.Instance.mergeArea.GetChild(i).childCount == 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Reports only whether the slot is open; it does not check whether a tower already occupies
    /// it.
    /// </summary>
    internal bool IsMergePositionAvailable(int index)
    {
        return mergePositionDic[index].Visible && !mergePositionDic[index].IsLocked;
    }

    /// <summary>
    /// Finds the towers that should be merged next, highest merge level first. Returns true with the
    /// first tower in the "from" parameter and, where a pair is needed, the second one in the "to" parameter.
    /// </summary>
    public bool GetTwoTowers(ref int mergeLevel, ref GameObject from, ref GameObject to, bool shouldFindTwoTowers = true)
    {
        // Towers are gathered as the first child of each occupied slot, merge area first and then
        // fire area, both by index. Every gathered object must carry a TowerGeneral component for
        // the level filters below.
        var allTowerGameObjects = new List<GameObject>();
        var towerGameObjects = new List<GameObject>();

        // Getting towers
        for (int i = 0; i < GameCanvasUIManager.Instance.mergeArea.childCount; i++)
        {
            if (GameCanvasUIManager.Instance.mergeArea.GetChild(i).childCount > 0)
            {
                allTowerGameObjects.Add(GameCanvasUIManager.Instance.mergeArea.GetChild(i).GetChild(0).gameObject);
            }
        }
        for (int i = 0; i < GameCanvasUIManager.Instance.fireArea.childCount; i++)
        {
            if (GameCanvasUIManager.Instance.fireArea.GetChild(i).childCount > 0)
            {
                allTowerGameObjects.Add(GameCanvasUIManager.Instance.fireArea.GetChild(i).GetChild(0).gameObject);
            }
        }
        // The tower being dragged is put at the front when it is not already under a slot, so it
        // is preferred as "from" at every level.
        if (UITowerDragHandler.DraggingTower != null && !allTowerGameObjects.Contains(UITowerDragHandler.DraggingTower))
            allTowerGameObjects.Insert(0, UITowerDragHandler.DraggingTower);

        // A single level 4 tower is enough: the method returns with only "from" set and "to" left
        // untouched.
        towerGameObjects = allTowerGameObjects.Where(x => x.GetComponent<TowerGeneral>().GetMergeLevel() == 4)
                                                        .ToList();
        if (towerGameObjects.Count > 0)
        {
            mergeLevel = 4;
            from = towerGameObjects[0];
            return true;
        }

        towerGameObjects = allTowerGameObjects.Where(x => x.GetComponent<TowerGeneral>().GetMergeLevel() == 3)
                                                        .ToList();
        // Level 3 needs a pair only when shouldFindTwoTowers is true; otherwise one tower is
        // enough and "to" is left untouched. With the flag true, a lone level 3 tower is skipped
        // and the search moves down to level 2.
        if (shouldFindTwoTowers)
        {
            if (towerGameObjects.Count > 1)
            {
                mergeLevel = 3;
                from = towerGameObjects[0];
                to = towerGameObjects[1];
                return true;
            }
        }
        else
        {
            if (towerGameObjects.Count > 0)
            {
                mergeLevel = 3;
                from = towerGameObjects[0];
                return true;
            }
        }

        // Levels 2 and 1 always need a pair. For example, with levels [2, 1, 2, 3] and the flag
        // true, level 3 has only one tower, so "from" and "to" become the two level 2 towers, in
        // list order.
        towerGameObjects = allTowerGameObjects.Where(x => x.GetComponent<TowerGeneral>().GetMergeLevel() == 2)
                                                        .ToList();
        if (towerGameObjects.Count > 1)
        {
            mergeLevel = 2;
            from = towerGameObjects[0];
            to = towerGameObjects[1];
            return true;
        }

        towerGameObjects = allTowerGameObjects.Where(x => x.GetComponent<TowerGeneral>().GetMergeLevel() == 1)
                                                        .ToList();
        if (towerGameObjects.Count > 1)
        {
            mergeLevel = 1;
            from = towerGameObjects[0];
            to = towerGameObjects[1];
            return true;
        }

        // No candidates: mergeLevel, "from" and "to" keep the values the caller passed in.
        return false;
    }

    private void LoadPositionState()
    {
        // ES3 returns the given empty dictionary when a key has no saved value.
        mergePositionDic = ES3.Load<Dictionary<int, PositionState>>("MergePositionsState", new Dictionary<int, PositionState>());
        firePositionDic = ES3.Load<Dictionary<int, PositionState>>("FirePositionsState", new Dictionary<int, PositionState>());

        var stateIsEmpty = false;
        if (mergePositionDic == null)
            mergePositionDic = new Dictionary<int, PositionState>();
        if (firePositionDic == null)
            firePositionDic = new Dictionary<int, PositionState>();
        // First run for merge slots: every slot is visible, indices 0 to 8 are unlocked and the
        // rest show the lock sprite. For example, with 12 children, slots 9 to 11 are locked.
        if (mergePositionDic.Count == 0)
        {
            for (int i = 0; i < GameCanvasUIManager.Instance.mergeArea.childCount; i++)
            {
                PositionState state = new PositionState();
                state.Visible = true;
                if (i < 9)
                    state.IsLocked = false;
                mergePositionDic.Add(i, state);
            }
            stateIsEmpty = true;
        }
        // Fire slots are seeded with the PositionState defaults, locked and hidden; InitLevelStart
        // opens them later as levels are reached.
        if (firePositionDic.Count == 0)
        {
            for (int i = 0; i < GameCanvasUIManager.Instance.fireArea.childCount; i++)
            {
                PositionState state = new PositionState();
                firePositionDic.Add(i, state);
            }
            stateIsEmpty = true;
        }
        // Defaults are written back as soon as either dictionary had to be seeded.
        if (stateIsEmpty)
            SavePositionsState();
    }

    /// <summary>
    /// Each dictionary is saved under its own key, the same keys LoadPositionState reads.
    /// </summary>
    public void SavePositionsState()
    {
        if (mergePositionDic != null)
            ES3.Save("MergePositionsState", mergePositionDic);
        if (firePositionDic != null)
            ES3.Save("FirePositionsState", firePositionDic);
    }

    public class PositionState
    {
        public bool IsLocked;
        public bool Visible;

        /// <summary>
        /// The defaults, locked and hidden, are what a fire slot gets when seeded and what a merge
        /// slot keeps unless the loader changes it.
        /// </summary>
        public PositionState()
        {
            IsLocked = true;
            Visible = false;
        }
    }
}
