/*
 * Drives the end-of-game result screen: it fills the score fields from the first entry of
 * GameDataUtil.m_listPushData, draws a 15-row ranking board from lists that GameRankManager hands
 * over through the OnRankData callback, and lets the player move a highlight across a row of three
 * tabs and a row of three buttons by click or keypad. StartA must run before any other member,
 * because the others use the objects it looks up and the callback it registers. Input handlers do
 * not leave the page themselves; they set m_nRet, which the caller polls through Proc (1 agree, 2
 * home, 4 while the reset confirmation is open, 0 otherwise). Input is ignored while the top-bar
 * animation plays.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameUIResultPage : Singleton<GameUIResultPage>
{
	private int m_nRet;

	private GameObject m_goResultObject;

	private GameObject m_goThreeBtn;

	private GameObject m_goTopBarImage;

	private Text m_txtRank;

	private Text m_txtHit;

	private Text m_txtMiss;

	private Text m_txtTotal;

	private Text m_txtTime;

	private Text m_txtPenalty;

	private Text m_txtPenaltySymbol;

	private Transform m_imageRankBackground;

	private Sprite[] m_spriteTops;

	private GameObject m_goRankPrefabTop;

	private GameObject m_goRankPrefabUser;

	private string strResetCheck = "WOULD YOU LIKE TO RESET THE RANKING?";

	/// <summary>
	/// Layout mode delivered with the solo list: 0 highlights the user's own row at nUserRank - 1,
	/// 1 highlights fixed row 12 and hides the line under row 9.
	/// </summary>
	private int soloBgIndex;

	private int nUserRank;

	private List<string[]> soloRankData;

	private int topBgIndex;

	private int nUserTopRank;

	private List<string[]> topRankData;

	/// <summary>
	/// Ranking tab currently drawn; only 0 (solo data) and 1 (top data) fill rows, any other value
	/// shows the tab highlight over an empty board.
	/// </summary>
	private int nSelectTab;

	/// <summary>
	/// Position 0..2 within whichever row has focus; on the button row 0 opens the reset
	/// confirmation, 1 sets m_nRet to 1 and 2 sets it to 2.
	/// </summary>
	private int nSelectIndex;

	private GameObject[] m_goSelectImages;

	private List<PrefabRankUnit> prefabRankUnits;

	/// <summary>
	/// Which row has focus: 0 for the tab row, 1 for the button row.
	/// </summary>
	private int nSwitchIndex;

	private GameObject imgLineBar;

	private Coroutine CoTimer;

	private GameObject[] m_goSelectTabs;

	private GameObject[] m_goSelectTabsOn;

	private GameObject[] m_goSelectTabsOff;

	private Animator animatorTop;

	private GameObject m_goOverlayImage;

	/// <summary>
	/// True while StartTopAction runs; both input handlers return immediately while it is set.
	/// </summary>
	private bool bIsDelay;

	private WaitForSeconds waitForSeconds = new WaitForSeconds(0.2f);

	/// <summary>
	/// Looks up every child of the GameResult hierarchy by path, so a renamed child makes Find
	/// return null and the following .gameObject or GetComponent call throw.
	/// </summary>
	public void StartA()
	{
		this.m_goResultObject = GameObject.Find("GameResult");
		this.m_goThreeBtn = this.m_goResultObject.transform.Find("ThreeBtn").gameObject;
		this.m_goTopBarImage = this.m_goResultObject.transform.Find("Top Bar Image").gameObject;
		this.m_txtRank = this.m_goTopBarImage.transform.Find("Text Root/Rank Text").GetComponent<Text>();
		this.m_txtHit = this.m_goTopBarImage.transform.Find("Text Root/Hit Text").GetComponent<Text>();
		this.m_txtMiss = this.m_goTopBarImage.transform.Find("Text Root/Miss Text").GetComponent<Text>();
		this.m_txtTotal = this.m_goTopBarImage.transform.Find("Text Root/Total Text").GetComponent<Text>();
		this.m_txtTime = this.m_goTopBarImage.transform.Find("Text Root/Time Text").GetComponent<Text>();
		this.m_txtPenalty = this.m_goTopBarImage.transform.Find("Text Root/Penalty Text").GetComponent<Text>();
		this.m_txtPenaltySymbol = this.m_goTopBarImage.transform.Find("Text Root/Penalty Symbol Text").GetComponent<Text>();
		this.animatorTop = this.m_goTopBarImage.GetComponent<Animator>();
		this.m_goOverlayImage = this.m_goResultObject.transform.Find("Over Lay Background").gameObject;
		this.m_imageRankBackground = this.m_goResultObject.transform.Find("Rank Root");
		this.imgLineBar = this.m_goResultObject.transform.Find("Line Bar Image").gameObject;
		// The select images must exist before SetActive or any selection method runs, since those
		// index m_goSelectImages directly.
		this.SetGameObjectSelectImage(3);
		this.SetSelectTabGameObjects();
		this.SetTopSprite();
		this.CreateRankPrefabs();
		Singleton<GameRankManager>.Instance.OnCallbackRankDataChanged(new GameRankManager.OnRankDataChange(this.OnRankData));
		this.m_goResultObject.transform.parent.localPosition = Vector3.zero;
	}

	public bool GetActive()
	{
		return this.m_goResultObject.activeSelf;
	}

	/// <summary>
	/// Showing resets focus to the middle button (index 1) on the button row and starts the
	/// best-entry animation on row 0; bNone skips that reset so the current selection is kept.
	/// </summary>
	public void SetActive(bool bActive, bool bNone = false)
	{
		if (bActive)
        {
			Singleton<MHTime>.Instance.CountSet(0, 0, 5, 0);
			if (!bNone)
            {
				this.nSwitchIndex = 1;
				this.nSelectIndex = 1;
				this.AllUnSelectImage();
				this.SelectTab(0, false);
				this.m_goSelectImages[this.nSelectIndex].SetActive(true);
				base.StartCoroutine(this.prefabRankUnits[0].StartBestAction());
            }
        }
        else
        {
			Singleton<MHTime>.Instance.StopCount();
        }
		this.m_goResultObject.SetActive(bActive);
	}

	/// <summary>
	/// Unlike SetActive(false), this also clears the pending result so Proc returns 0 afterwards.
	/// </summary>
	public void Close()
	{
		SingletonA<InputDisplay>.Instance.Clear();
		this.SetActive(false, false);
		this.m_nRet = 0;
	}

	public void StartShow(int nDataIndex = 0)
	{
		ResultShow(nDataIndex);
	}

	/// <summary>
	/// Clears the pending result before showing, so a value left from the previous round is not
	/// read by Proc.
	/// </summary>
	public void ResultShow(int nDataIndex)
	{
		this.m_nRet = 0;
		this.SetActive(true, false);
		base.StartCoroutine(this.StartTopAction());
		this.nSwitchIndex = 1;
		this.nSelectIndex = 1;
		// SelectTab(0) redraws the board and leaves tab 0 in its 'on' state; the later
		// SelectTab(0, false) switches it to 'off' because focus starts on the button row, so
		// these calls must stay in this order.
		this.SelectTab(0);
		this.AllUnSelectImage();
		this.m_goSelectImages[this.nSelectIndex].SetActive(true);
		this.SelectTab(0, false);
		try
		{
			if (GameDataPlayer.bIsFail)
			{
				this.m_txtRank.text = "-";
				this.m_txtTime.text = "-";
				this.m_txtHit.text = "-";
				this.m_txtMiss.text = "-";
				this.m_txtTotal.text = "-";
				this.m_txtPenalty.text = "-";
				this.m_txtPenaltySymbol.text = "";
			}
			else
			{
				// Index 7 is a time in milliseconds: 12345 becomes "12.35".
				this.m_txtTime.text = string.Format("{0:F2}", GameDataUtil.m_listPushData[0][7] * 0.001f);
				this.m_txtHit.text = string.Format("{0:F0}", GameDataUtil.m_listPushData[0][3]);
				this.m_txtMiss.text = string.Format("{0:F0}", GameDataUtil.m_listPushData[0][4]);
				this.m_txtTotal.text = string.Format("{0:F0}", GameDataUtil.m_listPushData[0][3] + GameDataUtil.m_listPushData[0][4]);
				// Penalty is miss count times index 2, scaled by 0.001: 3 misses with 1000 at
				// index 2 give "+ 3.00".
				this.m_txtPenalty.text = string.Format("+ {0:F2}", GameDataUtil.m_listPushData[0][4] * GameDataUtil.m_listPushData[0][2] * 0.001f);
				this.m_txtPenaltySymbol.text = "";
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Returns true only when the click settles a result (agree, home, or tab 3); the position is
	/// also shown by InputDisplay when show is set.
	/// </summary>
	public bool UIOnClick(float x, float y, bool show)
	{
		if (bIsDelay)
        {
			return false;
        }
		GameObject clickedObject2D = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);
		if (!this.m_goResultObject.activeInHierarchy)
		{
			return false;
		}

		if (show)
        {
			SingletonA<InputDisplay>.Instance.Display(x, y);
			StartCoroutine(SingletonA<InputDisplay>.Instance.HideObject(waitForSeconds));
		}
		if (clickedObject2D == null)
		{
			SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1");
			return false;
		}
		if (clickedObject2D.name.Contains("Tab"))
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			// A name such as "Tab 1" yields 1; a name without a space-separated number throws
			// here.
			int nTab = int.Parse(clickedObject2D.name.Split(new char[] { ' ' })[1]);
			if (nTab == 3)
			{
				return true;
			}
			// This branch does not return, so after switching tabs the checks below still run and
			// the method normally ends with false.
			this.AllUnSelectImage();
			this.nSwitchIndex = 0;
			this.nSelectTab = nTab;
			this.SelectTab(this.nSelectTab);
		}
		// Moves focus to button 0 on the button row before opening the reset confirmation, so the
		// page reopens on that button.
		if (clickedObject2D.name.Contains("Back"))
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			this.AllUnSelectImage();
			this.nSwitchIndex = 1;
			this.SelectTab(this.nSelectTab, false);
			this.nSelectIndex = 0;
			this.m_goSelectImages[this.nSelectIndex].SetActive(true);
			CheckRankReset();
		}
		if (clickedObject2D.name.Contains("Agree"))
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			this.m_nRet = 1;
			return true;
		}
		if (clickedObject2D.name.Contains("Home"))
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			this.m_nRet = 2;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Hides this page and opens the notice page in its place; NoticeButtonSelect is the only path
	/// back, and it clears the 4 stored here.
	/// </summary>
	private void CheckRankReset()
    {
		m_nRet = 4;
		Singleton<GameUINoticePage>.Instance.SetCallbackRetEnded(new GameUINoticePage.OnCallbackRet(NoticeButtonSelect));
		Singleton<GameUINoticePage>.Instance.StartShow(false);
		Singleton<GameUINoticePage>.Instance.SetNoticeText(strResetCheck);
		Singleton<GameUINoticePage>.Instance.SetNoticeButton(1);
		Singleton<GameUINoticePage>.Instance.SetLastState(GAME_STATE.RESULT);
		SetActive(false, false);
	}

	/// <summary>
	/// S confirms, L and R move along the focused row with wrap-around, U and D switch between the
	/// tab row and the button row; other keys do nothing.
	/// </summary>
	public void OnKeypadBegan(string keys)
	{
		if (bIsDelay)
        {
			return;
        }
		if (!this.m_goResultObject.activeInHierarchy)
		{
			return;
		}
		
		if (keys.CompareTo("S") == 0)
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			// Confirm only acts on the button row; on the tab row the keypress just plays the
			// sound.
			if (this.nSwitchIndex == 1)
			{
				if (this.nSelectIndex == 0)
                {
					CheckRankReset();
                }
				else if (this.nSelectIndex == 1)
				{
					this.m_nRet = 1;
				}
				else if (this.nSelectIndex == 2)
				{
					this.m_nRet = 2;
				}
			}
			return;
		}
		else if (keys.CompareTo("L") == 0)
		{
			this.SelectButton(false);
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
			return;
		}
		else if (keys.CompareTo("R") == 0)
		{
			this.SelectButton(true);
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
			return;
		}
		else if (keys.CompareTo("U") == 0)
		{
			this.SelectSwitchIndex(false);
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
			return;
		}
		else if (keys.CompareTo("D") == 0)
		{
			this.SelectSwitchIndex(true);
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
			return;
		}
	}

	public int Proc()
	{
		return this.m_nRet;
	}

	private void AllUnSelectImage()
	{
		for (int i = 0; i < this.m_goSelectImages.Length; i++)
		{
			this.m_goSelectImages[i].SetActive(false);
		}
	}

	/// <summary>
	/// Any count other than 3 leaves m_goSelectImages unset; each image is the first child of the
	/// matching ThreeBtn child.
	/// </summary>
	private void SetGameObjectSelectImage(int count)
	{
		if (count == 3)
		{
			this.m_goSelectImages = new GameObject[count];
			for (int i = 0; i < count; i++)
			{
				this.m_goSelectImages[i] = this.m_goThreeBtn.transform.GetChild(i).GetChild(0).gameObject;
			}
 		}
	}

	/// <summary>
	/// With two rows, up and down both toggle nSwitchIndex between 0 and 1; on the tab row
	/// nSelectIndex is reused as the tab to draw.
	/// </summary>
	private void SelectSwitchIndex(bool down)
	{
		this.AllUnSelectImage();
		if (down)
		{
			this.nSwitchIndex += 1;
			if (this.nSwitchIndex > 1)
			{
				this.nSwitchIndex = 0;
			}
		}
		else
		{
			this.nSwitchIndex -= 1;
			if (this.nSwitchIndex < 0)
			{
				this.nSwitchIndex = 1;
			}
		}
		if (this.nSwitchIndex == 0)
		{
			this.SelectTab(this.nSelectIndex);
		}
		else
		{
			this.SelectTab(this.nSelectIndex, false);
			this.m_goSelectImages[this.nSelectIndex].SetActive(true);
		}
	}

	/// <summary>
	/// Wrapping past either end also switches rows. For example, on the tab row at 2, R gives 3,
	/// which wraps to 0 on the button row after showing tab 2 as 'off'; on the button row at 2, R
	/// moves to tab 0 and redraws it.
	/// </summary>
	private void SelectButton(bool up)
	{
		this.AllUnSelectImage();
		if (up)
		{
			this.nSelectIndex += 1;
			if (this.nSelectIndex > 2)
			{
				if (this.nSwitchIndex == 0)
				{
					this.nSwitchIndex = 1;
					this.SelectTab(this.nSelectIndex - 1, false);
				}
				else
				{
					this.nSwitchIndex = 0;
				}
				this.nSelectIndex = 0;
			}
		}
		else
		{
			this.nSelectIndex -= 1;
			if (this.nSelectIndex < 0)
			{
				if (this.nSwitchIndex == 0)
				{
					this.nSwitchIndex = 1;
					this.SelectTab(this.nSelectIndex + 1, false);
				}
				else
				{
					this.nSwitchIndex = 0;
				}
				this.nSelectIndex = 2;
			}
		}
		if (this.nSwitchIndex == 0)
		{
			this.SelectTab(this.nSelectIndex);
		}
		else
		{
			this.m_goSelectImages[this.nSelectIndex].SetActive(true);
		}
	}

	/// <summary>
	/// On a failed round no entry is added and only the existing ranking is re-sorted.
	/// </summary>
	public void PushRankData()
	{
		if (GameDataPlayer.bIsFail)
		{
			Singleton<GameRankManager>.Instance.SortRank();
			return;
		}
		JObject jObjectRank = new JObject
		{
			{
				"name",
				GameDataPlayer.strName
			},
			{
				"time",
				GameDataUtil.m_listPushData[0][7]
			},
			{
				"hit",
				GameDataUtil.m_listPushData[0][3]
			},
			{
				"miss",
				GameDataUtil.m_listPushData[0][4]
			},
			{
				"penalty",
				GameDataUtil.m_listPushData[0][2]
			},
			{
				"bullet",
				GameDataUtil.m_listPushData[0][3] + GameDataUtil.m_listPushData[0][4]
			}
		};
		// The server copy is sent only from Windows builds or the Windows editor and only when
		// MHFileManager.ProcessCheck passes; the local ranking entry is added either way.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
		{
			if (MHFileManager.ProcessCheck(GameMainScript.strProcess))
			{
				Singleton<HttpHandler>.Instance.SendDataServer("game103", GameDataUtil.m_listPushData[0][7], (int)GameDataUtil.m_listPushData[0][6],1,GameDataUtil.m_listPushData);
			}
		}
		Singleton<GameRankManager>.Instance.AddRank(jObjectRank.ToString());
	}

	private void SetTopSprite()
	{
		string format = "Image/GameUIResult/RankResult/NoOne";
		this.m_spriteTops = new Sprite[3];
		this.m_spriteTops[0] = Resources.Load<Sprite>(string.Format(format + "Bar", new object[0]));
		format = "Image/GameUIResult/RankResult/NoTwo";
		this.m_spriteTops[1] = Resources.Load<Sprite>(string.Format(format + "Bar", new object[0]));
		format = "Image/GameUIResult/RankResult/NoThree";
		this.m_spriteTops[2] = Resources.Load<Sprite>(string.Format(format + "Bar", new object[0]));
	}

	/// <summary>
	/// Builds 15 rows under Rank Root: rows 0-2 get the top sprites at y = 533, 467, 401; rows 3-14
	/// start at 335 and step down 70 (row 9 at -85).
	/// </summary>
	private void CreateRankPrefabs()
	{
		this.prefabRankUnits = new List<PrefabRankUnit>();
		GameObject goRankUnitPrefab = Resources.Load("Prefab/RankUserUnit Prefab") as GameObject;
		for (int i = 0; i < 15; i++)
		{
			GameObject goRankUnit = GameObject.Instantiate<GameObject>(goRankUnitPrefab, this.m_imageRankBackground.transform);
			goRankUnit.transform.localScale = Vector3.one;
			PrefabRankUnit prefabRankUnit = goRankUnit.AddComponent<PrefabRankUnit>();
			if (i >= 3)
			{
				goRankUnit.transform.localPosition = new Vector3(-1.5f, 335f - (i - 3) * 70f, 0f);
				prefabRankUnit.SetUI(null);
			}
			else
			{
				goRankUnit.transform.localPosition = new Vector3(-1.5f, 533f - i * 66f, 0f);
				prefabRankUnit.SetUI(this.m_spriteTops);
			}
			this.prefabRankUnits.Add(prefabRankUnit);
		}
		// RankUISet immediately moves rows 10-14 into the lower block.
		RankUISet();
	}

	/// <summary>
	/// With run set, rows 10-14 move to y = -196 down by 70 (row 12 at -336), leaving a 111 gap
	/// after row 9 instead of 70; without it they return to the even spacing (row 10 at -155).
	/// </summary>
	private void ScaleResetRankPrefabs(bool run = false)
	{
		for (int i = 10; i < this.prefabRankUnits.Count; i++)
		{
			if (run)
			{
				this.prefabRankUnits[i].transform.localPosition = new Vector3(-1.5f, -196f - (i - 10) * 70f, 0f);
			}
			else
			{
				this.prefabRankUnits[i].transform.localPosition = new Vector3(-1.5f, 335f - (i - 3) * 70f, 0f);
			}
		}
	}

	/// <summary>
	/// Every draw first clears all rows and restores the layout, so rows left over from the other
	/// tab or a longer list do not remain.
	/// </summary>
	private void SelectTab(int tab)
	{
		this.nSelectTab = tab;
		this.OnRankPrefabReset();
		this.RankUISet();
		try
		{
			this.SelectTab(tab, true);
			if (tab == 0)
			{
				if (this.soloRankData == null)
				{
					return;
				}
				if (this.soloRankData.Count < 1)
				{
					return;
				}
				if (this.soloBgIndex == 0)
				{
					for (int i = 0; i < this.soloRankData.Count; i++)
					{
						this.prefabRankUnits[i].SetText(this.soloRankData[i]);
						if (i < 3)
						{
							this.prefabRankUnits[i].SetTopBackground(i);
						}
					}
					// A negative rank returns here, before the rank text is updated.
					if (this.nUserRank < 0)
					{
						return;
					}
					// nUserRank is 1-based, so rank 1 highlights row 0.
					this.prefabRankUnits[this.nUserRank - 1].SelectUserData();
				}
				else if (this.soloBgIndex == 1)
				{
					for (int i = 0; i < this.soloRankData.Count; i++)
					{
						this.prefabRankUnits[i].SetText(this.soloRankData[i]);
						if (i < 3)
						{
							this.prefabRankUnits[i].SetTopBackground(i);
						}
						if (i == 9)
						{
							this.prefabRankUnits[i].HideLine();
						}
					}
					// In mode 1 the user's entry is expected at fixed row 12 of the lower block,
					// separate from the top 10.
					this.prefabRankUnits[12].SelectUserData();
				}
				this.m_txtRank.text = this.nUserRank.ToString();
			}
			else
			{
				if (tab != 1)
				{
					return;
				}
				if (this.topRankData == null)
				{
					return;
				}
				if (this.topRankData.Count < 1)
				{
					return;
				}
				if (this.topBgIndex == 0)
				{
					for (int i = 0; i < this.topRankData.Count; i++)
					{
						this.prefabRankUnits[i].SetText(this.topRankData[i]);
						if (i < 3)
						{
							this.prefabRankUnits[i].SetTopBackground(i);
						}
					}
					if (this.nUserTopRank < 0)
					{
						return;
					}
					// A rank that does not map to a row (0 gives index -1) throws, and the empty
					// catch leaves no row highlighted.
					try
					{
						this.prefabRankUnits[this.nUserTopRank - 1].SelectUserData();
					}
					catch
					{
					}
				}
				else if (this.topBgIndex == 1)
				{
					for (int i = 0; i < this.topRankData.Count; i++)
					{
						this.prefabRankUnits[i].SetText(this.topRankData[i]);
						if (i < 3)
						{
							this.prefabRankUnits[i].SetTopBackground(i);
						}
						if (i == 9)
						{
							this.prefabRankUnits[i].HideLine();
						}
					}
					this.prefabRankUnits[12].SelectUserData();
				}
				// A top rank of 0 shows "-" instead of a number.
				if (this.nUserTopRank == 0)
				{
					this.m_txtRank.text = "-";
				}
				else
				{
					this.m_txtRank.text = this.nUserTopRank.ToString();
				}
			}
		}
		catch (Exception e)
		{
			// Errors here are only printed, so the board may be left partly filled.
			print(e);
		}
	}

	private void OnRankPrefabReset()
	{
		for (int i = 0; i < this.prefabRankUnits.Count; i++)
		{
			this.prefabRankUnits[i].DataReset();
		}
	}

    /// <summary>
    /// Stores lists only; nothing is redrawn until SelectTab runs. An empty list is ignored, so the
    /// previously stored list for that type stays.
    /// </summary>
    private void OnRankData(int type, int userRank, List<string[]> data, int bgIndex)
    {
        if (data.Count == 0)
        {
			return;
        }
        if (type == 0)
        {
            this.soloBgIndex = bgIndex;
            this.nUserRank = userRank;
            this.soloRankData = data;
        }
        else if (type == 1)
        {
            this.topBgIndex = bgIndex;
            this.nUserTopRank = userRank;
            this.topRankData = data;
        }
    }

	/// <summary>
	/// If no rank list has arrived yet the lists are null and Clear throws; the empty catch absorbs
	/// it after the text fields are already blanked.
	/// </summary>
	private void RankDataReset()
    {
		try
        {
			Singleton<GameRankManager>.Instance.ResetRank();
			OnRankPrefabReset();
			this.RankUISet();
			this.m_txtRank.text = "-";
			this.m_txtTime.text = "";
			this.m_txtHit.text = "";
			this.m_txtMiss.text = "";
			this.m_txtTotal.text = "";
			this.m_txtPenalty.text = "";
			this.m_txtPenaltySymbol.text = "";
			this.soloRankData.Clear();
			this.topRankData.Clear();
		}
		catch
        {
        }
	}

	/// <summary>
	/// Shows the ranking without a finished round; setting bIsFail makes later ResultShow calls
	/// show dashes and PushRankData skip adding an entry.
	/// </summary>
	public void BootRankShow()
	{
		this.m_txtRank.text = "-";
		this.m_txtTime.text = "";
		this.m_txtHit.text = "";
		this.m_txtMiss.text = "";
		this.m_txtTotal.text = "";
		this.m_txtPenalty.text = "";
		this.m_txtPenaltySymbol.text = "";
		GameDataPlayer.bIsFail = true;
		Singleton<GameRankManager>.Instance.SortRank();
		this.SelectTab(0);
	}

	/// <summary>
	/// Also hides the line under rows 9 and 14, the last rows of the upper and lower blocks.
	/// </summary>
	private void RankUISet()
    {
		this.ScaleResetRankPrefabs(true);
		this.imgLineBar.SetActive(true);
		this.prefabRankUnits[9].HideLine();
		this.prefabRankUnits[14].HideLine();
	}

	/// <summary>
	/// Each tab has child 0 as its 'off' image and child 1 as its 'on' image.
	/// </summary>
	private void SetSelectTabGameObjects()
	{
		int nTabCount = 3;
		this.m_goSelectTabs = new GameObject[nTabCount];
		this.m_goSelectTabsOn = new GameObject[nTabCount];
		this.m_goSelectTabsOff = new GameObject[nTabCount];
		for (int i = 0; i < nTabCount; i++)
		{
			this.m_goSelectTabs[i] = this.m_goResultObject.transform.Find("Rank Background/TabBackground/").GetChild(i).gameObject;
			this.m_goSelectTabsOn[i] = this.m_goSelectTabs[i].transform.GetChild(1).gameObject;
			this.m_goSelectTabsOff[i] = this.m_goSelectTabs[i].transform.GetChild(0).gameObject;
		}
	}

	/// <summary>
	/// Only the chosen tab is visible afterward; the other two are hidden along with both their
	/// state images.
	/// </summary>
	private void SelectTab(int index, bool on)
	{
		for (int i = 0; i < 3; i++)
		{
			this.m_goSelectTabs[i].SetActive(false);
			this.m_goSelectTabsOn[i].SetActive(false);
			this.m_goSelectTabsOff[i].SetActive(false);
		}
		this.m_goSelectTabs[index].SetActive(true);
		if (on)
		{
			this.m_goSelectTabsOn[index].SetActive(true);
		}
		else
		{
			this.m_goSelectTabsOff[index].SetActive(true);
		}
	}

	/// <summary>
	/// 11 resets the ranking and 10 returns without changes; both reopen this page keeping its
	/// selection, while any other value only clears m_nRet and leaves the page hidden.
	/// </summary>
	private void NoticeButtonSelect(int select)
    {
		this.m_nRet = 0;
		if (select == 11)
		{
			Singleton<GameUINoticePage>.Instance.Close();
			SetActive(true, true);
			RankDataReset();
		}
		else if (select == 10)
		{
			SetActive(true, true);
		}
    }

	/// <summary>
	/// Blocks input and shows the overlay until the top-bar animation finishes.
	/// </summary>
	private IEnumerator StartTopAction()
	{
		bIsDelay = true;
		this.animatorTop.Play("ResultTopAnimation", 0);
		this.m_goOverlayImage.SetActive(true);
		// Waits one frame so the animator reports the state started by Play before the loop checks
		// it.
		yield return null;
		while (this.animatorTop.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ResultTopAnimation") && this.animatorTop.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
		{
			yield return null;
		}
		this.m_goOverlayImage.SetActive(false);
		bIsDelay = false;
	}
}
