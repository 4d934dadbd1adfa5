/*
 * Lets the player choose which active tower card to swap out for a new one. Start places one card
 * per active tower into successive slots of cardsBox. The caller sets currentCard, newTowerRace
 * and newTowerType, and a slot then calls Replace with its index.
 */
using UnityEngine;
using Doozy.Engine.UI;

public class ReplaceRacePopup : MonoBehaviour
{
    // UI
    public Transform cardsBox;

    [HideInInspector]
    public Card currentCard;
    [HideInInspector]
    public TowerManager.TowerRace newTowerRace;
    [HideInInspector]
    public TowerManager.TowerType newTowerType;


    // Start is called before the first frame update
    void Start()
    {
        int i = 0;
        // cardsBox needs at least as many child slots as there are active towers, since the i-th
        // tower goes into child i.
        foreach (var activeTower in TowerManager.Instance.GetActiveTowers())
        {
            var cardName = TowerManager.Instance.GetCardName(activeTower.Key, activeTower.Value);
            // For a Tower2 entry, this loads "Prefabs/Cards/Rare/" followed by the card name.
            var itemObj = (GameObject)Instantiate(Resources.Load(GetCardPath(activeTower.Value) + cardName), cardsBox.GetChild(i), false);
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.GetComponent<Card>().RaceReplacementCardUI = true;
            i++;
        }
    }

    public void Replace(int position)
    {
        // Reads the card that Start placed as the first child of the chosen slot, and swaps its
        // towerRace for the new race and type.
        var replacedCard = cardsBox.GetChild(position).GetChild(0).GetComponent<Card>();
        TowerManager.Instance.ChangeActiveTower(replacedCard.towerRace, newTowerRace, newTowerType);

        // The tower change is applied before the UI refresh and the listener call, so both see the
        // new state. Damage is then recomputed for currentCard.
        currentCard.UpdatePropertiesPopupUI();
        currentCard.UpdateUI();

        if (CardManager.Instance.ActiveCardChangedAction != null)
        {
            CardManager.Instance.ActiveCardChangedAction();
        }

        TowerManager.Instance.ComputeTowerDamage(currentCard.cardName);

        GetComponent<UIPopup>().Hide(true);
    }

    
    private string GetCardPath(TowerManager.TowerType towerType)
    {
        var path = "Prefabs/Cards/";
        switch (towerType)
        {
            case TowerManager.TowerType.Tower1:
                path += "Common/";
                break;
            case TowerManager.TowerType.Tower2:
                path += "Rare/";
                break;
            case TowerManager.TowerType.Tower3:
                path += "Epic/";
                break;
            case TowerManager.TowerType.Tower4:
                path += "Legendary/";
                break;
            // A type not listed here returns the base folder alone.
            default:
                break;
        }
        return path;
    }
}
