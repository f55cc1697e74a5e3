/*
 * Shows one line of a result list. ChangeText writes the number, time, difference and a MISS/HIT
 * mark, picks a striped background and a comparison icon, and shows the row. BestChange swaps in
 * the best icon and line, ReSetChange restores the icon saved in _nTempSpriteIndex, and Hide hides
 * the row. ChangeText, BestChange and Hide call Setting, which looks up the children and loads the
 * sprites again on every call. ReSetChange does not call it, so an earlier BestChange or Hide must
 * have set _this_best_line.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabRankingResultData : MonoBehaviour
{
    //0,1,2 : 번호, 타이밍, 차이점
    private Text[] m_aTexts;

    //이미지 이미지 + 베스트 이미지
    private Image m_Image, m_ImageBest;

    //글씨들 색
    private string[] TextColor = { "FF001FFF", "FFFFFFFF", "464545FF", "D1D1D1FF", "00000000", "61B0FFFF", "FFA922FF", "79C12FFF" };

    private Image m_imageBoxBg;
    private Sprite[] m_spriteBoxBg = new Sprite[2];

    private Sprite[] m_spriteIcons = new Sprite[4];

    /// <summary>
    /// Reads eight hex digits as red, green, blue and alpha bytes. A shorter string makes Substring
    /// throw, and digits that are not hex make byte.Parse throw.
    /// </summary>
    private Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

        return new Color32(r, g, b, a);
    }

    //컴포넌트 정리 함수
    private void Setting()
    {
        GameObject ob = gameObject.transform.Find("DataList").gameObject;
        m_aTexts = ob.transform.GetComponentsInChildren<Text>();
        m_Image = ob.transform.Find("Compare Image").gameObject.GetComponent<Image>();

        // "Best Image" is looked up beside DataList, under this row's own transform.
        m_ImageBest = ob.transform.parent.Find("Best Image").gameObject.GetComponent<Image>();

        m_imageBoxBg = ob.GetComponent<Image>();

       
        m_spriteBoxBg[0] = Resources.Load<Sprite>("Image/Game07Result/ResultDataBox/ResultDataBoxBox2");
        m_spriteBoxBg[1] = Resources.Load<Sprite>("Image/Game07Result/ResultDataBox/ResultDataBoxBox1");

        m_spriteIcons[0] = Resources.Load<Sprite>("Image/Game07Result/Game07ResultSame");
        m_spriteIcons[1] = Resources.Load<Sprite>("Image/Game07Result/Game07ResultUp");
        m_spriteIcons[2] = Resources.Load<Sprite>("Image/Game07Result/Game07ResultDown");
        m_spriteIcons[3] = Resources.Load<Sprite>("Image/Game07Result/Game07ResultBest");
    }


    //텍스트 출력함수
    public void ChangeText(int num, float time, float split, int img_idx, int mission)
    {
        Setting();
        // Two digits with zero padding: 3 becomes "03".
        m_aTexts[0].text = string.Format("{0:D2}", num);
        //시간
        m_aTexts[1].text = string.Format("{0:F2}", time * 0.001f);
        //차이
        m_aTexts[2].text = string.Format("{0:F2}", split * 0.001f);

        // Even numbers get the first sprite and odd numbers the second, which stripes the rows. A
        // negative num gives index -1 and throws.
        m_imageBoxBg.sprite = m_spriteBoxBg[num % 2];

        // Index 3 and above leave the icon and the saved index unchanged, so ReSetChange goes back
        // to the last icon below 3.
        if (img_idx < 3)
        {
            _nTempSpriteIndex = img_idx;
            m_Image.sprite = m_spriteIcons[img_idx];
           
        }
       
        // Any mission other than 0 or 1 leaves the fourth text as it was.
        if (mission == 0)
        {
            //MISS
            m_aTexts[3].text = "MISS";
            m_aTexts[3].color = HexToColor(TextColor[6]);
        }
        else if (mission == 1)
        {
            //HIT
            m_aTexts[3].text = "HIT";
            m_aTexts[3].color = HexToColor(TextColor[5]);

        }
        if (gameObject != null)
        {
            gameObject.SetActive(true);
        }
        
    }
    GameObject _this_best_line;
    Sprite _tempSprite;
    int _nTempSpriteIndex;
    public void BestChange()
    {
        Setting();
        // Index 3 is the best icon; the earlier icon stays saved in _nTempSpriteIndex.
        m_Image.sprite = m_spriteIcons[3];
        if(_this_best_line == null)
        {
            _this_best_line = m_ImageBest.gameObject;
        }
        _this_best_line.SetActive(true);
    }
    public void ReSetChange()
    {
        m_Image.sprite = m_spriteIcons[_nTempSpriteIndex];
        _this_best_line.SetActive(false);
    }
    //비활성화 함수
    public void Hide()
    {
        Setting();
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
        if (_this_best_line == null)
        {
            _this_best_line = m_ImageBest.gameObject;
        }
        _this_best_line.SetActive(false);
    }
}
