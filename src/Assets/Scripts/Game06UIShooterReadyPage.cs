/*
 * Drives a ready screen that offers either a two-button or a three-button layout, takes choices
 * from taps or the L, R and S keys, and stores the result for the caller to read through Proc.
 * StartA must run first to find the panel, both layouts and the version label. StartShow resets
 * the result, builds the array of highlight images for the current layout and highlights index 1.
 * L and R move the highlight with wraparound, while S or a tap sets the result. Close clears the
 * highlights and switches later shows to the three-button layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game06UIShooterReadyPage : Singleton<Game06UIShooterReadyPage>
{
    private GameObject m_goShooterReadyPanel = null;
    private GameObject m_goTwoBtn = null;
    private GameObject m_goThreeBtn = null;
    private Text verText;
    /// <summary>
    /// Choice for the caller: 0 while undecided, 1 for Agree, 2 for Home or a two-button Back, 3
    /// for a three-button Back.
    /// </summary>
    private int m_nRet = 0;
    /// <summary>
    /// False until the first Close that finds highlight images; after that, every show uses the
    /// three-button layout.
    /// </summary>
    private bool bIsThree = false;
    private int nSelectIndex = 0;

    /// <summary>
    /// Highlight objects, taken from the first child of each button under the active layout and
    /// indexed by nSelectIndex.
    /// </summary>
    private GameObject[] m_goSelectImages = null;

    public void StartA()
    {
        m_goShooterReadyPanel = GameObject.Find("ShooterPanel");
        m_goTwoBtn = m_goShooterReadyPanel.transform.Find("TwoBtn").gameObject;
        m_goThreeBtn = m_goShooterReadyPanel.transform.Find("ThreeBtn").gameObject;

        verText = GameObject.Find("Ver Text").GetComponent<Text>();
        verText.text = string.Format("VER : {0}", Application.version);

        m_nRet = 0;
        bIsThree = false;

    }

    public void SetActive(bool bIsActive)
    {
        // Every visibility change through this method also starts or stops the MHTime count.
        if (bIsActive)
        {
            MHTime.Instance.CountSet(0, 0, 5, 0);
        }
        else
        {
            MHTime.Instance.StopCount();
        }

        m_goShooterReadyPanel.SetActive(bIsActive);
    }

    public void StartShow()
    {
        InputDisplay.Instance.Clear();

        m_nRet = 0;

        // Index 1 is the second button in either layout, and S maps index 1 to result 1 in both.
        nSelectIndex = 1;

        SetActive(true);

        // 2인용
        if (!bIsThree)
        {
            m_goTwoBtn.SetActive(true);
            m_goThreeBtn.SetActive(false);

            SetGameObjectSelectImage(2);
        }
        // 3인용
        else
        {
            m_goThreeBtn.SetActive(true);
            m_goTwoBtn.SetActive(false);

            // Rebuilds only while the array still holds the two-button images; a three-element
            // array from an earlier show is reused.
            if(m_goSelectImages.Length <= 2)
            {
                m_goSelectImages = null;
                SetGameObjectSelectImage(3);
            }
        }

        // 모든 선택이미지 비활성 후에 
        AllUnSelectImage();
        // 활성
        m_goSelectImages[nSelectIndex].SetActive(true);
    }

    private void AllUnSelectImage()
    {
        for (int i = 0; i < m_goSelectImages.Length; i++)
        {
            m_goSelectImages[i].SetActive(false);
        }
    }

    private void SetGameObjectSelectImage(int count)
    {
        if (count == 2)
        {
            m_goSelectImages = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                // Expects each button's first child to be its highlight image.
                m_goSelectImages[i] = m_goTwoBtn.transform.GetChild(i).GetChild(0).gameObject;
            }
        }
        else if (count == 3)
        {
            m_goSelectImages = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                m_goSelectImages[i] = m_goThreeBtn.transform.GetChild(i).GetChild(0).gameObject;
            }
        }
    }


    public void Close()
    {
        InputDisplay.Instance.Clear();

        // The array is non-null only after StartShow has run, so the switch to three buttons
        // happens once a shown screen closes.
        if (m_goSelectImages != null)
        {
            AllUnSelectImage();

            // 2인용이었으면 다음부터 3인용
            if (!bIsThree)
            {
                bIsThree = true;
            }
        }
    
        SetActive(false);
    }

    public bool GetActive()
    {
        return m_goShooterReadyPanel.activeSelf;
    }

    public bool UIOnClick(float x, float y, bool show)
    {
        GameObject goClickedButton = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);

        // A hidden panel returns false with no sound and no touch display.
        if (!m_goShooterReadyPanel.activeInHierarchy)
            return false;

        if(show)
        {
            InputDisplay.Instance.Display(x, y);
        }
        
        if (goClickedButton == null)
        {
            { AudioPlayer.Instance.Play("MissA", "MissA1", false); }
            return false;
        }
        
        // Names are matched by substring in this order, so a name containing both Back and Agree
        // counts as Back. The Back result depends on the layout: 3 in three-button mode, 2
        // otherwise.
        if (goClickedButton.name.Contains("Back"))
        {  // Back 2인, 3인 두 버튼이 있음

            if (bIsThree) { m_nRet = 3; } // 3인 버튼 누르면
            else { m_nRet = 2; } // 2인 버튼 누르면

            AudioPlayer.Instance.Play("Etc", "Button", false);
            return true;

        }
        else if (goClickedButton.name.Contains("Agree"))
        {
            m_nRet = 1;
            AudioPlayer.Instance.Play("Etc", "Button", false);

            return true;
        }
        else if (goClickedButton.name.Contains("Home"))
        {
            m_nRet = 2;
            AudioPlayer.Instance.Play("Etc", "Button", false);

            return true;
        }


        return false;
    }

    public void OnKeypadBegan(string keys)
    {
        if (!m_goShooterReadyPanel.activeInHierarchy)
            return;

        if (keys.CompareTo("S") == 0)
        {
            // S confirms the highlighted button. Index 0 gives the same value as that layout's
            // Back tap, index 1 gives 1, and in three-button mode index 2 gives 2, the same as
            // Home.
            if (bIsThree)
            {
                if (nSelectIndex == 0) m_nRet = 3;
                else if (nSelectIndex == 1) m_nRet = 1;
                else if (nSelectIndex == 2) m_nRet = 2;
            }
            else
            {
                if (nSelectIndex == 0) m_nRet = 2;
                else if (nSelectIndex == 1) m_nRet = 1;
            }

            AudioPlayer.Instance.Play("Etc", "Button", false);
        }
        else if (keys.CompareTo("L") == 0)
        {
            SelectButton(false);
            AudioPlayer.Instance.Play("Etc", "Move", false);
        }
        else if (keys.CompareTo("R") == 0)
        {
            SelectButton(true);
            AudioPlayer.Instance.Play("Etc", "Move", false);
        }
    }

    /// <summary>
    /// Moves the highlight one step with wraparound. In two-button mode, index 1 going up becomes
    /// 2, exceeds 1 and resets to 0. In three-button mode, index 0 going down becomes -1 and wraps
    /// to 2.
    /// </summary>
    private void SelectButton(bool up)
    {
        AllUnSelectImage();

        if (up)
        {
            nSelectIndex++;
            if (bIsThree)
            {
                if (nSelectIndex > 2)
                    nSelectIndex = 0;
            }
            else
            {
                if (nSelectIndex > 1)
                    nSelectIndex = 0;
            }
        }
        else
        {
            nSelectIndex--;
            if (bIsThree)
            {
                if (nSelectIndex < 0)
                    nSelectIndex = 2;
            }
            else
            {
                if (nSelectIndex < 0)
                    nSelectIndex = 1;
            }
        }

        m_goSelectImages[nSelectIndex].SetActive(true);

    }

    /// <summary>
    /// Reads the last choice without clearing it; the value stays until StartShow resets it.
    /// </summary>
    public int Proc()
    {
        return m_nRet;
    }

}
