using System;
using UnityEngine;

public class Game07UIRulePage : Singleton<Game07UIRulePage>
{
    private GameObject m_goRulePanel;
    private GameObject[] m_agoRuleObjects;
    private GameObject m_goRuleRootObject;
    private int m_nRulePageIndex;
    private int m_nRet = 0;
    /// <summary>
    /// 공통함수 오브젝트 초기화
    /// </summary>
    public void StartA()
    {
        m_goRulePanel = GameObject.Find("RulePanel");                                                   //규칙 화면
        Close();
    }

    /// <summary>
    /// 규칙 화면 보이기
    /// </summary>
    public void StartShow()
    {
        m_nRet = 0;
        m_goRulePanel.SetActive(true);
    }

    /// <summary>
    /// 규칙 화면 닫기
    /// </summary>
    public void Close()
    {
        InputDisplay.Instance.Clear();
        m_goRulePanel.SetActive(false);
    }

    /// <summary>
    /// Ui에서 선택된 Layer[UI]와 겹친 점 클릭시 작동을 구현
    /// </summary>
    /// <param name="x">클릭된 X좌표</param>
    /// <param name="y">클릭된 Y좌표</param>
    /// <returns></returns>
    public bool UIOnClick(float x, float y)
    {
        if (!m_goRulePanel.activeInHierarchy)
            return false;

        GameObject obj = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);

        InputDisplay.Instance.Display(x, y);

        if (obj == null)
        {
            AudioPlayer.Instance.Play("MissA", "MissA1");
            return false;
        }

        if (obj.name.Equals("Start"))
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            m_nRet = 1;
            return true;
        }
        else if (obj.name.Contains("Home"))
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            m_nRet = 2;
            return true;
        }
        else if (obj.name.Equals("SettingButton"))
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            m_nRet = 3;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 아두이노 버튼에 따른 동작
    /// </summary>
    /// <param name="keys">아두이노에서 전달받은 값</param>
    public void OnKeypadBegan(string keys)
    {
        if (!m_goRulePanel.activeInHierarchy)
            return;

        if (keys.CompareTo("S") == 0)               //선택
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            m_nRet = 1;
        }
        else if (keys.CompareTo("LM") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            m_nRet = 3;
        }
        else if (keys.CompareTo("M") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            m_nRet = 2;
        }
        
    }

    /// <summary>
    /// Button처리 게이지 화면에서 무엇을 선택했는지 처리하는 메시지 반환
    /// </summary>
    /// <returns></returns>
    public int Proc()
    {
        return m_nRet;
    }
}
