/*
 * Runs the result screen: it shows the score, lets the player pick Back, Agree or Home by touch or
 * with the L, R and S keys, and exposes the pick as an integer code that Game04MainScript reads
 * from Proc each frame. Codes: 0 idle on the result view, 1 Agree, 2 Home, 3 Back from the result
 * view, 4 Back from the view where the buttons sit on the shooting page, 5 idle in that view.
 * ChangeButton moves the three-button group between the result object and the shooting panel and
 * switches between idle codes 0 and 5. Showing the page starts the MHTime count and hiding it
 * stops the count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0109

public class Game04UIResultPage : SingletonA<Game04UIResultPage>
{
    Sprite m_spriteTemp;

    GameObject m_goResultObject;

    GameObject m_goThreeBtn;
    GameObject[] m_goSelectImages;
    /// <summary>
    /// The code returned by Proc. It stays set until Close, StartA or ChangeButton resets it, so
    /// the main loop sees the same value every frame until then.
    /// </summary>
    int m_nRet;
    /// <summary>
    /// Highlighted button: 0 Back, 1 Agree, 2 Home, matching the order of the highlight images.
    /// </summary>
    int nSelectIndex;

    Text[] m_scoreTexts;

    private Transform m_transBackImage;
    private Vector3 backVector;
    private Quaternion zeroQuaternion;

    /// <summary>
    /// Looks up the objects once, when the singleton is created; the highlight images are the first
    /// child of each of the first three children of ThreeBtn.
    /// </summary>
    Game04UIResultPage()
    {
        m_goResultObject = GameObject.Find("GameResult");
        m_scoreTexts = m_goResultObject.transform.Find("Text Object").GetComponentsInChildren<Text>();
        m_goThreeBtn = m_goResultObject.transform.Find("ThreeBtn").gameObject;
        SetGameObjectSelectImage(3);

        m_transBackImage = m_goThreeBtn.transform.Find("Back");
        // A 180-degree turn about Y, applied to the Back image when the buttons move to the
        // shooting page; the identity rotation restores it.
        backVector = new Vector3(0, 180f, 0);
        zeroQuaternion = Quaternion.identity;
        m_transBackImage.localRotation = zeroQuaternion;
    }

    public bool GetActive()
    {
        return m_goResultObject.activeSelf;
    }

    public void SetActive(bool bActive)
    {
        if (bActive)
        {
            // Showing the page starts the MHTime count that the main loop checks while the code is
            // 0 or 5; hiding the page stops it.
            Singleton<MHTime>.Instance.CountSet(0, 0, 5, 0);
        }
        else
        {
            Singleton<MHTime>.Instance.StopCount();
        }
        m_goResultObject.SetActive(bActive);
    }

    public void Close()
    {
        m_nRet = 0;
        SetActive(false);
    }

    public void StartA(int nDataIndex = 0)
    {
        m_nRet = 0;
        SetActive(true);
        ResultShow(nDataIndex);
        SingletonA<InputDisplay>.Instance.Clear();
        Singleton<ConnectPanel>.Instance.LockCursor(false);
    }

    /// <summary>
    /// Resets the Back image and moves the highlight to Agree. Then it writes the same score,
    /// element 5 of the chosen m_listPushData entry cast to int, into every score text.
    /// </summary>
    public void ResultShow(int nDataIndex)
    {
        m_transBackImage.localRotation = zeroQuaternion;
        nSelectIndex = 1;
        AllUnSelectImage();
        m_goSelectImages[nSelectIndex].SetActive(true);

        for (int i = 0; i < m_scoreTexts.Length; i++)
        {
            m_scoreTexts[i].text = ((int)Game04DataUtil.m_listPushData[nDataIndex][5]).ToString();
        }

        // On Windows, when the process check passes, the score, element 6 and the whole list are
        // sent to the server under game4.
        if (Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (MHFileManager.ProcessCheck(Game04MainScript.strProcess) == true)
            {
                Singleton<HttpHandler>.Instance.SendDataServer("game4", (int)Game04DataUtil.m_listPushData[nDataIndex][5], (int)Game04DataUtil.m_listPushData[nDataIndex][6], 1, Game04DataUtil.m_listPushData);
            }
        }
    }

    public bool UIOnClick(float x, float y, bool show)
    {
        GameObject clickedObject = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);
        //처음 View에서 endgame
        if (m_nRet == 5)
        {
            RaycastHit2D[] raycastAll = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(new Vector2(x, y)), Vector2.zero, 0f);
            if (raycastAll == null) return false;
            for (int i = 0; i < raycastAll.Length; i++)
            {
                if (raycastAll[i].collider.gameObject.name.Contains("Back"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                    // In this branch the code is 5 when the loop starts, so Back yields 4.
                    if (m_nRet == 0)
                    {
                        m_nRet = 3;
                    }
                    else if (m_nRet == 5)
                    {
                        m_nRet = 4;
                    }

                    AllUnSelectImage();
                    nSelectIndex = 0;
                    m_goSelectImages[nSelectIndex].SetActive(true);

                    return true;
                }
                else if (raycastAll[i].collider.gameObject.name.Contains("Agree"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                    m_nRet = 1;
                    AllUnSelectImage();
                    nSelectIndex = 1;
                    m_goSelectImages[nSelectIndex].SetActive(true);
                    return true;
                }
                else if (raycastAll[i].collider.gameObject.name.Contains("Home"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                    m_nRet = 2;
                    AllUnSelectImage();
                    nSelectIndex = 2;
                    m_goSelectImages[nSelectIndex].SetActive(true);
                    return true;
                }
            }
            return false;
        }
        //결과 View에서 일반적 처리
        else
        {
            // Result view: input counts only while the page is visible, and a touch that hits
            // nothing plays the miss sound.
            if (m_goResultObject.activeInHierarchy == false) return false;

            if (show)
            {
                SingletonA<InputDisplay>.Instance.Display(x, y);
            }

            if (clickedObject == null)
            {
                SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
                return false;
            }

            // Names are matched by substring and in this order, so a name that contains both Back
            // and Agree counts as Back.
            if (clickedObject.name.Contains("Back"))
            {
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                if (m_nRet == 0)
                {
                    m_nRet = 3;
                }
                else if (m_nRet == 5)
                {
                    m_nRet = 4;
                }

                AllUnSelectImage();
                nSelectIndex = 0;
                m_goSelectImages[nSelectIndex].SetActive(true);

                return true;
            }
            else if (clickedObject.name.Contains("Agree"))
            {
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                m_nRet = 1;
                AllUnSelectImage();
                nSelectIndex = 1;
                m_goSelectImages[nSelectIndex].SetActive(true);
                return true;
            }
            else if (clickedObject.name.Contains("Home"))
            {
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                m_nRet = 2;
                AllUnSelectImage();
                nSelectIndex = 2;
                m_goSelectImages[nSelectIndex].SetActive(true);
                return true;
            }
            return false;
        }
    }

    public void OnKeypadBegan(string keys)
    {
        // Keys are accepted while the page is visible, or while the buttons sit on the shooting
        // page (code 5).
        if (m_nRet != 5 && (m_goResultObject.activeInHierarchy == false)) return;
        if (keys.CompareTo("S") == 0)
        {
            // S confirms the highlighted button: index 0 gives 3 or 4 depending on the view, 1
            // gives Agree, 2 gives Home.
            if (nSelectIndex == 0)
            {
                if (m_nRet == 0)
                {
                    m_nRet = 3;
                }
                else if (m_nRet == 5)
                {
                    m_nRet = 4;
                }

            }
            else if (nSelectIndex == 1)
            {
                m_nRet = 1;
            }
            else if (nSelectIndex == 2)
            {
                m_nRet = 2;
            }
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
        }
        else if (keys.CompareTo("L") == 0)
        {
            SelectButton(false);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
        }
        else if (keys.CompareTo("R") == 0)
        {
            SelectButton(true);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
        }
    }

    /// <summary>
    /// Moves the highlight with wrap-around: R from 2 goes to 0, and L from 0 goes to 2.
    /// </summary>
    void SelectButton(bool up)
    {
        AllUnSelectImage();

        if (up == true)
        {
            nSelectIndex++;

            if (nSelectIndex > 2)
            {
                nSelectIndex = 0;
            }
        }
        else
        {
            nSelectIndex--;

            if (nSelectIndex < 0)
            {
                nSelectIndex = 2;
            }
        }

        m_goSelectImages[nSelectIndex].SetActive(true);
    }

    void AllUnSelectImage()
    {
        for (int i = 0; i < m_goSelectImages.Length; i++)
        {
            m_goSelectImages[i].SetActive(false);
        }
    }

    /// <summary>
    /// Rotate is relative, so the Back image is restored only by the false branch or by ResultShow;
    /// two true calls in a row would turn it back to its starting angle.
    /// </summary>
    public void ChangeButton(bool bOnShootPage)
    {
        if (bOnShootPage)
        {
            this.m_transBackImage.Rotate(this.backVector);
            // Reparenting keeps the buttons visible while the result object is hidden, and the
            // shooting page's menu button is hidden at the same time.
            this.m_goThreeBtn.transform.SetParent(Singleton<Game04UIShootPage>.Instance.m_goShootPanel.transform);
            Singleton<Game04UIShootPage>.Instance.HideMenuButton();
            m_nRet = 5;
        }
        else
        {
            this.m_transBackImage.localRotation = zeroQuaternion;
            m_goThreeBtn.transform.SetParent(m_goResultObject.transform);
            m_nRet = 0;
        }
    }

    /// <summary>
    /// Only a count of 3 fills the array; any other count leaves it unset.
    /// </summary>
    void SetGameObjectSelectImage(int count)
    {
        if (count == 3)
        {
            m_goSelectImages = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                m_goSelectImages[i] = m_goThreeBtn.transform.GetChild(i).GetChild(0).gameObject;
            }
        }
    }

    /// <summary>
    /// Read every frame by Game04MainScript; reading does not reset the code.
    /// </summary>
    public int Proc()
    {
        return m_nRet;
    }
}
