/*
 * Runs a two-page settings panel (game and level) whose title texts are tinted to show the current
 * page and highlight. StartA must run first, since it finds the panel and its children by name and
 * caches them for every later call. StartShow resets the page and result code, then shows the game
 * page. Save writes both sub-pages' configs and the shared Setting, then sets the result code to
 * 1, which callers read through Proc.
 */
using UnityEngine;
using UnityEngine.UI;


public class Game05UISettingPage : Singleton<Game05UISettingPage>
{
    public int _nPage { get; private set; }
    private GameObject _objSettingPanel;
    //리턴
    private int m_nRet = 0;

    private GameObject _objSelectSaveBtn;

    private Text _txtGame;
    private Text _txtLevel;

    public void StartA()
    {
        _objSettingPanel = GameObject.Find("Setting Panel");
        _objSelectSaveBtn = _objSettingPanel.transform.Find("SaveBtn/Save Select Image").gameObject;

        _txtGame = _objSettingPanel.transform.Find("Game Title Text").GetComponent<Text>();
        _txtLevel = _objSettingPanel.transform.Find("Level Title Text").GetComponent<Text>();
        Singleton<GameSettingPage>.Instance.StartA();
        Singleton<LevelSettingPage>.Instance.StartA();
        _objSelectSaveBtn.SetActive(false);
    }

    /// <summary>
    /// Any nonzero n counts as the level page, and the other title turns grey.
    /// </summary>
    public void ChangePage(int n)
    {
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
        if (page == 0)
        {
            // Deselecting always restores white, even if ChangePage had greyed this title.
            if (select)
                _txtGame.color = Game05DataUtil.HexToColor("175F04FF");
            else
                _txtGame.color = Color.white;
        }
        else
        {
            if (select)
                _txtLevel.color = Game05DataUtil.HexToColor("175F04FF");
            else
                _txtLevel.color = Color.white;
        }
    }

    public void SelectSaveButton(bool isOn)
    {
        _objSelectSaveBtn.SetActive(isOn);
    }

    //시작
    public void StartShow()
    {
        //리턴 리셋
        m_nRet = 0;
        // Only the index is reset, so title colors keep whatever state they had before.
        _nPage = 0;
        SetActive(true);
        Singleton<GameSettingPage>.Instance.StartShow();
    }

    //액티브 설정
    public void SetActive(bool bIsActive)
    {
        _objSettingPanel.SetActive(bIsActive);
    }

    //액티브 받기
    public bool GetActive()
    {
        return _objSettingPanel.activeSelf;
    }

    //닫기
    public void Close()
    {
        _objSelectSaveBtn.SetActive(false);
        Singleton<GameSettingPage>.Instance.Close();
        Singleton<LevelSettingPage>.Instance.Close();
        SetActive(false);
    }

    //저장버튼
    public void Save()
    {
        Singleton<LevelSettingPage>.Instance.SaveLevelConfig();
        Singleton<GameSettingPage>.Instance.SaveGameConfig();
        SingletonA<Setting>.Instance.Save();

        m_nRet = 1;
    }

    //메뉴 설정 진행
    public void SetProc(int n)
    {
        // Overrides the result code, which is 0 after StartShow and 1 after Save.
        m_nRet = n;
    }

    //메뉴 리턴
    public int Proc()
    {
        return m_nRet;
    }
}
