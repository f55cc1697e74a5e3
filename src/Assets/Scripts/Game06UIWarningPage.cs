/*
 * Shows a warning panel whose pages cycle every two seconds and records whether the player agreed
 * or went home, readable through Proc. StartA collects the pages and the disconnect image.
 * StartShow resets the result, shows page 0 and starts the repeating RunWarningPage timer, and
 * Close cancels that timer. Taps on Agree or Home, or the S or M keys, set the result to 1 or 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game06UIWarningPage : Singleton<Game06UIWarningPage>
{
    private GameObject m_goWarningPanel = null;
    private GameObject[] m_agoWarningObjects = null;
    private GameObject m_goWarningRootObject = null;
    private int m_nLoadingPageIndex = 0;

    private int m_nRet = 0;

    GameObject m_disconnectImage;

    public void StartA()
    {
        m_goWarningPanel = GameObject.Find("WarningPanel");
        m_goWarningRootObject = m_goWarningPanel.transform.Find("WarningPages").gameObject;
        m_agoWarningObjects = new GameObject[m_goWarningRootObject.transform.childCount];

        for (int i = 0; i < m_goWarningRootObject.transform.childCount; i++)
        {
            // Pages are looked up by name, not by child position, so each index from 0 to
            // childCount - 1 needs a matching Warning_ child.
            m_agoWarningObjects[i] = m_goWarningRootObject.transform.Find("Warning_" + i).gameObject;
        }
        m_disconnectImage = GameObject.Find("UI Disconnect Image");
    }

    public void ConnectSerialPort()
    {
        m_disconnectImage.SetActive(false);        
    }

    /// <summary>
    /// Hides the previously shown page, shows the current one, then advances with wraparound. With
    /// three pages, the first call hides page 2 and shows 0, and later calls show 1, 2 and then 0
    /// again.
    /// </summary>
    void RunWarningPage()
    {
        int nLastPage = m_nLoadingPageIndex - 1;

        if (nLastPage < 0)
        {
            nLastPage = m_goWarningRootObject.transform.childCount - 1;
        }

        m_agoWarningObjects[nLastPage].SetActive(false);

        m_agoWarningObjects[m_nLoadingPageIndex].SetActive(true);

        m_nLoadingPageIndex++;

        if (m_nLoadingPageIndex > m_goWarningRootObject.transform.childCount - 1)
        {
            m_nLoadingPageIndex = 0;
        }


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

        // With no delay, the first call runs at once, re-showing page 0 and moving the index to 1.
        InvokeRepeating("RunWarningPage", 0f, 2.0f);
    }

    public void Close()
    {
        InputDisplay.Instance.Clear();

        // Stops the page cycle; without it, RunWarningPage would keep toggling pages on the hidden
        // panel.
        CancelInvoke();

        m_goWarningRootObject.SetActive(false);

        m_goWarningPanel.SetActive(false);
    }

    public bool UIOnClick(float x, float y)
    {
        if (!m_goWarningPanel.activeInHierarchy)
            return false;

        GameObject goClickedButton = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);
        
        // The touch point is displayed on every tap while the panel is active.
        InputDisplay.Instance.Display(x, y);

        if (goClickedButton == null)
        {
            { AudioPlayer.Instance.Play("MissA", "MissA1", false); }
            return false;
        }



        if (goClickedButton.name.Contains("Home"))
        {
           {  m_nRet = 2; }

            
            AudioPlayer.Instance.Play("Etc", "Button", false);

            return true;

        }
        else if (goClickedButton.name.Contains("Agree"))
        {

            m_nRet = 1;
            AudioPlayer.Instance.Play("Etc", "Button", false);

            return true;
        }


        return false;
    }

    public void OnKeypadBegan(string keys)
    {
        if (!m_goWarningPanel.activeInHierarchy)
            return;

        // S and M give the same results as the Agree and Home taps, 1 and 2.
        if (keys.CompareTo("S") == 0)
        {
            m_nRet = 1;

            AudioPlayer.Instance.Play("Etc", "Button", false);
        }
        else if(keys.CompareTo("M") == 0)
        {
            m_nRet = 2;
            AudioPlayer.Instance.Play("Etc", "Button", false);
        }
    }

    public int Proc()
    {
        return m_nRet;
    }

}
