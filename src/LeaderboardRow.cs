/*
 * Fills one leaderboard row with six text fields, then picks a rank decoration from the parsed
 * rank.
 */
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRow : MonoBehaviour
{
    public RTLTextMeshPro rowNumber;
    public RTLTextMeshPro playerUsername;
    public RTLTextMeshPro nakamaUsername;
    public RTLTextMeshPro level;
    public RTLTextMeshPro towersPower;
    public RTLTextMeshPro score;
    public Image rankBG;
    public Sprite firstStar;
    public Sprite secondStar;
    public Sprite thirdStar;

    private void Start()
    {

    }

    public void Init(string rowNumber, string playerUsername,
        string nakamaUsername, string level, string towersPower, 
        string score)
    {
        this.rowNumber.text = rowNumber;
        this.playerUsername.text = playerUsername;
        this.nakamaUsername.text = nakamaUsername;
        this.level.text = level;
        this.towersPower.text = towersPower;
        this.score.text = score;


        // rowNumber must be an integer string; otherwise int.Parse throws FormatException, after
        // the texts above are already set. Ranks 1 to 3 get star sprites, resized to each sprite's
        // native pixel size. "-1" marks the player's appended row and shows "--". Any other rank
        // keeps the prefab's image.
        switch (int.Parse(rowNumber))
        {
            case 1:
                rankBG.sprite = firstStar;
                rankBG.SetNativeSize();
                break;

            case 2:
                rankBG.sprite = secondStar;
                rankBG.SetNativeSize();
                break;

            case 3:
                rankBG.sprite = thirdStar;
                rankBG.SetNativeSize();
                break;
            case -1:
                this.rowNumber.text = "--";
                break;
            default:
                break;
        }


    }







}
