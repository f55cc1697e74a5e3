/*
 * Drives a settings panel with game and level tabs, coloring the active tab title white and the
 * other grey. StartA must run first: it looks up the panel objects in the scene and initializes
 * both sub-pages, and most other methods use those fields. StartShow opens the panel on the game
 * tab, Close hides it along with its sub-pages, and Save writes both configs and the setting
 * store. A result code read through Proc starts at 0 on open and becomes 1 after Save, or takes
 * any value given to SetProc.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUISettingPage : Singleton<GameUISettingPage>
{
	private GameObject _objSettingPanel;

	private int m_nRet;

	private GameObject _objSelectSaveBtn;

	private Text _txtGame;

	private Text _txtLevel;

	public int _nPage { get; private set; }

	public void StartA()
	{
		this._objSettingPanel = GameObject.Find("Setting Panel");
		this._objSelectSaveBtn = this._objSettingPanel.transform.Find("SaveBtn/Save Select Image").gameObject;
		this._txtGame = this._objSettingPanel.transform.Find("Game Title Text").GetComponent<Text>();
		this._txtLevel = this._objSettingPanel.transform.Find("Level Title Text").GetComponent<Text>();
		Singleton<GameSettingPage>.Instance.StartA();
		Singleton<LevelSettingPage>.Instance.StartA();
		// The save highlight starts hidden, and SelectSaveButton toggles it.
		this._objSelectSaveBtn.SetActive(false);
	}

	public void ChangePage(int n)
	{
		// Page 0 is the game tab, and any other value counts as the level tab.
		if (n == 0)
		{
			this._txtGame.color = Color.white;
			this._txtLevel.color = Color.grey;
		}
		else
		{
			this._txtLevel.color = Color.white;
			this._txtGame.color = Color.grey;
		}
		this._nPage = n;
	}

	public void SelectTitle(int page, bool select)
	{
		if (page == 0)
		{
			if (select)
			{
				this._txtGame.color = GameDataUtil.HexToColor("175F04FF");
			}
			else
			{
				this._txtGame.color = Color.white;
			}
		}
		else if (select)
		{
			this._txtLevel.color = GameDataUtil.HexToColor("175F04FF");
		}
		else
		{
			this._txtLevel.color = Color.white;
		}
	}

	public void SelectSaveButton(bool isOn)
	{
		this._objSelectSaveBtn.SetActive(isOn);
	}

	public void StartShow()
	{
		this.m_nRet = 0;
		this._nPage = 0;
		this.SetActive(true);
		Singleton<GameSettingPage>.Instance.StartShow();
	}

	public void SetActive(bool bIsActive)
	{
        this._objSettingPanel.SetActive(bIsActive);
    }

	public bool GetActive()
	{
		return this._objSettingPanel.activeSelf;
	}

	public void Close()
	{
		this._objSelectSaveBtn.SetActive(false);
		Singleton<GameSettingPage>.Instance.Close();
		Singleton<LevelSettingPage>.Instance.Close();
		this.SetActive(false);
	}

	public void Save()
	{
		// The level config is saved before the game config, and then the setting store is written.
		Singleton<LevelSettingPage>.Instance.SaveLevelConfig();
		Singleton<GameSettingPage>.Instance.SaveGameConfig();
		SingletonA<Setting>.Instance.Save();
		this.m_nRet = 1;
	}

	public void SetProc(int n)
	{
		this.m_nRet = n;
	}

	public int Proc()
	{
		return this.m_nRet;
	}
}
