/*
 * Runs a two-tab settings panel (game and level) and hands each tab's content to the
 * GameSettingPage and LevelSettingPage singletons. StartA must run first: it looks up the panel
 * and its children by name, and every later method uses those stored references. StartShow opens
 * the panel on page 0. Save writes both configs, then Setting, and stores the result code 1, which
 * a caller reads through Proc.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game04UISettingPage : Singleton<Game04UISettingPage>
{
    private GameObject   _objSettingPanel;

    private int    m_nRet;

    private GameObject _objSelectSaveBtn;

    private Text _txtGame;
    private Text _txtLevel;

    public int _nPage     { get; private set; }

    public void StartA()
    {
        // In Unity, GameObject.Find only returns active objects, so the panel must be active when
        // StartA runs.
        _objSettingPanel = GameObject.Find("Setting Panel");
        _objSelectSaveBtn = _objSettingPanel.transform.Find("SaveBtn/Save Select Image").gameObject;

        _txtGame = _objSettingPanel.transform.Find("Game Title Text").GetComponent<Text>();
        _txtLevel = _objSettingPanel.transform.Find("Level Title Text").GetComponent<Text>();
        Singleton<GameSettingPage>.Instance.StartA();
        Singleton<LevelSettingPage>.Instance.StartA();
        _objSelectSaveBtn.SetActive(false);
    }

    public void ChangePage(int n)
    {
        // Any nonzero n counts as the level page. The current tab turns white and the other turns
        // grey.
        if (n == 0)
        {
            _txtGame.color = Color.white;
            _txtLevel.color = Color.grey;
        }
        else
        {
            _txtLevel.color = Color.white;
            _txtGame.color = Color.grey;
        }
        _nPage = n;

    }


    public void SelectTitle(int page, bool select)
    {
        // Page 0 is the game title and any other value is the level title. A selected title gets a
        // fixed hex color; a deselected one goes back to white.
        if (page ==0)
        {
            if (select == true)
                _txtGame.color = Game04DataUtil.HexToColor("175F04FF");
            else
                _txtGame.color = Color.white;       
        }
        else
        {
            if (select == true)
                _txtLevel.color = Game04DataUtil.HexToColor("175F04FF");
            else
                _txtLevel.color = Color.white;
        }
    }
    public void SelectSaveButton(bool isOn)
    {
        _objSelectSaveBtn.SetActive(isOn);
    }
    
    public void StartShow()
    {
        // Setting this back to 0 stops Proc from returning the result of an earlier session.
        m_nRet = 0;
        _nPage = 0;
        SetActive(true);
        Singleton<GameSettingPage>.Instance.StartShow();
    }

    public void SetActive(bool bIsActive)
    {
        _objSettingPanel.SetActive(bIsActive);
    }

    public bool GetActive()
    {
        return _objSettingPanel.activeSelf;
    }

    public void Close()
    {
        // The save highlight is hidden here so it does not show when the panel opens again.
        _objSelectSaveBtn.SetActive(false);
        Singleton<GameSettingPage>.Instance.Close();
        Singleton<LevelSettingPage>.Instance.Close();
        SetActive(false);
    }
    
    public void Save()
    {
        // Both page configs are saved before Setting's own Save is called.
        Singleton<LevelSettingPage>.Instance.SaveLevelConfig();
        Singleton<GameSettingPage>.Instance.SaveGameConfig();

        SingletonA<Setting>.Instance.Save();
        m_nRet = 1;
    }
    
  
    public void SetProc(int n)
    {
        m_nRet = n;
    }

    public int Proc()
    {
        return m_nRet;
    }
}
