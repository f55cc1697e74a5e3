/*
 * Shows one ranking row: SetUI caches the child Text components and this object's Image once, then
 * resets the row. SetText fills seven fields, and SelectUserData and the resets switch the
 * background color.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabRankUnitData : MonoBehaviour
{
    //총 7개
    //nNum,nName, nTime, nSplit, nValue, nGhost_value, nClear
    private Text[] texts;
    private Image image;
    private bool bIsUI = false;

    /// <summary>
    /// Work happens only on the first call, so SetUI must run before SetText or either reset.
    /// </summary>
    public void SetUI()
    {
        if (!bIsUI)
        {
            bIsUI = true;
        }
        else
        {
            return;
        }

        texts = GetComponentsInChildren<Text>();
        image = GetComponent<Image>();

        DataReset();
    }

    public void SetText(string[] data)
    {
        texts[0].text = data[0];
        texts[1].text = data[1];
        texts[2].text = data[2] + "";

        // int.Parse throws on non-numeric input and drops leading zeros, so "05" shows as "5".
        texts[3].text = string.Format("{0}", int.Parse(data[3]));
        texts[4].text = string.Format("{0}", int.Parse(data[4]));
        texts[5].text = string.Format("-{0}", data[5]);

        texts[6].text = data[6];
    }

    public void DataReset()
    {
        // Stops before the last Text, which keeps its text while the rest show "-".
        for (int i = 0; i < texts.Length - 1; i++)
        {
            texts[i].text = "-";
        }
        image.color = GameDataUtil.HexToColor("B2ECA200");

    }
    public void SelectUserData()
    {
        image.color = GameDataUtil.HexToColor("B2ECA2FF");

    }

    /// <summary>
    /// The flag is unused; this overload blanks every Text, the last one included.
    /// </summary>
    public void DataReset(bool c)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text = "";
        }
        image.color = GameDataUtil.HexToColor("B2ECA200");

    }

}
