/*
 * Holds one card's saved progress and can write part of it as a SimpleJSON object.
 */
using SimpleJSON;

public class CardState
{
    public bool isLocked;
    public int gainedCards;//Add 1 on Start to present tower.
    public bool isMaxUpgrade;
    public int upgradeLevel;
    public bool isActive;

    /// <summary>
    /// New cards start locked, inactive, not maxed, with no gained cards, at level 1.
    /// </summary>
    public CardState()
    {
        isLocked = true;
        gainedCards = 0;
        isMaxUpgrade = false;
        isActive = false;
        upgradeLevel = 1;
    }

    public JSONNode Serialize()
    {
        JSONObject jsonObj = new JSONObject()
        {
            ["isLocked"] = isLocked,
            ["gainedCards"] = gainedCards,
            ["isMaxUpgrade"] = isMaxUpgrade,
            ["upgradeLevel"] = upgradeLevel
        };

        return jsonObj;
    }

}
