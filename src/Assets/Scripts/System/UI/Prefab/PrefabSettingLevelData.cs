/*
 * Runs one row of a level settings list with rows indexed 0 to 29. For game index 1 or 2, a value
 * is held in thousandths, shown with one decimal, stepped by 100, and rises with row index. For
 * other games it is a whole number stepped by 1 and falls with row index. UpValue and DownValue
 * bound each step by the neighbouring rows' values, read through LevelSettingPage, then DataUpdate
 * redraws the value and RangeUpdate redraws the range label. SetName must run first, because it
 * builds the cached references through SetUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabSettingLevelData : MonoBehaviour
{
    /// <summary>
    /// Set once SetUI has cached the children, so later SetName calls skip the lookups.
    /// </summary>
    bool _bIsUI;
    public int _nIndex { get; private set; }

    GameObject _objLevelIndex, _objLevelInfo, _objLevelValue;
    GameObject _objLevelValueUp, _objLevelValueDown, _objLevelSelect;

    Text _txtLevelIndex, _txtLevelValue, _txtLevelInfo;
    int _nValue = 0, _nGameIndex = 0;

    public void SetName(int _n, int _v, int _g)
    {
        if (!_bIsUI)
        {
            SetUI();
        }
        _nIndex = _n;
        _nValue = _v;
        _nGameIndex = _g;
        // Labels are one-based: row 0 reads "LV.1".
        _txtLevelIndex.text = string.Format("LV.{0}", _n + 1);
        // Button names carry the row index, so each row's plus and minus buttons have distinct
        // names.
        _objLevelValueUp.name = string.Format("Select Level Plus {0}", _n);
        _objLevelValueDown.name = string.Format("Select Level Minus {0}", _n);

        transform.localScale = Vector3.one;
        // Rows stack 73 units apart: row 2 sits at y = -60.55 - 146 = -206.55.
        transform.localPosition = new Vector3(464.75f, -60.55f - _n * 73.0f);
        _objLevelSelect.SetActive(false);
        
        if (_nGameIndex == 2 || _nGameIndex == 1)
        {
            _txtLevelValue.text = string.Format("{0:F1}", _nValue * 0.001f);
        }
        else
        {
            _txtLevelValue.text = string.Format("{0}", _nValue);            
        }
    }

    void SetUI()
    {
        _bIsUI = true;
        _objLevelIndex = transform.Find("Level Index Text").gameObject;
        _objLevelInfo = transform.Find("Level Info Text").gameObject;
        _objLevelValue = transform.Find("Level Value Text").gameObject;
        _objLevelValueUp = transform.Find("Level Guide Image/Select Level Plus").gameObject;
        _objLevelValueDown = transform.Find("Level Guide Image/Select Level Minus").gameObject;
        _objLevelSelect = transform.Find("Level Select Image").gameObject;

        _txtLevelIndex = _objLevelIndex.GetComponent<Text>();
        _txtLevelInfo = _objLevelInfo.GetComponent<Text>();
        _txtLevelValue = _objLevelValue.GetComponent<Text>();
    }

    public void DataUpdate()
    {
        if (_nGameIndex == 2 || _nGameIndex == 1)
        {
            _txtLevelValue.text = string.Format("{0:F1}", _nValue * 0.001f);
        }
        else
        {
            _txtLevelValue.text = string.Format("{0}", _nValue);
        }

        RangeUpdate();
    }

    public void Select(bool _bIsActive)
    {
        if (_bIsActive)
        {
            // Highlights the range label of the selected row; deselected rows go back to white.
            _txtLevelInfo.color = GameDataUtil.HexToColor("175F04FF");
        }
        else
        {
            _txtLevelInfo.color = Color.white;
        }
    }
	
    public void SetRange(int _max, int _min)
    {
        // A zero _max prints only _min, and a zero _min prints only _max. Games 1 and 2 print _max
        // before _min; other games print _min before _max.
        if (_max == 0)
        {
            if (_nGameIndex == 2 || _nGameIndex == 1)
            {
                _txtLevelInfo.text = string.Format(" ~ {0:F1}", _min * 0.001f);
            }
            else
            {
                _txtLevelInfo.text = string.Format("{0} ~ ", _min);
            }
            return;
        }

        if (_min == 0)
        {
            if (_nGameIndex == 2 || _nGameIndex == 1)
            {
                _txtLevelInfo.text = string.Format("{0:F1} ~ ", _max * 0.001f);
            }
            else
            {
                _txtLevelInfo.text = string.Format(" ~ {0}", _max);
            }

            return;
        }

        if (_nGameIndex == 2 || _nGameIndex == 1)
        {
            _txtLevelInfo.text = string.Format("{0:F1} ~ {1:F1}", _max * 0.001f, _min * 0.001f);
        }
        else
        {
            _txtLevelInfo.text = string.Format("{0} ~ {1}", _min, _max);
        }
    }

    public int GetValue()
    {
        return _nValue;
    }

    public void UpValue()
    {
        int _max = int.MaxValue;

        // The ceiling is the next row's value for rows 0 to 27 in games 1 and 2, and the previous
        // row's value for rows 1 to 29 otherwise; other rows have no ceiling. A step is undone
        // only when it lands exactly on the ceiling: 1900 with a ceiling of 2000 stays 1900.
        if (_nGameIndex == 2 || _nGameIndex == 1)
        {
            _nValue += 100;
            if (-1 < _nIndex && _nIndex < 28)
            {
                _max = Singleton<LevelSettingPage>.Instance.GetLevelData(_nIndex + 1);
            }
            if (_nValue == _max)
            {
                _nValue -= 100;
            }
        }
        else
        {
            _nValue += 1;
            if (0 < _nIndex && _nIndex < 30)
            {
                _max = Singleton<LevelSettingPage>.Instance.GetLevelData(_nIndex - 1);
            }
            if (_nValue == _max)
            {
                _nValue -= 1;
            }
        }

        DataUpdate();
    }

    public void DownValue()
    {
        // The floor stays 0 when no neighbour is read, so in games other than 1 and 2 a value of 1
        // cannot step down to 0.
        int _min = 0;

        // The floor is the previous row's value for rows 1 to 28 in games 1 and 2, and the next
        // row's value for rows 0 to 27 otherwise.
        if (_nGameIndex == 2 || _nGameIndex == 1)
        {
            _nValue -= 100;

            if (0 < _nIndex && _nIndex < 29)
            {
                _min = Singleton<LevelSettingPage>.Instance.GetLevelData(_nIndex - 1);
            }
            if (_nValue == _min)
            {
                _nValue += 100;
            }
        }
        else
        {
            _nValue -= 1;
            if (-1 < _nIndex && _nIndex < 28)
            {
                _min = Singleton<LevelSettingPage>.Instance.GetLevelData(_nIndex + 1);
            }
            if (_nValue == _min)
            {
                _nValue += 1;
            }
        }
        
        DataUpdate();
    }

    public void RangeUpdate()
    {
        // The first and last rows have one neighbour each, so they print only their own value and
        // refresh just that neighbour.
        if (_nIndex == 0)
        {
            if (_nGameIndex == 2 || _nGameIndex == 1)
            {
                _txtLevelInfo.text = string.Format(" ~ {0:F1}", _nValue * 0.001f);
            }
            else
            {
                _txtLevelInfo.text = string.Format("{0} ~ ", _nValue);
            }

            Singleton<LevelSettingPage>.Instance.RangeUpdate(_nIndex + 1);
            return;
        }

        if (_nIndex == 29)
        {
            if (_nGameIndex == 2 || _nGameIndex == 1)
            {
                _txtLevelInfo.text = string.Format("{0:F1} ~ ", _nValue * 0.001f);
            }
            else
            {
                _txtLevelInfo.text = string.Format(" ~ {0}", _nValue);
            }

            Singleton<LevelSettingPage>.Instance.RangeUpdate(_nIndex - 1);
            return;
        }

        // Middle rows pair the previous row's value with their own. In game 1, with 1500 above and
        // 2000 here, the label is "1.5 ~ 2.0"; in game 3, with 10 above and 8 here, it is "8 ~
        // 10".
        int t_min = Singleton<LevelSettingPage>.Instance.GetLevelData(_nIndex - 1);
        
        // Middle rows ask the page to refresh both neighbours, since their labels include this
        // row's value.
        Singleton<LevelSettingPage>.Instance.RangeUpdate(_nIndex - 1);
        Singleton<LevelSettingPage>.Instance.RangeUpdate(_nIndex + 1);
        if (_nGameIndex == 2 || _nGameIndex == 1)
        {
            _txtLevelInfo.text = string.Format("{0:F1} ~ {1:F1}", t_min * 0.001f, _nValue * 0.001f);
        }
        else
        {
            _txtLevelInfo.text = string.Format("{0} ~ {1}", _nValue, t_min);
        }
    }

    /// <summary>
    /// Writes the same labels as RangeUpdate but does not ask the page to refresh the neighbours.
    /// </summary>
    public void SetRangeUpdate()
    {
        if (_nIndex == 0)
        {
            if (_nGameIndex == 2 || _nGameIndex == 1)
            {
                _txtLevelInfo.text = string.Format(" ~ {0:F1}", _nValue * 0.001f);
            }
            else
            {
                _txtLevelInfo.text = string.Format("{0} ~ ", _nValue);
            }
            return;
        }

        if (_nIndex == 29)
        {
            if (_nGameIndex == 2 || _nGameIndex == 1)
            {
                _txtLevelInfo.text = string.Format("{0:F1} ~ ", _nValue * 0.001f);
            }
            else
            {
                _txtLevelInfo.text = string.Format(" ~ {0}", _nValue);
            }
            return;
        }

        int t_min = Singleton<LevelSettingPage>.Instance.GetLevelData(_nIndex - 1);
        if (_nGameIndex == 2 || _nGameIndex == 1)
        {
            _txtLevelInfo.text = string.Format("{0:F1} ~ {1:F1}", t_min * 0.001f, _nValue * 0.001f);
        }
        else
        {
            _txtLevelInfo.text = string.Format("{0} ~ {1}", _nValue, t_min);
        }
    }

    public void SetActive(bool _bIsActive)
    {
        gameObject.SetActive(_bIsActive);
    }
}
