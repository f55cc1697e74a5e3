/*
 * Drives the rule screen found as RulePanel. StartShow clears the code and opens the panel,
 * touches and keys set a code, and a caller reads it through Proc. Codes: 1 Start, 2 Home, 3
 * settings.
 */
using System;
using UnityEngine;

public class Game04UIRulePage : Singleton<Game04UIRulePage>
{
    GameObject m_goRulePanel;
    GameObject[] m_agoRuleObjects;
    GameObject m_goRuleRootObject;
    int m_nRulePageIndex;
    int m_nRet;

    public void StartA()
    {
        m_goRulePanel = GameObject.Find("RulePanel");
        Close();
    }

    public void StartShow()
    {
        m_nRet = 0;
        m_goRulePanel.SetActive(true);
    }

    /// <summary>
    /// Clears the touch markers but keeps m_nRet, so the last code stays readable until StartShow
    /// runs.
    /// </summary>
    public void Close()
    {
        SingletonA<InputDisplay>.Instance.Clear();
        m_goRulePanel.SetActive(false);
    }

    public bool UIOnClick(float x, float y)
    {
        GameObject clickedObject = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);

        if (m_goRulePanel.activeInHierarchy == false) return false;

        SingletonA<InputDisplay>.Instance.Display(x, y);
        
        if (clickedObject == null)
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
            return false;
        }

        // Start and SettingButton must match exactly, while any name containing Home counts.
        if (clickedObject.name.Equals("Start"))
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            m_nRet = 1;
            return true;
        }
        else if (clickedObject.name.Contains("Home"))
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            m_nRet = 2;
            return true;
        }
        else if (clickedObject.name.Equals("SettingButton"))
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            m_nRet = 3;
            return true;
        }

        return false;
    }

    public void OnKeypadBegan(string keys)
    {
        if (m_goRulePanel.activeInHierarchy == false) return;
        // S, M and LM are the key equivalents of Start, Home and settings; other keys are ignored.
        if (keys.CompareTo("S") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            m_nRet = 1;
        }
        else if (keys.CompareTo("M") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            m_nRet = 2;
        }
        else if (keys.CompareTo("LM") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            m_nRet = 3;
        }
    }

    public int Proc()
    {
        return m_nRet;
    }
}
