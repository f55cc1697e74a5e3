/*
 * Shows one character slot either as text or as a sprite, never both. The ShowChar toggle is used
 * by SetText and by both SetImage overloads. UISetup must run first to cache the two child
 * components. The single-argument SetImage resizes the image to the sprite's native size; the
 * coloured overload keeps the current size. OnReset hides both and whitens the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabMissionChar : MonoBehaviour
{
    private Image image;
    private Text text;
    
    public void UISetup()
    {
        image = transform.Find("Char Image").GetComponent<Image>();
        text = transform.Find("Char Text").GetComponent<Text>();
    }

    public void SetText(string strChar)
    {
        text.text = strChar;
        text.fontSize = 60;
        
        ShowChar(0);
    }

    public void SetImage(Sprite sprite)
    {
        image.sprite = sprite;
        image.SetNativeSize();

        ShowChar(1);
    }

    public void SetImage(Sprite sprite, Color color)
    {
        image.sprite = sprite;
        image.color = color;

        ShowChar(1);
    }

    private void ShowChar(int idx)
    {
        if(idx == 0)
        {
            image.gameObject.SetActive(false);
            text.gameObject.SetActive(true);
        }
        else
        {
            image.gameObject.SetActive(true);
            text.gameObject.SetActive(false);
        }
    }

    public void OnReset()
    {
        image.gameObject.SetActive(false);
        text.gameObject.SetActive(false);
        image.color = Color.white;
    }
}
