/*
 * Runs the rule panel as a polled page. Clicks on Start, Home or SettingButton, or the S, M or LM
 * keys, store a result code of 1, 2 or 3, which Proc returns to the caller. StartShow opens the
 * panel and resets the code to 0. Close hides the panel and clears the input display.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Game06UIRulePage : Singleton<Game06UIRulePage>
{
    private GameObject m_goRulePanel;
    private GameObject[] m_agoRuleObjects;
    private GameObject m_goRuleRootObject;

    private int m_nRulePageIndex;
    private int m_nRet;
    
    public void StartA()
    {
        m_goRulePanel = GameObject.Find("RulePanel");
        // StartA leaves the panel hidden, so it appears only through StartShow.
        Close();
    }

    public void StartShow()
    {
        // Proc never clears the code, so resetting it here stops a code from an earlier showing
        // being reported again.
        m_nRet = 0;
        m_goRulePanel.SetActive(true);
    }

    public void Close()
    {
        SingletonA<InputDisplay>.Instance.Clear();
        m_goRulePanel.SetActive(false);
    }

    /// <summary>
    /// Returns true only for a recognised button. Start and SettingButton must match exactly, while
    /// Home matches any object whose name contains it.
    /// </summary>
    public bool UIOnClick(float x, float y)
    {
        // The hit test runs first, but nothing else happens while the panel is inactive. Otherwise
        // the touch point is displayed, and a miss sound plays when nothing was hit.
        GameObject goObject = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);

        if (m_goRulePanel.activeInHierarchy == false) { return false; }

        SingletonA<InputDisplay>.Instance.Display(x, y);

        if (goObject == null)
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
            return false;
        }

        else if (goObject.name.Equals("Start"))
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            m_nRet = 1;
            return true;
        }

        else if (goObject.name.Contains("Home"))
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            m_nRet = 2;
            return true; 
        }
        else if (goObject.name.Equals("SettingButton"))
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            m_nRet = 3;
            return true;
        }

        return false;
    }

    public void OnKeypadBegan(string keys)
    {
        // Keys are ignored while the panel is inactive. S, M and LM set codes 1, 2 and 3; any
        // other key leaves the code unchanged.
        if (m_goRulePanel.activeInHierarchy == false) { return; }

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
