/*
 * A UI-side tower component. It tracks the merge level, shows it in a text label and passes it to
 * the ITower on the same object. It also sets the display scale for the dragging, firing and
 * merging states, and sizes the range collider from the card's range list.
 */
using RTLTMPro;
using UnityEngine;

public class UITower : MonoBehaviour
{
    //Inspector fields
    public RTLTextMeshPro levelText;
    public TowerManager.TowerRace towerRace; //the tower's race
    public TowerManager.TowerType towerName; //the tower's name
    
    [Tooltip("Each race shoud have unique id and all towers in the same race should have the same id")]
    public int towerID; //the tower's ID


    //Properties
    public Card.CardName CardName => TowerManager.Instance.GetCardName(towerRace, towerName);
    public Vector3 OriginalScale { get; private set; }

    //internal properties
    public float TowerFireScaleConst => 1.2f;
    public float TowerDragScaleConst => 1.4f;
    public bool IsMerging { get; set; } = false;
    [HideInInspector] public bool doFire;

    private int mergeLevel = 0;
    public int MergeLevel
    {
        get => mergeLevel;
        set
        {
            mergeLevel = value;
            levelText.text = value.ToString();
            // Passes the new level to the tower component that Awake found.
            itower.SetMergeLevel(mergeLevel);
        }
    }

    bool isScaled = false;
    private ITower itower;
    private CircleCollider2D rangeCollider;

    private void Awake()
    {
        itower = GetComponent<ITower>();
        // Captured before any scaling, so later resets have a fixed base.
        OriginalScale = transform.localScale;
        rangeCollider = GetComponent<CircleCollider2D>();
    }
    private void Start()
    {
    }

    public void MergeLevelUp()
    {
        MergeLevel++;
    }

    public void ScaleUp()
    {
        // Multiplies the current scale, so repeated calls compound: from an original of 1, a
        // firing tower at 1.2 becomes 1.68.
        transform.localScale = (transform.localScale * TowerDragScaleConst);    
    }

    public void ScaleDown()
    {
        // Sets an absolute scale rather than dividing, so it undoes any number of ScaleUp calls,
        // for example 1.68 back to 1.2 for a firing tower.
        transform.localScale = doFire || IsMerging ? OriginalScale * TowerFireScaleConst : OriginalScale;
    }

    public void InitializedInFirePosition()
    {
        doFire = true;
        transform.localScale = OriginalScale * TowerFireScaleConst;
    }

    public void SetRange()
    {
        // Uses the same range list and upgrade level as the towers' GetRange.
        rangeCollider.radius = TowerManager.Instance.GetRange(CardName)[CardManager.Instance.GetCardUpgradeLevel(CardName)];
    }
}
