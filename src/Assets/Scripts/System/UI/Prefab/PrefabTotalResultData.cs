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

        float[] tm = datas;

        image.sprite = img;
        texts[0].text = tm[0] + "";
        texts[1].text = MHTime.DisplayTime(Mathf.RoundToInt(tm[7]));
        texts[2].text = MHTime.DisplayTime(Mathf.RoundToInt(tm[6]));
        texts[3].text = tm[3] + "";
        texts[4].text = tm[4] + "";
        texts[5].text = tm[5] + "";
        texts[6].text = string.Format("+{0}", tm[4] * tm[8]);
        texts[7].text = string.Format("{0}x{1}", tm[8], tm[4]);

    }
}
