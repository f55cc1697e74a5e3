/*
 * Drives one row of a ranking list. SetUI caches the row's Text children, line image and crown
 * ("King Image"), then clears the row through DataReset, so it must run before any other method.
 * SetText fills the fields from a string array, and SetTopBackground starts the crown spinning for
 * the first row. The spin runs in the CoBestAction coroutine held in coBestAction, and each caller
 * stops it before any restart so only one spin runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrefabRankUnit : MonoBehaviour
{
    //총 7개
    //nNum,nName, nTime, nSplit, nValue, nGhost_value, nClear
    private string[] strColor = { "FAF6DAFF", "E5E0BDFF", "C0BC9DFF", "DF49FFFF", "FFFFFFFF", "FFFFFF00" };

    private Sprite[] topSprites;

    private Image image;
    private Text[] texts;

    private GameObject imgLine;
    private Transform transBest;
    private Coroutine coBestAction;

    /// <summary>
    /// Texts are cached in hierarchy order, which fixes the indexes that SetText and DataReset use.
    /// With sprites the row hides its line; without them the background gets strColor[5].
    /// </summary>
    public void SetUI(Sprite[] sprites = null)
    {
        texts = transform.GetComponentsInChildren<Text>();
        imgLine = transform.Find("Line Image").gameObject;
        image = GetComponent<Image>();
        if (sprites != null)
        {
            topSprites = sprites;
            imgLine.SetActive(false);
        }
        else
        {
            image.color = GameDataUtil.HexToColor(strColor[5]);
        }

        transBest = transform.Find("King Image");
        transBest.gameObject.SetActive(false);

        DataReset();
    }

    /// <summary>
    /// Meant to run as a coroutine. After 0.2 seconds it restarts the spin only if the crown is
    /// still shown and the row is active, since StartCoroutine cannot start on an inactive object.
    /// </summary>
    public IEnumerator StartBestAction()
    {
        //대기 후에 Action 호출
        yield return new WaitForSeconds(0.2f);
        if (transBest.gameObject.activeSelf)
        {
            if (coBestAction != null)
            {
                StopCoroutine(coBestAction);
            }
            if (gameObject.activeInHierarchy)
            {
                coBestAction = StartCoroutine(CoBestAction());
            }
        }
    }

    public void SetTopBackground(int nIndex)
    {
        // Only index 0 shows and spins the crown; every other index leaves the row unchanged.
        if (nIndex == 0)
        {
            transBest.gameObject.SetActive(true);
            if (coBestAction != null)
            {
                StopCoroutine(coBestAction);
            }
            if (gameObject.activeInHierarchy)
            {
                coBestAction = StartCoroutine(CoBestAction());
            }
        }
    }
    public void HideLine()
    {
        imgLine.SetActive(false);
    }
    public void SelectUserData()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].color = GameDataUtil.HexToColor(strColor[3]);
        }
    }

    public void DataReset()
    {
        if (coBestAction != null)
        {
            StopCoroutine(coBestAction);
        }
        for (int i = 0; i < texts.Length; i++)
        {
            if (i < 2)
            {
                texts[i].alignment = TextAnchor.MiddleLeft;
                texts[i].color = GameDataUtil.HexToColor(strColor[0]);
            }
            else
            {
                texts[i].alignment = TextAnchor.MiddleCenter;
                if (i == 3)
                {
                    texts[i].color = GameDataUtil.HexToColor(strColor[2]);
                }
                else
                {
                    texts[i].color = GameDataUtil.HexToColor(strColor[1]);
                }
            }

            texts[i].text = "";
        }
        if (image != null)
        {
            image.color = GameDataUtil.HexToColor(strColor[5]);
        }
        imgLine.SetActive(true);
        transBest.gameObject.SetActive(false);
    }

    internal void SetText(string[] vs)
    {
        texts[0].text = vs[0];
        texts[1].text = vs[1];
        // Values are in thousandths, so vs[2]="12345" gives "12.35". float.Parse throws on text
        // that is not a number.
        texts[2].text = string.Format("{0:F2}", float.Parse(vs[2]) * 0.001f);
        // Product of vs[5] and vs[4] in thousandths: vs[5]="2" and vs[4]="1500" give "+3.00".
        texts[3].text = string.Format("+{0:F2}", float.Parse(vs[5]) * float.Parse(vs[4]) * 0.001f);
        texts[4].text = string.Format("{0:F0}", float.Parse(vs[3]));
        texts[5].text = string.Format("{0:F0}", float.Parse(vs[4]));
        texts[6].text = vs[6];

        // texts[0], [1] and [3] are left-aligned and the rest right-aligned. SetText needs at
        // least seven texts and seven strings.
        for (int i = 0; i < texts.Length; i++)
        {
            if (i < 2)
            {
                texts[i].alignment = TextAnchor.MiddleLeft;
            }
            else if (i == 3)
            {
                texts[i].alignment = TextAnchor.MiddleLeft;
            }
            else
            {
                texts[i].alignment = TextAnchor.MiddleRight;
            }
        }
    }

    IEnumerator CoBestAction()
    {
        while (true)
        {
            // Turns 100 degrees per second about Y, scaled by frame time so the speed does not
            // depend on frame rate, and loops until stopped.
            transBest.Rotate(0, 100 * Time.deltaTime, 0);
            yield return null;
        }
    }
}
