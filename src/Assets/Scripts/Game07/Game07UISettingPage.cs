/*
 * Drives the game's settings panel for play time, shot count and hit effect, which can be used
 * with the keypad or by clicking on the 2D panel. StartA must run first, because it caches the
 * panel, the three row labels, the two numeric input fields and the toggle that every other method
 * uses. StartShow loads the stored values into those controls and highlights the first row. Key
 * presses and clicks then move a selection index over four slots (the three rows plus the save
 * button) and step or flip the selected value. OnSaveSetting writes the controls back to the
 * Setting store, and the caller polls Proc for a nonzero result to know the page is done.
 */
using Newtonsoft.Json.Serialization;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Game07UISettingPage : Singleton<Game07UISettingPage>
{
    private GameObject m_goSettingPage;
    private GameObject _objSelectSaveBtn;

    private Text _txtGame;
    private Text[] _txtMenus;
    private InputField[] inputFields;

    private GameObject _objPlayTime;
    private GameObject _objShootCount;
    private GameObject _objHitEffect;

    private Toggle toggle;

    /// <summary>
    /// Selected slot: 0 play time, 1 shot count, 2 hit effect, 3 save button. It also decides which
    /// control the value-change methods act on.
    /// </summary>
    private int nSelectIndex;
    

    /// <summary>
    /// Row object names. IndexCheck matches a clicked object's grandparent against these, so their
    /// order must match the slot numbers.
    /// </summary>
    private string[] parents = new string[]{"Play Time GameObject","Shoot Count GameObject","Hit Effect GameObject"};
    /// <summary>
    /// Names of a row's Up image, Down image and toggle. Only the first two step values, which is
    /// why one fewer input field is allocated.
    /// </summary>
    private string[] subParents = new string[]{"Up Image","Down Image","Toggle"};

    /// <summary>
    /// Result read by Proc: 0 while the page is open, 1 after save, cancel or the M key, and 2
    /// after the SM key.
    /// </summary>
    private int m_nRet = 0;

    //--------------------------------------------------
    // 초기화 
    //--------------------------------------------------
    public void StartA()
    {
        m_goSettingPage = GameObject.Find("SettingPanel");

        _objSelectSaveBtn = m_goSettingPage.transform.Find("SaveBtn/Save Select Image").gameObject;

        _txtGame = m_goSettingPage.transform.Find("Game Title Text").GetComponent<Text>();

        _objPlayTime = m_goSettingPage.transform.Find("GameSettingPanel/Play Time GameObject").gameObject;
        _objShootCount = m_goSettingPage.transform.Find("GameSettingPanel/Shoot Count GameObject").gameObject;
        _objHitEffect = m_goSettingPage.transform.Find("GameSettingPanel/Hit Effect GameObject").gameObject;

        _txtMenus = new Text[parents.Length];
        inputFields = new InputField[subParents.Length-1];
        
        // Each row holds its control under child 0 and its label under child 1, so these paths
        // depend on the child order in the scene.
        _txtMenus[0] = _objPlayTime.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        _txtMenus[1] = _objShootCount.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        _txtMenus[2] = _objHitEffect.transform.GetChild(1).GetChild(0).GetComponent<Text>();

        inputFields[0] = _objPlayTime.transform.GetChild(0).GetChild(0).GetComponent<InputField>();
        inputFields[1] = _objShootCount.transform.GetChild(0).GetChild(0).GetComponent<InputField>();

        toggle = _objHitEffect.transform.GetChild(0).GetChild(0).GetComponent<Toggle>();
    }

    public bool GetActive()
    {
        return m_goSettingPage.activeSelf;
    }

    public void SetActive(bool bActive)
    {
        m_goSettingPage.SetActive(bActive);
    }

    //--------------------------------------------------
    // 사용자 입력 처리 
    //--------------------------------------------------

    public void Save()
    {
        // Persists whatever the Setting store already holds; the values typed into the fields
        // reach the store only through OnSaveSetting.
        SingletonA<Setting>.Instance.Save();
        m_nRet = 1;
    }

    public void Cancel()
    {
        m_nRet = 1;
    }

    public void Close()
    {
        SetActive(false);
        SingletonA<InputDisplay>.Instance.Clear();
    }

    //--------------------------------------------------
    // 시작 
    //--------------------------------------------------
    public void StartShow()
    {
        m_nRet = 0;
        nSelectIndex = 0;
        SetActive(true);
        OnReloadUI();
        OnAllUnselect();
        _txtMenus[0].color = Game07DataUtil.HexToColor("175F04FF");
    }

    /// <summary>
    /// Moves the selection one slot with wraparound and repaints. The new slot gets the highlight
    /// and only the slot just left is reset to white. For example, moving up from 0 wraps to 3,
    /// whites row 0 and shows the save marker; moving down from 3 wraps to 0 and hides it.
    /// </summary>
    private void SelectEffect(bool isUP)
    {
        if(isUP)
        {
            nSelectIndex--;
            if(nSelectIndex<0)
            {
                nSelectIndex = 3;
            }
        }
        else
        {
            nSelectIndex++;
            if(nSelectIndex>3)
            {
                nSelectIndex = 0;
            }
        }

        if(nSelectIndex == 0)
        {
            if(!isUP)
            {
                _objSelectSaveBtn.SetActive(false);
            }else{
                _txtMenus[1].color = Color.white;
            }
            _txtMenus[0].color = Game07DataUtil.HexToColor("175F04FF");
            
        }
        else if(nSelectIndex == 1)
        {
            if(!isUP)
            {
                _txtMenus[0].color = Color.white;
            }else{
                _txtMenus[2].color = Color.white;
            }
            _txtMenus[1].color = Game07DataUtil.HexToColor("175F04FF");
        }
        else if(nSelectIndex == 2)
        {
            if(!isUP)
            {
                _txtMenus[1].color = Color.white;
            }else{
                _objSelectSaveBtn.SetActive(false);
            }
            _txtMenus[2].color = Game07DataUtil.HexToColor("175F04FF");
        }
        else if(nSelectIndex == 3)
        {
            if(!isUP)
            {
                _txtMenus[2].color = Color.white;
            }else{
                _txtMenus[0].color = Color.white;
            }
            _objSelectSaveBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Steps the selected numeric field. Play time moves by 5 within 10 to 1000 and shot count by 1
    /// within 1 to 9999; for example, 998 up gives 1000 and 12 down gives 10. Other slots are
    /// ignored. int.Parse throws a FormatException if the field text is not an integer.
    /// </summary>
    private void OnValuesChange(bool isUP)
    {
        int nValue = 0;
        if(nSelectIndex == 0)
        {
            nValue = int.Parse(inputFields[0].text);
            if(isUP)
            {
                nValue += 5;
                if(nValue>1000)
                    nValue = 1000;
                
            }else{
                nValue -=5;
                if(nValue < 10)
                    nValue = 10;
                
            }
            inputFields[0].text = nValue.ToString();
        }
        else if(nSelectIndex == 1)
        {
            nValue = int.Parse(inputFields[1].text);
            if(isUP)
            {
                nValue +=1;
                if(nValue > 9999)
                    nValue = 9999;
            }else{
                nValue -=1;
                if(nValue < 1)
                    nValue = 1;
            }
            inputFields[1].text = nValue.ToString();
        }

    }

    /// <summary>
    /// Action for the S key on slots 2 and 3: it flips the hit effect toggle, or saves the fields
    /// and finishes the page with result 1.
    /// </summary>
    private void OnValuesChange()
    {
        if(nSelectIndex == 2)
        {
            Debug.LogError(toggle.isOn);
            if(toggle.isOn)
            {
                toggle.isOn = false;
            }
            else
            {
                toggle.isOn = true;
            }
        }
        else if(nSelectIndex == 3)
        {
            OnSaveSetting();
            m_nRet = 1;
        }

    }

    private void OnAllUnselect()
    {
        for(int n=0;n<_txtMenus.Length;n++)
        {
            _txtMenus[n].color = Color.white;
        }
        
        _objSelectSaveBtn.SetActive(false);
    }

    private void OnReloadUI()
    {
        inputFields[0].text = String.Format("{0}",SingletonA<Setting>.Instance.GetValueInt("nLimitTime"));
        // Shot count is stored as an array indexed by round, and this page edits only element 0.
        inputFields[1].text = String.Format("{0}", SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", 0));
        toggle.isOn = SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect");

    }

    private void OnSaveSetting()
    {        
        SingletonA<Setting>.Instance.SetObjectValue("nLimitTime",int.Parse(inputFields[0].text));
        SingletonA<Setting>.Instance.SetArrayValue("nLimitBulletCount",0,int.Parse(inputFields[1].text));
        SingletonA<Setting>.Instance.SetObjectValue("bIsHitEffect",toggle.isOn);

        SingletonA<Setting>.Instance.Save();
    }

    /// <summary>
    /// Handles a click at a screen position and returns false when the panel is hidden or nothing
    /// was hit. A hit on an object named Start saves and finishes the page; any other hit is
    /// resolved to a row by IndexCheck.
    /// </summary>
    public bool UIOnClick(float x, float y)
    {
        if (!m_goSettingPage.activeInHierarchy)
        {
            return false;
        }
        GameObject goClicked = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);
        // 점으로 표시한다.
        SingletonA<InputDisplay>.Instance.Display(x, y);

        if(goClicked == null)
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1");
            return false;
        }
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
        if(goClicked.name.Equals("Start"))
        {
            OnSaveSetting();
            m_nRet = 1;
            return true;
        }
        IndexCheck(goClicked);

        return true;
    }

    /// <summary>
    /// Applies a clicked Up or Down image, or a click in the hit effect row, then re-highlights the
    /// row. The increment followed by SelectEffect(true), which decrements, lands on the same index
    /// while repainting. For example, clicking Up in the shot count row sets the index to 1, adds
    /// one to the count, goes to 2, then returns to 1 and highlights it. A click outside the known
    /// rows keeps the previous selection.
    /// </summary>
    private void IndexCheck(GameObject goClicked)
    {
        OnAllUnselect();
        if(goClicked.transform.parent.parent.name.Equals(parents[0]))
        {
            nSelectIndex = 0;
            if(goClicked.name.Equals(subParents[0]))
            {
                OnValuesChange(true);
            }else if(goClicked.name.Equals(subParents[1]))
            {
                OnValuesChange(false);
            }
        }else if(goClicked.transform.parent.parent.name.Equals(parents[1]))
        {
            nSelectIndex = 1;
            if(goClicked.name.Equals(subParents[0]))
            {
                OnValuesChange(true);
            }else if(goClicked.name.Equals(subParents[1]))
            {
                OnValuesChange(false);
            }
        }else if(goClicked.transform.parent.parent.name.Equals(parents[2]))
        {
            nSelectIndex = 2;
            OnValuesChange();
        }
        nSelectIndex++;
        SelectEffect(true);
    }


    /// <summary>
    /// U and D move the selection, L and R step the value down or up, S toggles or saves, M
    /// finishes with 1 and SM with 2. The button sound plays for every key while the panel is
    /// active, including unmapped ones.
    /// </summary>
    public void OnKeypadBegan(string keys)
    {
        if (!m_goSettingPage.activeInHierarchy)
        {
            return;
        }
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
        
        if (keys.Equals("U"))
        {
            SelectEffect(true);

            return;
        }
        else if (keys.Equals("D"))
        {
            SelectEffect(false);
            return;
        }
        else if (keys.Equals("L"))
        {
            OnValuesChange(false);
            return;
        }
        else if (keys.Equals("R"))
        {
            OnValuesChange(true);
            return;
        }
        else if (keys.Equals("S"))
        {
            OnValuesChange();
            return;
        }
        else if (keys.Equals("M"))
        {
            m_nRet = 1;
            return;
        }
        else if (keys.Equals("SM"))
        {
            m_nRet = 2;
            return;
        }
    }

    public int Proc()
    {
        return m_nRet;
    }
}
