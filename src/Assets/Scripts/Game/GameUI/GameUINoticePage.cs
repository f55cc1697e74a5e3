/*
 * Drives a modal notice popup that shows either a scrollable long-text panel or a short-text
 * panel, each with three buttons and matching highlight images. StartA caches the hierarchy once.
 * After that, callers use StartShow, then SetNoticeText and SetNoticeButton, because text and
 * button routing depend on the long/short flag that StartShow sets. Mouse clicks (UIOnClick) and
 * keys (OnKeypadBegan) report the choice through one callback: 10 for close, 11 for the other
 * button. Close paths also hide the popup, restore the saved game state and drop the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameUINoticePage : Singleton<GameUINoticePage>
{
    /// <summary>
    /// Shown in the short panel by NetworkError.
    /// </summary>
    private System.String strNetUpdateError = "COULD NOT COMMUNICATE\nWITH THE SERVER.\nPLEASE CHECK\nYOUR INTERNET CONNECTION\nAND TRY AGAIN.";
    GameObject m_goNoticePanel;                 // Notice UIPanel
    GameObject m_goNoticeShortPanel;            // Short Notice panel
    GameObject m_goNoticeLongPanel;             // Long Notice panel
    /// <summary>
    /// Filled in StartA from the children of "Button GameObjects". Index 0 is the single-button
    /// layout; indices 1 and 2 form the two-button layout.
    /// </summary>
    GameObject[] m_goNoticeLongButtons;         // Notice Long Panel - Buttons
    /// <summary>
    /// Each image is the first child of the button at the same index.
    /// </summary>
    GameObject[] m_goNoticeLongSelectImages;    // Notice Long Panel - Select Image

    GameObject[] m_goNoticeShortButtons;        // Notice Short Panel - Buttons
    GameObject[] m_goNoticeShortSelectImages;   // Notice Short Panel - Select Image


    Transform   m_transNoticeLongContent;       // Long node Content
    Text        m_txtNoticeLong;                // Notice long text
    Text        m_txtNoticeShort;               // Notice short text

    /// <summary>
    /// Also decides whether L and R keys move nSelectIndex.
    /// </summary>
    int     nSelectType;                        // Select Button Type ( 0 : Close , 1 : Up & Close)
    /// <summary>
    /// In the two-button layout, 0 highlights button 2, and S then reports 11. 1 highlights button
    /// 1, and S then closes.
    /// </summary>
    int     nSelectIndex;                       // Select Object Index

    /// <summary>
    /// Saved by SetLastState; Close writes it back to GameMainScript unless it is NONE.
    /// </summary>
    GAME_STATE eLastGAME_STATE;                // Last Status

    /// <summary>
    /// Set by StartShow. It picks which panel's text, buttons and images the other methods touch,
    /// and whether U/D scroll.
    /// </summary>
    bool    bIsLongTextBox;                     // 긴문장인지 짧은문장인지..
    /// <summary>
    /// One U or D press moves the long content 60 units on y.
    /// </summary>
    Vector3 vector3ContentMove;                 // Content Move Vector

    int     m_nRet;

    public delegate void OnCallbackRet(int nRet);
    /// <summary>
    /// Holds at most one handler: SetCallbackRetEnded assigns rather than adds, and Close sets it
    /// to null.
    /// </summary>
    event OnCallbackRet OnCallbackRetEnded;

    /// <summary>
    /// Must run before any other member. GameObject.Find only returns active objects, so
    /// "NoticeUIPanel" must be active when this is called.
    /// </summary>
    public void StartA()
    {
        m_goNoticePanel = GameObject.Find("NoticeUIPanel");

        m_goNoticeLongPanel = m_goNoticePanel.transform.Find("Long Notice").gameObject;
        m_goNoticeShortPanel = m_goNoticePanel.transform.Find("Short Notice").gameObject;
        
        m_goNoticePanel.transform.localPosition = Vector3.zero;
        

        m_goNoticeLongPanel.SetActive(false);
        m_goNoticeShortPanel.SetActive(false);

        m_goNoticeLongButtons = new GameObject[3];
        m_goNoticeShortButtons = new GameObject[3];

        m_goNoticeLongSelectImages = new GameObject[3];
        m_goNoticeShortSelectImages = new GameObject[3];

        // Expects each "Button GameObjects" node to have at least three children, each with a
        // first child used as its highlight.
        for (int i=0; i<3; i++)
        {
            m_goNoticeLongButtons[i] = m_goNoticeLongPanel.transform.Find("Button GameObjects").GetChild(i).gameObject;
            m_goNoticeLongSelectImages[i] = m_goNoticeLongButtons[i].transform.GetChild(0).gameObject;

            m_goNoticeShortButtons[i] = m_goNoticeShortPanel.transform.Find("Button GameObjects").GetChild(i).gameObject;
            m_goNoticeShortSelectImages[i] = m_goNoticeShortButtons[i].transform.GetChild(0).gameObject;

            m_goNoticeLongButtons[i].SetActive(false);
            m_goNoticeLongSelectImages[i].SetActive(false);

            m_goNoticeShortButtons[i].SetActive(false);
            m_goNoticeShortSelectImages[i].SetActive(false);
        }

        m_transNoticeLongContent = m_goNoticeLongPanel.transform.Find("Scroll View/Viewport/Content");
        m_txtNoticeLong = m_goNoticeLongPanel.transform.Find("Scroll View/Viewport/Content/Long Info Text").GetComponent<Text>();
        m_txtNoticeShort = m_goNoticeShortPanel.transform.Find("Short InfoText").GetComponent<Text>();

        vector3ContentMove = new Vector3(0f, 60f, 0f);
    }

    public void SetActive(bool isActive)
    {
        // Clears the input display marker on every visibility change.
        SingletonA<InputDisplay>.Instance.Clear();

        m_goNoticePanel.SetActive(isActive);
    }

    public void SetLastState(GAME_STATE eGAME_STATE)
    {
        this.eLastGAME_STATE = eGAME_STATE;
    }

    /// <summary>
    /// Resets the selection and result, shows the root, then enables only the requested panel.
    /// </summary>
    public void StartShow(bool isLong)
    {
        m_nRet = 0;
        nSelectType = 0;
        nSelectIndex = 0;

        SetActive(true);
        m_goNoticeLongPanel.SetActive(false);
        m_goNoticeShortPanel.SetActive(false);

        bIsLongTextBox = isLong;

        // Puts the long content back at its start so the scroll offset of an earlier notice does
        // not carry over.
        m_transNoticeLongContent.localPosition = Vector3.zero;

        if (isLong)
            m_goNoticeLongPanel.SetActive(true);
        else
            m_goNoticeShortPanel.SetActive(true);
    }

    public void Close()
    {
        SetActive(false);

        m_goNoticeLongPanel.SetActive(false);
        m_goNoticeShortPanel.SetActive(false);

        m_nRet = 0;

        // NONE means no state was saved, so the game state is left as it is.
        if (GAME_STATE.NONE != this.eLastGAME_STATE)
            GameMainScript.eGAME_STATE = this.eLastGAME_STATE;

        // Because of this, each new showing needs SetCallbackRetEnded again.
        OnCallbackRetEnded = null;
    }

    /// <summary>
    /// Returns true only when a recognised button was hit. Close and Back close the popup; Update
    /// (long) or Ok (short) report 11 and leave it open.
    /// </summary>
    public bool UIOnClick(float x, float y, bool show)
    {
        GameObject[] goClickObjs;

        // The hit test runs before the active check, so it happens even when the popup is hidden.
        goClickObjs = GameObjectManager.GetClickedObjects2D(new Vector2(x, y), Camera.main);

        if (false == m_goNoticePanel.activeInHierarchy)
            return false;

        if (show)
            InputDisplay.Instance.Display(x, y);

        // A null hit result counts as a miss and plays the miss sound.
        if (null == goClickObjs)
        {
            AudioPlayer.Instance.Play("MissA", "MissA1", false);
            return false;
        }

        // Names are matched by substring, and the first matching object in the hit list decides
        // the outcome.
        for (int i = 0; i < goClickObjs.Length; i++)
        {
            if (goClickObjs[i].name.Contains("Close") || goClickObjs[i].name.Contains("Back"))
            {
                AudioPlayer.Instance.Play("Etc", "Button", false);
                // The callback must fire before Close, because Close sets the event to null.
                if (null != OnCallbackRetEnded)
                    OnCallbackRetEnded(10);
                Close();
                return true;
            }
            else
            {
                if (bIsLongTextBox)
                {
                    // Reports 11 without closing, so the handler decides what happens next.
                    if (goClickObjs[i].name.Contains("Update"))
                    {
                        AudioPlayer.Instance.Play("Etc", "Button", false);
                        if (null != OnCallbackRetEnded)
                            OnCallbackRetEnded(11);
                        return true;
                    }
                }
                else
                {
                    if (goClickObjs[i].name.Contains("Ok"))
                    {
                        AudioPlayer.Instance.Play("Etc", "Button", false);
                        if (null != OnCallbackRetEnded)
                            OnCallbackRetEnded(11);
                        return true;
                    }
                }
            }
        }
        // Hits on nothing recognised return false silently.
        return false;
    }

    /// <summary>
    /// Each key letter is compared exactly and checked separately, so only one branch matches a
    /// given string.
    /// </summary>
    public void OnKeypadBegan(string keys)
    {
        if (false == m_goNoticePanel.activeInHierarchy)
            return;

        if (keys.CompareTo("S") == 0)
        {
            // In the single-button layout, S always closes whatever nSelectIndex holds.
            if (nSelectType == 0)
            {
                AudioPlayer.Instance.Play("Etc", "Button", false);
                // Close Button
                if (OnCallbackRetEnded != null)
                    OnCallbackRetEnded(10);
                Close();
            }
            else if (bIsLongTextBox)
            {
                AudioPlayer.Instance.Play("Etc", "Button", false);
                // Index 0 reports 11 and keeps the popup open; index 1 reports 10 and closes.
                if (nSelectIndex == 0)
                {
                    // Up Button
                    if (OnCallbackRetEnded != null)
                        OnCallbackRetEnded(11);
                }
                else
                {
                    // Close Button
                    if (OnCallbackRetEnded != null)
                        OnCallbackRetEnded(10);
                    Close();
                }
            }
            else
            {
                // Same routing as the long panel.
                AudioPlayer.Instance.Play("Etc", "Button", false);
                if (nSelectIndex == 0)
                {
                    // Up Button
                    if (OnCallbackRetEnded != null)
                        OnCallbackRetEnded(11);
                }
                else
                {
                    // Close Button
                    if (OnCallbackRetEnded != null)
                        OnCallbackRetEnded(10);
                    Close();
                }
            }
        }

        if (keys.CompareTo("U") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Move", false);
            if (bIsLongTextBox)
            {
                // U lowers the content by 60 and D raises it by 60. Example: starting from 0, two
                // D presses leave y at 120.
                m_transNoticeLongContent.localPosition -= vector3ContentMove;
            }
        }

        if (keys.CompareTo("D") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Move", false);
            if (bIsLongTextBox)
            {
                m_transNoticeLongContent.localPosition += vector3ContentMove;
            }
        }

        if (keys.CompareTo("L") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Move", false);
            // The index wraps within 0..1: L from 0 gives 1, and R from 1 gives 0. With type 0 it
            // stays at 0, but the highlight is still refreshed.
            if (nSelectType == 1)
            {
                nSelectIndex--;
                if (nSelectIndex < 0)
                    nSelectIndex = 1;
            }

            SelectIndex();
        }

        if (keys.CompareTo("R") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Move", false);
            if (nSelectType == 1)
            {
                nSelectIndex++;
                if (nSelectIndex > 1)
                    nSelectIndex = 0;
            }

            SelectIndex();
        }
    }

    /// <summary>
    /// StartShow and Close both reset m_nRet to 0.
    /// </summary>
    public int Proc()
    {
        return m_nRet;
    }

    /// <summary>
    /// Replaces any handler already set.
    /// </summary>
    public void SetCallbackRetEnded(OnCallbackRet callback)
    {
        OnCallbackRetEnded = callback;
    }

    /// <summary>
    /// Call after StartShow, since bIsLongTextBox picks the target text.
    /// </summary>
    public void SetNoticeText(string txt)
    {
        if (bIsLongTextBox)
            m_txtNoticeLong.text = txt;
        else
            m_txtNoticeShort.text = txt;
    }

    /// <summary>
    /// Turns the short panel off for one frame, then back on the next. It is meant to run as a
    /// coroutine.
    /// </summary>
    System.Collections.IEnumerator DelayPopShow()
    {
        yield return null;
        m_goNoticeShortPanel.SetActive(false);
        yield return null;

        m_goNoticeShortPanel.SetActive(true);
    }

    /// <summary>
    /// Only the current panel's buttons are hidden.
    /// </summary>
    void HideAllButtons()
    {
        if (bIsLongTextBox)
        {
            for (int i = 0; i < m_goNoticeLongButtons.Length; i++)
                m_goNoticeLongButtons[i].SetActive(false);
        }
        else
        {
            for (int i = 0; i < m_goNoticeShortButtons.Length; i++)
                m_goNoticeShortButtons[i].SetActive(false);
        }
    }

    /// <summary>
    /// Type 0 shows button 0; any other type shows buttons 1 and 2. L/R only cycle when the type is
    /// exactly 1.
    /// </summary>
    public void SetNoticeButton(int type)
    {
        this.nSelectType = type;
        nSelectIndex = 0;

        HideAllButtons();

        if (bIsLongTextBox)
        {
            if (nSelectType == 0)
            {
                m_goNoticeLongButtons[0].SetActive(true);
            }
            else
            {
                m_goNoticeLongButtons[2].SetActive(true);
                m_goNoticeLongButtons[1].SetActive(true);
            }
        }
        else
        {
            if (nSelectType == 0)
            {
                m_goNoticeShortButtons[0].SetActive(true);
            }
            else
            {
                m_goNoticeShortButtons[2].SetActive(true);
                m_goNoticeShortButtons[1].SetActive(true);
            }
        }

        // The highlight is refreshed after the buttons change so it matches the reset index of 0.
        SelectIndex();
    }

    /// <summary>
    /// For type 0 it lights image 0. Otherwise index 0 lights image 2 and index 1 lights image 1,
    /// turning the other one off.
    /// </summary>
    void SelectIndex()
    {
        if (bIsLongTextBox)
        {
            if (nSelectType == 0)
            {
                m_goNoticeLongSelectImages[0].SetActive(true);
            }
            else
            {
                if (nSelectIndex == 0)
                {
                    m_goNoticeLongSelectImages[1].SetActive(false);
                    m_goNoticeLongSelectImages[2].SetActive(true);
                }
                else
                {
                    m_goNoticeLongSelectImages[2].SetActive(false);
                    m_goNoticeLongSelectImages[1].SetActive(true);
                }
            }
        }
        else
        {
            if (nSelectType == 0)
            {
                m_goNoticeShortSelectImages[0].SetActive(true);
            }
            else
            {
                if (nSelectIndex == 0)
                {
                    m_goNoticeShortSelectImages[1].SetActive(false);
                    m_goNoticeShortSelectImages[2].SetActive(true);
                }
                else
                {
                    m_goNoticeShortSelectImages[2].SetActive(false);
                    m_goNoticeShortSelectImages[1].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Opens the short panel with the connection message and a single close button. The call order
    /// matters because the text and buttons follow the flag that StartShow sets.
    /// </summary>
    internal void NetworkError()
    {
        StartShow(false);
        SetNoticeText(strNetUpdateError);
        SetNoticeButton(0);
    }
}
