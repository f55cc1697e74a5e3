/*
 * Holds one block's image pair and hit state. UISetup must run before any other method, because
 * the rest use the cached Image components. OnReset clears the hit and mission flags, sets
 * nHitIndex to -1 and whitens and hides the character image; cHitChar is left unchanged.
 * OnMissionBlock sets the mission flag and shows the character image whichever flag value it gets.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabMissionBlock : MonoBehaviour
{
    private Image imageBlock;
    private Image imageChar;

    public int nHitIndex { get; private set; }
    public bool bIsHit { get; private set; }
    public bool bIsMissionBlock { get; private set; }

    public char cHitChar { get; private set; }

    public void UISetup()
    {
        imageBlock = transform.Find("Block Image").GetComponent<Image>();
        imageChar = transform.Find("Char Image").GetComponent<Image>();

    }

    public void SetTextImage(Sprite sprite)
    {
        imageChar.sprite = sprite;
    }

    public void SetTextImage(Sprite sprite, Color color)
    {
        imageChar.sprite = sprite;
        imageChar.color = color;
    }

    public void SetBlockImage(Sprite sprite)
    {
        imageBlock.sprite = sprite;
    }

    public void SetBlockImage(Sprite sprite, Color color)
    {
        imageBlock.sprite = sprite;
        imageBlock.color = color;
    }

    public void OnHit()
    {
        bIsHit = true;
    }

    public void OnMissionBlock(bool mission)
    {
        bIsMissionBlock = mission;
        imageChar.gameObject.SetActive(true);
    }

    public void OnReset()
    {
        bIsHit = false;
        bIsMissionBlock = false;
        // -1 marks a block with no hit index until OnHitIndex sets one.
        nHitIndex = -1;
        imageChar.color = Color.white;
        imageBlock.color = Color.white;
        imageChar.gameObject.SetActive(false);
    }

    public void OnHitIndex(int nIndex)
    {
        nHitIndex = nIndex;
    }

    internal void OnHitChar(char cChar)
    {
        cHitChar = cChar;
    }
}
