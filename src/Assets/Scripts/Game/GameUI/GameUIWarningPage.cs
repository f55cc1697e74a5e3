/*
 * Shows a set of warning pages that advance every two seconds until the user agrees or goes home,
 * and reports the choice through Proc. StartA must run first to collect the pages; StartShow
 * starts the cycle with InvokeRepeating and Close stops it with CancelInvoke.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameUIWarningPage : Singleton<GameUIWarningPage>
{
    private GameObject m_goWarningPanel;
    private GameObject[] m_agoWarningObjects;

    private GameObject m_goWarningRootObject;

    private int m_nLoadingPageIndex;

    private GameObject m_disconnectImage;

    // 리턴
    private int m_nRet;
    
    public void StartA()
    {
        m_goWarningPanel = GameObject.Find("WarningPanel");
        m_goWarningRootObject = m_goWarningPanel.transform.Find("WarningPages").gameObject;
        // Pages are found by name, so child i must be named Warning_i; the array size is the child
        // count.
        m_agoWarningObjects = new GameObject[m_goWarningRootObject.transform.childCount];

        for (int i = 0; i < m_goWarningRootObject.transform.childCount; i++)
        {
            m_agoWarningObjects[i] = m_goWarningRootObject.transform.Find("Warning_" + i).gameObject;
        }
        m_disconnectImage = GameObject.Find("UI Disconnect Image");
    }

    public void ConnectSerialPort()
    {
        // Hides the disconnect image.
        m_disconnectImage.SetActive(false);
    }

    public void StartShow()
    {
        m_nRet = 0;

        m_goWarningPanel.SetActive(true);
        m_goWarningRootObject.SetActive(true);
        m_nLoadingPageIndex = 0;

        for (int i = 0; i < m_goWarningRootObject.transform.childCount; i++)
        {
            m_agoWarningObjects[i].SetActive(false);
        }
        m_agoWarningObjects[0].SetActive(true);

        // The first call runs at once, then every 2 s.
        InvokeRepeating("RunWarningPage",0f,2f);
    }

    private void RunWarningPage()
    {
        // With 3 pages, the first call hides index 2 (wrapped from -1) and shows 0; later calls go
        // 0 to 1, 1 to 2, then 2 back to 0.
        int index = m_nLoadingPageIndex - 1;

        if (index < 0)
        {
            index = m_goWarningRootObject.transform.childCount - 1;
        }
        
        m_agoWarningObjects[index].SetActive(false);
        m_agoWarningObjects[m_nLoadingPageIndex].SetActive(true);

        m_nLoadingPageIndex++;

        if (m_nLoadingPageIndex > m_goWarningRootObject.transform.childCount - 1)
        {
            m_nLoadingPageIndex = 0;
        }
    }

    public void Close()
    {
        SingletonA<InputDisplay>.Instance.Clear();
        // Stops the page cycle; otherwise RunWarningPage would keep firing while the panel is
        // hidden.
        CancelInvoke();
        m_goWarningRootObject.SetActive(false);
        m_goWarningPanel.SetActive(false);
    }

    #region Event

    // 버튼 클릭 이벤트
    public bool UIOnClick(float x, float y)
	{
		GameObject obj = GameObjectManager.GetClickedObject2D(new Vector2(x,y), Camera.main);

        if (!m_goWarningPanel.activeInHierarchy)
            return false;

        SingletonA<InputDisplay>.Instance.Display(x, y);

        if (obj == null)
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1");
            return false;
        }

        if (obj.name.Contains("Home"))
        {
            // 2 means home and 1 means agree; StartShow resets the value to 0.
            m_nRet = 2;
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            return true;
        }

        if (obj.name.Contains("Agree"))
        {
            m_nRet = 1;
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            return true;
        }
        return false;
    }

    // 키 패드 이벤트
    public void OnKeypadBegan(string keys)
    {
        if (!m_goWarningPanel.activeInHierarchy)
            return;

        // S agrees and M goes home, giving the same outcomes as the Agree and Home taps.
        if (keys.CompareTo("S") == 0)
        {
            m_nRet = 1;
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            return;
        }

        if (keys.CompareTo("M") == 0)
        {
            m_nRet = 2;
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            return ;
        }
    }
    #endregion

    public int Proc()
    {
        return m_nRet;
    }
}
