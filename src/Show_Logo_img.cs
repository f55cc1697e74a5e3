/*
 * Copies a sprite shared through a static field onto this object's UI Image, checking once per
 * real-time second until the sprite is set or the attempts run out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class Show_Logo_img : MonoBehaviour
{
    public static Sprite logo_img;
    UnityEngine.UI.Image thisImg;
    /// <summary>
    /// A real-time wait keeps the polling going even while Time.timeScale is zero.
    /// </summary>
    WaitForSecondsRealtime wait = new WaitForSecondsRealtime(1f);

    int maxCount = 5;
    void OnEnable()
    {
        thisImg = GetComponent<UnityEngine.UI.Image>();
        if(thisImg.sprite != logo_img)
            StartCoroutine(SetLogoImg());
    }
    private void Start()
    {
        wait = new WaitForSecondsRealtime(1f);
        thisImg = GetComponent<UnityEngine.UI.Image>();
        StartCoroutine(SetLogoImg());
    }

    IEnumerator SetLogoImg()
    {
        UnityEngine.Debug.Log("[show logo] start load image");
        int count = 0;
        while (true)
        {
            // Checks run for count 0 through 5, so there are at most six before the coroutine
            // gives up.
            if (count > maxCount) yield break;
            if (logo_img != null)
            {
                thisImg.sprite = logo_img;
                yield break;
            }
            count++;
            yield return wait;
        }
    }

}
