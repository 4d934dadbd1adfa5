/*
 * Gathers the player's progress from the card, tower and game managers and turns it into a JSON
 * string. SendDataToServer calls PrepareData to fill the fields from those singletons, then
 * Serialize, and writes the result to the Unity log. Before PrepareData runs, the dictionaries are
 * the empty ones from the constructor and the amounts are zero.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class PlayerGameplayData
{
    public Dictionary<Card.CardName, CardState> CardsState;
    public Dictionary<TowerManager.TowerRace, TowerManager.TowerType> ActiveTowers;
    public Dictionary<int, TowerManager.TowerPositionState> TowerMergePositions;
    public Dictionary<int, TowerManager.TowerPositionState> TowerFirePositions;
    public int GemAmount, CoinAmount, EnergyAmount, CurrentLevelNumber, CurrentAreaNumber;
    public string PlayerUsername;


    public PlayerGameplayData()
    {
        CardsState = new Dictionary<Card.CardName, CardState>();
        ActiveTowers = new Dictionary<TowerManager.TowerRace, TowerManager.TowerType>();
        TowerMergePositions = new Dictionary<int, TowerManager.TowerPositionState>();
        TowerFirePositions = new Dictionary<int, TowerManager.TowerPositionState>();
    }

    void PrepareData()
    {
        // CardManager, TowerManager and GameManager must all exist, since each is read through its
        // static Instance.
        CardsState = CardManager.Instance.AllCardsState;
        ActiveTowers = TowerManager.Instance.GetActiveTowers();
        TowerMergePositions = TowerManager.Instance.lastTowerMergePositionsDic;
        TowerFirePositions = TowerManager.Instance.lastTowerFirePositionsDic;
        GemAmount = GameManager.Instance.GemAmount;
        CoinAmount = GameManager.Instance.CoinAmount;
        EnergyAmount = GameManager.Instance.EnergyAmount;
        CurrentLevelNumber = GameManager.Instance.CurrentLevelNumber;
        CurrentAreaNumber = GameManager.Instance.CurrentArea;
    }

    string Serialize()
    {
        JSONObject jsonObject = new JSONObject();
        // Each collection becomes a JSON array under its own key, with the card, race or position
        // key cast to int and used as the array index.
        JSONArray cardStateArray = jsonObject["CardState"].AsArray;
        foreach (KeyValuePair<Card.CardName, CardState> kvp in CardsState)
        {
            cardStateArray[(int)kvp.Key] = kvp.Value.Serialize();
        }

        JSONArray activeTowersArray = jsonObject["ActiveTowers"].AsArray;
        foreach (KeyValuePair<TowerManager.TowerRace, TowerManager.TowerType> kvp in ActiveTowers)
        {
            // Tower types are stored as their int enum value, not their name.
            activeTowersArray[(int)kvp.Key] = (int)kvp.Value;
        }

        JSONArray towerMergePositionsArray = jsonObject["TowerMergePositions"].AsArray;
        foreach (KeyValuePair<int, TowerManager.TowerPositionState> kvp in TowerMergePositions)
        {
            towerMergePositionsArray[kvp.Key] = kvp.Value.Serialize();
        }

        JSONArray towerFirePositionsArray = jsonObject["TowerFirePositions"].AsArray;
        foreach (KeyValuePair<int, TowerManager.TowerPositionState> kvp in TowerFirePositions)
        {
            towerFirePositionsArray[kvp.Key] = kvp.Value.Serialize();
        }

        jsonObject["GemAmount"] = GemAmount;
        jsonObject["CoinAmount"] = CoinAmount;
        jsonObject["EnergyAmount"] = EnergyAmount;
        jsonObject["CurrentLevelNumber"] = CurrentLevelNumber;
        jsonObject["CurrentAreaNumber"] = CurrentAreaNumber;

        return jsonObject.ToString();
    }

    PlayerGameplayData Deserialize()
    {
        return this;
    }

    public void SendDataToServer()
    {
        PrepareData();
        // The JSON is only logged; this method makes no network call.
        Debug.Log(Serialize());
    }
}
