/*
 * Fills a total-result panel from a thumbnail and a float array, writing the texts in hierarchy
 * order.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Net.Json;

public class PrefabTotalResultData : MonoBehaviour {
	public void SetText(Sprite img, float[] datas)
    {
        //0:total, 1:average, 2:time, 3:split, 4:value, 5:ghost, 6:best, 7:final
        Text[] texts = transform.GetComponentsInChildren<Text>();
        Image image = transform.Find("Thumbnail").GetComponent<Image>();

        image.sprite = img;
        texts[0].text = datas[0] + "";
        // Indexes 7 and 6 are rounded to whole numbers before MHTime formats them.
        texts[1].text = MHTime.DisplayTime(Mathf.RoundToInt(datas[7]));
        texts[2].text = MHTime.DisplayTime(Mathf.RoundToInt(datas[6]));
        texts[3].text = datas[3] + "";
        texts[4].text = datas[4] + "";
        texts[5].text = datas[5] + "";
        // datas needs nine entries, index 8 included: datas[4]=2 and datas[8]=3 give "+6" and
        // "3x2".
        texts[6].text = string.Format("+{0}", datas[4] * datas[8]);
        texts[7].text = string.Format("{0}x{1}", datas[8], datas[4]);

    }
}
