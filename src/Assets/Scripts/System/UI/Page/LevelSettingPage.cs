/*
 * Builds and drives a settings page of 30 level entries, each showing one value from Setting's
 * "nLevelPoint" array. StartA must run first: it finds the panel, creates the entries and then
 * closes the page. A selection index moves over the page title, the 30 entries and a save button.
 * Keypad input and clicks move that index and raise or lower the selected entry's value, and the
 * page hands back to GameSettingPage when the title is activated. SaveLevelConfig copies the
 * edited values back into Setting's memory, and GameUISettingPage's Save is called from the save
 * button or the "Start" click.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSettingPage : Singleton<LevelSettingPage>
{
    private GameObject _objLevelSettingPanel;
    private GameObject _objLevelBody;
    
    private Transform _prefabRoot;

    public PrefabSettingLevelData[] prefabSettingLevelDatas;

    /// <summary>
    /// 0 is the page title, 1 to 30 select entry index minus one, and 31 is the save button.
    /// Navigation wraps across 0 to 31.
    /// </summary>
    private int _nSelectIndex;
    private Vector3 _vectorTop;
    private Vector3 _vectorBottom;

    /// <summary>
    /// Object names compared in UIOnClick. Index 0 reselects the title, and index 1 leaves this
    /// page.
    /// </summary>
    private string[] subParents = new string[] { "Level Title Text", "Game Title Text" };

    public void StartA()
    {
        _nSelectIndex = 0;

        _objLevelSettingPanel = GameObject.Find("LevelSettingPanel");
        _objLevelBody = _objLevelSettingPanel.transform.Find("Scroll View/Viewport/Level Content").gameObject;
        // Fixed at 30 slots. Every loop below and the hard-coded bounds 29, 30 and 31 depend on
        // this count.
        prefabSettingLevelDatas = new PrefabSettingLevelData[30];

        LevelUISetup();
        Close();
    }

    private void LevelUISetup()
    {
        GameObject go = Resources.Load("Prefab/Level Prefab") as GameObject;
        _prefabRoot = _objLevelBody.transform;

        // Two scroll positions for the entry list: top and 1300 units further along y.
        // SelectUpdate switches between them.
        _vectorTop = new(_prefabRoot.localPosition.x, 0f);
        _vectorBottom = new (_prefabRoot.localPosition.x, 1300.0f);

        for (int i = 0; i < 30; i++)
        {
            GameObject gobject = Object.Instantiate(go, _prefabRoot);
            PrefabSettingLevelData prefab = gobject.AddComponent<PrefabSettingLevelData>();

            int nValue = SingletonA<Setting>.Instance.GetValueInt("nLevelPoint", i);
            prefab.SetName(i, nValue, 4);

            // Each entry gets a range from the previous entry's point to its own. The first starts
            // at 0 and the last ends at 0. With points [10, 20, ...], entry 1 gets (10, 20).
            if (i == 0)
            {
                prefab.SetRange(0, nValue);
            }
            else if (i == 29)
            {
                prefab.SetRange(nValue, 0);
            }
            else
            {
                int nPrevValue = SingletonA<Setting>.Instance.GetValueInt("nLevelPoint", i - 1);
                prefab.SetRange(nPrevValue, nValue);
            }

            prefabSettingLevelDatas[i] = prefab;
        }
    }

    /// <summary>
    /// Repeats the range rules from LevelUISetup on the existing entries. StartShow uses it so that
    /// values reloaded into Setting show up without creating the entries again.
    /// </summary>
    private void UIRefresh()
    {
        for (int i = 0; i < prefabSettingLevelDatas.Length; i++)
        {
            PrefabSettingLevelData prefab = prefabSettingLevelDatas[i];
            int nValue = SingletonA<Setting>.Instance.GetValueInt("nLevelPoint", i);
            prefab.SetName(i, nValue, 4);

            if (i == 0)
            {
                prefab.SetRange(0, nValue);
            }
            else if (i == 29)
            {
                prefab.SetRange(nValue, 0);
            }
            else
            {
                int nPrevValue = SingletonA<Setting>.Instance.GetValueInt("nLevelPoint", i - 1);
                prefab.SetRange(nPrevValue, nValue);
            }
        }
    }

    /// <summary>
    /// Returns the entry's current on-screen value. This may include edits that SaveLevelConfig has
    /// not yet copied to Setting.
    /// </summary>
    public int GetLevelData(int _nIndex)
    {
        return prefabSettingLevelDatas[_nIndex].GetValue();
    }

    public void SettingUpdate()
    {
        _nSelectIndex = 0;
        AllDeselect();
    }

    private void AllDeselect()
    {
        Singleton<GameUISettingPage>.Instance.SelectTitle(1, false);
        Singleton<GameUISettingPage>.Instance.SelectSaveButton(false);

        for (int i = 0; i < prefabSettingLevelDatas.Length; i++)
        {
            prefabSettingLevelDatas[i].Select(false);
        }
    }

    /// <summary>
    /// Clears every highlight, then sets exactly one. Entering entry 1 or 15 scrolls to the top,
    /// and entry 16 or 30 to the bottom; other entries keep the current scroll. Index 31 highlights
    /// the save button.
    /// </summary>
    private void SelectUpdate()
    {
        AllDeselect();

        if (_nSelectIndex == 0)
        {
            Singleton<GameUISettingPage>.Instance.SelectTitle(1, true);
        }
        else if (_nSelectIndex < 31)
        {
            if (_nSelectIndex == 1 || _nSelectIndex == 15)
            {
                _prefabRoot.localPosition = _vectorTop;
            }
            else if (_nSelectIndex == 16 || _nSelectIndex == 30)
            {
                _prefabRoot.localPosition = _vectorBottom;
            }

            prefabSettingLevelDatas[_nSelectIndex - 1].Select(true);
        }
        else
        {
            Singleton<GameUISettingPage>.Instance.SelectSaveButton(true);
        }
    }

    /// <summary>
    /// Writes only to Setting's in-memory object. Setting.Save must still run for the values to
    /// reach a file.
    /// </summary>
    public void SaveLevelConfig()
    {
        for (int i = 0; i < prefabSettingLevelDatas.Length; i++)
        {            
            int value = prefabSettingLevelDatas[i].GetValue();
            SingletonA<Setting>.Instance.SetArrayValue("nLevelPoint", i, value);
        }
    }

    public void RangeUpdate(int _nIndex)
    {
        prefabSettingLevelDatas[_nIndex].SetRangeUpdate();
    }
    
    /// <summary>
    /// On the title, right and left both leave for GameSettingPage. On an entry they change its
    /// value, and on the save button they do nothing.
    /// </summary>
    private void UpValueUpdate()
    {
        if (_nSelectIndex == 0)
        {
            Close();
            Singleton<GameUISettingPage>.Instance.ChangePage(0);
            Singleton<GameSettingPage>.Instance.StartShow();
        }
        else if (_nSelectIndex < 31)
        {
            prefabSettingLevelDatas[_nSelectIndex - 1].UpValue();
        }
    }

    private void DownValueUpdate()
    {
        if (_nSelectIndex == 0)
        {
            Close();
            Singleton<GameUISettingPage>.Instance.ChangePage(0);
            Singleton<GameSettingPage>.Instance.StartShow();
        }
        else if (_nSelectIndex < 31)
        {
            prefabSettingLevelDatas[_nSelectIndex - 1].DownValue();
        }
    }

    /// <summary>
    /// Moves down the page. Going past 31 wraps to the title, so from the save button the next step
    /// is 0.
    /// </summary>
    private void UpSelectUpdate()
    {
        _nSelectIndex++;

        if (_nSelectIndex > 31)
        {
            _nSelectIndex = 0;
        }

        SelectUpdate();
    }

    private void DownSelectUpdate()
    {
        _nSelectIndex--;

        if (_nSelectIndex < 0)
        {
            _nSelectIndex = 31;
        }

        SelectUpdate();
    }

    private void ValueUpdate(Text text, int n)
    {
        text.text = n.ToString();
    }

    /// <summary>
    /// Mode 0 shows entries 0 to 17, and mode 1 shows entries 12 to 29. Entries 12 to 17 stay
    /// visible in both modes, and any other value changes nothing.
    /// </summary>
    private void HideLevelPrefab(int _n)
    {
        if (_n == 0)
        {
            for (int i = 0; i < prefabSettingLevelDatas.Length; i++)
            {
                if (i < 18)
                {
                    prefabSettingLevelDatas[i].SetActive(true);
                }
                else
                {
                    prefabSettingLevelDatas[i].SetActive(false);
                }
            }
        }
        else if (_n == 1)
        {
            for (int i = 0; i < prefabSettingLevelDatas.Length; i++)
            {
                if (i < 12)
                {
                    prefabSettingLevelDatas[i].SetActive(false);
                }
                else
                {
                    prefabSettingLevelDatas[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Always reopens on the title, with values refreshed from Setting.
    /// </summary>
    public void StartShow()
    {
        AllDeselect();

        _nSelectIndex = 0;
        Singleton<GameUISettingPage>.Instance.SelectTitle(1, true);
        UIRefresh();

        SetActive(true);
    }

    public void SetActive(bool bIsActive)
    {
        _objLevelSettingPanel.SetActive(bIsActive);
    }

    public bool GetActive()
    {
        return _objLevelSettingPanel.activeSelf;
    }

    public void Close()
    {
        SetActive(false);
        Singleton<GameUISettingPage>.Instance.SelectTitle(1, false);
        SingletonA<InputDisplay>.Instance.Clear();
    }

    /// <summary>
    /// Returns true only when a click is handled. Clicks are ignored while the panel is inactive;
    /// otherwise a marker is drawn, and a click that hits no object plays a miss sound and returns
    /// false.
    /// </summary>
    public bool UIOnClick(float x, float y)
    {
        GameObject clickedObject = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);

        if (!_objLevelSettingPanel.activeInHierarchy)
        {
            return false;
        }

        SingletonA<InputDisplay>.Instance.Display(x, y);

        if (clickedObject == null)
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
            return false;
        }

        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

        string name = clickedObject.name;

        if (name.Equals(subParents[0]))
        {
            _nSelectIndex = 0;
            SelectUpdate();
        }
        else if (name.Equals(subParents[1]))
        {
            _nSelectIndex = 0;
            Close();
            Singleton<GameUISettingPage>.Instance.ChangePage(0);
            Singleton<GameSettingPage>.Instance.StartShow();
            return true;
        }
        else if (name.Equals("Start"))
        {
            Singleton<GameUISettingPage>.Instance.Save();
            return true;
        }
        else
        {
            // Any other hit object must have a name with at least four space-separated words, the
            // fourth an integer entry index. A name like "a b Plus 5" selects index 6 and raises
            // entry 5. Any word other than Plus or Minus only selects the entry.
            string[] split = name.Split(' ');
            _nSelectIndex = int.Parse(split[3]) + 1;
            PrefabSettingLevelData prefab = prefabSettingLevelDatas[_nSelectIndex - 1];

            if (split[2].Equals("Plus"))
            {
                prefab.UpValue();
            }
            else if (split[2].Equals("Minus"))
            {
                prefab.DownValue();
            }

            SelectUpdate();

            return true;
        }

        return false;
    }
    /// <summary>
    /// "U" decreases the index (towards the title), and "D" increases it. "S" saves only while the
    /// save button is selected.
    /// </summary>
    public void OnKeypadBegan(string keys)
    {
        if (!_objLevelSettingPanel.activeInHierarchy)
        {
            return;
        }

        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);


        if (keys.Equals("U"))
        {
            DownSelectUpdate();
        }
        else if (keys.Equals("D"))
        {
            UpSelectUpdate();
        }
        else if (keys.Equals("L"))
        {
            DownValueUpdate();
        }
        else if (keys.Equals("R"))
        {
            UpValueUpdate();
        }
        else if (keys.Equals("S"))
        {
            if (_nSelectIndex == 31)
            {
                Singleton<GameUISettingPage>.Instance.Save();
            }
        }
        else if (keys.Equals("M"))
        {
            Singleton<GameUISettingPage>.Instance.SetProc(1);
        }
        else if (keys.Equals("SM"))
        {
            Singleton<GameUISettingPage>.Instance.SetProc(2);
        }
    }
}
