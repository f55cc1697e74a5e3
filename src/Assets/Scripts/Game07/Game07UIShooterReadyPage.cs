/*
 * Drives a ready screen shown before shooting starts, where the player confirms, goes back or goes
 * home by touch or keypad, and the choice is read back through Proc as a polled result code.
 * StartA must run first, because every other method uses the objects it looks up. StartShow resets
 * the code to 0 and highlights choice index 1. Clicks or the S key then set 1 (confirm, which also
 * saves the shot count), 2 or 3. The first Close after a show switches the panel to its
 * three-button layout for every later show.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
public class Game07UIShooterReadyPage : Singleton<Game07UIShooterReadyPage>
{
	String strSelectColor = "BFFF55FF";

	GameObject m_goShooterReadyPanel;
	GameObject m_goTwoBtn;
	GameObject m_goThreeBtn;
	Text verText;

	Image m_imgSetting;

	/// <summary>
	/// Result polled through Proc: 0 while no choice is made, 1 after confirming; 2 and 3 come from
	/// the other choices and depend on the layout in use.
	/// </summary>
	int m_nRet;

	/// <summary>
	/// False until the first Close that finds highlight images built; from then on StartShow uses
	/// the three-button layout and the keypad wraps over three choices.
	/// </summary>
	bool bIsThree;
	/// <summary>
	/// Keypad highlight index, ranging 0 to 1 in the two-button layout and 0 to 2 in the
	/// three-button one.
	/// </summary>
	int nSelectIndex;
	/// <summary>
	/// Highlight child of each button, in button order; rebuilt when the layout grows from two to
	/// three.
	/// </summary>
	GameObject[] m_goSelectImages;

	Coroutine clockwise;
	public void StartA()
	{
		m_goShooterReadyPanel = GameObject.Find("ShooterPanel");
		m_goTwoBtn = m_goShooterReadyPanel.transform.Find("TwoBtn").gameObject;
		m_goThreeBtn = m_goShooterReadyPanel.transform.Find("ThreeBtn").gameObject;
		verText = GameObject.Find("Ver Text").GetComponent<Text>();
		verText.text = String.Format("VER : {0}", Application.version);

		m_imgSetting = m_goShooterReadyPanel.transform.Find("Setting Image").GetComponent<Image>();

		itemTransform = m_goShooterReadyPanel.transform.Find("Select Scroll View/Viewport/Content");
		PrefabShootCounts = new List<PrefabShootCount>();
		m_gosArrowButtons = new GameObject[2];
		m_gosArrowButtons[0] = m_goShooterReadyPanel.transform.Find("Up Arrow Background").gameObject;
		m_gosArrowButtons[1] = m_goShooterReadyPanel.transform.Find("Down Arrow Background").gameObject;

		m_nRet = 0;

		bIsThree = false;

		// Delay handed to InputDisplay.HideObject for the touch marker in UIOnClick, created once
		// here instead of on every click.
		wait = new WaitForSeconds(.2f);
	}

	public void SetActive(bool bIsActive)
	{
		if (bIsActive) Singleton<MHTime>.Instance.CountSet(0, 0, 5);
		else Singleton<MHTime>.Instance.StopCount();

		m_goShooterReadyPanel.SetActive(bIsActive);
	}
	public void StartShow()
	{
		SingletonA<InputDisplay>.Instance.Clear();
		m_nRet = 0;
		// Start with the second choice highlighted, which the S key treats as confirm in both
		// layouts.
		nSelectIndex = 1;
		SetActive(true);
		if (!bIsThree)
		{
			m_goTwoBtn.SetActive(true);
			m_goThreeBtn.SetActive(false);

			SetGameObjectSelectImage(2);
		}
		else
		{
			m_goThreeBtn.SetActive(true);
			m_goTwoBtn.SetActive(false);

			// The array still holds the two-button highlights from the earlier show, so it is
			// rebuilt with three entries.
			if (m_goSelectImages.Length <= 2)
			{
				m_goSelectImages = null;
				SetGameObjectSelectImage(3);
			}

		}

		AllUnSelectImage();
		m_goSelectImages[nSelectIndex].SetActive(true);

		// Preload the saved shot count so that confirming without picking an item writes back the
		// same value.
		nCount = SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", 0);
	}

	public void Close()
	{
		SingletonA<InputDisplay>.Instance.Clear();
		if (m_goSelectImages != null)
		{
			AllUnSelectImage();
			// Flips only once, so later shows keep the three-button layout.
			if (!bIsThree) bIsThree = true;
		}

		SetActive(false);
	}

	public bool GetActive()
	{
		return m_goShooterReadyPanel.activeSelf;
	}

	public Vector3 vector3Move = new Vector3(0, 222, 0);

	WaitForSeconds wait;
	/// <summary>
	/// Returns false when the panel is hidden or the touch hits nothing (the miss sound plays);
	/// otherwise returns true, even if no hit object had a known name.
	/// </summary>
	public bool UIOnClick(float x, float y, bool show)
	{
		if (!m_goShooterReadyPanel.activeInHierarchy) return false;

		if (show)
		{
			SingletonA<InputDisplay>.Instance.Display(x, y);
			StartCoroutine(SingletonA<InputDisplay>.Instance.HideObject(wait));
		}

		GameObject[] goClickObjects = GameObjectManager.GetClickedObjects2D(new Vector2(x, y), Camera.main);

		if (goClickObjects == null)
		{
			SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1");
			return false;
		}

		// Hit objects are checked in order, and the first whose name contains Back, Agree, Home,
		// Down Arrow or Up Arrow, tested in that order, decides the outcome.
		for (int i = 0; i < goClickObjects.Length; i++)
		{
			GameObject goClickedSensor = goClickObjects[i];
			if (goClickedSensor.name.Contains("Back"))
			{

				if (bIsThree) m_nRet = 3;
				else m_nRet = 2;

				SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
				return true;
			}
			else if (goClickedSensor.name.Contains("Agree"))
			{
				ChangeShootCount();

				m_nRet = 1;
				SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");

				return true;
			}
			else if (goClickedSensor.name.Contains("Home"))
			{
				m_nRet = 2;
				SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
				return true;
			}
			else if (goClickedSensor.name.Contains("Down Arrow"))
			{
				SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
				// Down Arrow raises the list content by vector3Move (222 units) so lower items
				// come into view; Up Arrow reverses the move.
				itemTransform.localPosition += vector3Move;
				ShowUpDownArrowButton();
				return true;
			}
			else if (goClickedSensor.name.Contains("Up Arrow"))
			{
				SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
				itemTransform.localPosition -= vector3Move;
				ShowUpDownArrowButton();
				return true;
			}
		}

		return true;
	}


	public void OnKeypadBegan(string keys)
	{
		if (!m_goShooterReadyPanel.activeInHierarchy) return;

		if (keys.CompareTo("S") == 0)
		{
			//3가지 선택 시 게임 시작
			if (bIsThree)
			{
				// Three-button layout: index 0 gives 3, index 1 confirms and index 2 gives 2.
				if (nSelectIndex == 0) m_nRet = 3;
				else if (nSelectIndex == 1)
				{
					ChangeShootCount();

					m_nRet = 1;
				}
				else if (nSelectIndex == 2) m_nRet = 2;
			}
			//2가지 시 게임 시작
			else
			{
				// Two-button layout: index 0 gives 2 and index 1 confirms.
				if (nSelectIndex == 0) m_nRet = 2;
				else if (nSelectIndex == 1)
				{
					ChangeShootCount();

					m_nRet = 1;
				}
			}

			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
		}
		else if (keys.CompareTo("L") == 0)
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
			SelectButton(false);
		}
		else if (keys.CompareTo("R") == 0)
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
			SelectButton(true);
		}

	}

	/// <summary>
	/// Moves the highlight one step with wraparound; in the two-button layout, index 1 stepping up
	/// becomes 2, which exceeds 1 and wraps to 0, and stepping down from 0 wraps to the last index.
	/// </summary>
	void SelectButton(bool up)
	{
		AllUnSelectImage();
		if (up)
		{
			nSelectIndex++;

			if (bIsThree)
			{
				if (nSelectIndex > 2) nSelectIndex = 0;
			}
			else
			{
				if (nSelectIndex > 1) nSelectIndex = 0;
			}
		}
		else
		{
			nSelectIndex--;
			if (bIsThree)
			{
				if (nSelectIndex < 0) nSelectIndex = 2;
			}
			else
			{
				if (nSelectIndex < 0) nSelectIndex = 1;
			}
		}

		m_goSelectImages[nSelectIndex].SetActive(true);

	}

	/// <summary>
	/// Polled by the caller; stays 0 until a choice is made and is reset by StartShow.
	/// </summary>
	public int Proc()
	{
		return m_nRet;
	}

	void AllUnSelectImage()
	{
		for (int i = 0; i < m_goSelectImages.Length; ++i)
		{
			m_goSelectImages[i].SetActive(false);
		}
	}
	/// <summary>
	/// Takes the first child of each of the first count children of the button group as that
	/// button's highlight; counts other than 2 or 3 leave the array unchanged.
	/// </summary>
	void SetGameObjectSelectImage(int count)
	{
		if (count == 2)
		{
			m_goSelectImages = new GameObject[count];
			for (int i = 0; i < count; ++i)
			{
				m_goSelectImages[i] = m_goTwoBtn.transform.GetChild(i).GetChild(0).gameObject;
			}
		}
		else if (count == 3)
		{
			m_goSelectImages = new GameObject[count];
			for (int i = 0; i < count; ++i)
			{
				m_goSelectImages[i] = m_goThreeBtn.transform.GetChild(i).GetChild(0).gameObject;
			}
		}
	}

	List<PrefabShootCount> PrefabShootCounts;
	void AllItemUnselect()
	{
		foreach (var item in PrefabShootCounts)
		{
			item.OnSelectPrefab(false);
		}
	}

	int nCount;//Temp 발싸 횟수
	/// <summary>
	/// Writes nCount into the nLimitBulletCount setting at index 0 and saves it immediately.
	/// </summary>
	void ChangeShootCount()
	{
		SingletonA<Setting>.Instance.SetArrayValue("nLimitBulletCount", 0, nCount);
		SingletonA<Setting>.Instance.Save();
	}


	int nSelectItemIndex;
	int nLastTopIndex;
	int nLastBottomIndex;
	/// <summary>
	/// Keeps the selected item inside a four-row window, wider by add, by sliding the content one
	/// vector3Move step when the selection passes a window edge. Example: with top 0 and bottom 3,
	/// moving down to selection 4 gives top 1, bottom 4, and the content is raised 222 units. An
	/// out-of-range index throws at the list lookup and is swallowed after any scroll has already
	/// been applied, leaving nCount unchanged.
	/// </summary>
	public void NextItem(bool up, int add = 0)
	{
		try
		{
			if (up)
			{
				if (nLastTopIndex > nSelectItemIndex)
				{
					nLastTopIndex = (nSelectItemIndex);
					nLastBottomIndex = (nSelectItemIndex + 3 + add);
					itemTransform.localPosition -= vector3Move;
				}
			}
			else
			{
				if (nLastBottomIndex < nSelectItemIndex)
				{
					nLastTopIndex = (nSelectItemIndex - 3 - add);
					nLastBottomIndex = (nSelectItemIndex);
					itemTransform.localPosition += vector3Move;
				}
			}
			nCount = PrefabShootCounts[nSelectItemIndex].nCount;
			PrefabShootCounts[nSelectItemIndex].OnSelectPrefab(true);
		}
		catch (Exception e) { }
	}

	Transform itemTransform;
	[SerializeField] GameObject[] m_gosArrowButtons;
	void ShowUpDownArrowButton()
	{
		StartCoroutine(CheckPosition());
	}

	/// <summary>
	/// Waits one frame before reading the content position. It then hides the up arrow at the top
	/// (y at most 10) and hides the down arrow at the bottom (y at least the content height), or at
	/// the top when the list has fewer than four items.
	/// </summary>
	System.Collections.IEnumerator CheckPosition()
	{
		yield return null;

		var y = itemTransform.localPosition.y;
		var h = ((RectTransform)itemTransform).sizeDelta.y;

		if (y <= 10)//TOP
		{
			if (m_gosArrowButtons[0].activeSelf)
			{
				m_gosArrowButtons[0].SetActive(false);
			}
			if (PrefabShootCounts.Count < 4)
			{
				if (m_gosArrowButtons[1].activeSelf)
				{
					m_gosArrowButtons[1].SetActive(false);
				}
			}
			else if (!m_gosArrowButtons[1].activeSelf)
			{
				m_gosArrowButtons[1].SetActive(true);
			}
		}
		else if (y >= h)//BOTTOM
		{
			if (m_gosArrowButtons[1].activeSelf)
			{
				m_gosArrowButtons[1].SetActive(false);
			}
			if (!m_gosArrowButtons[0].activeSelf)
			{
				m_gosArrowButtons[0].SetActive(true);
			}
		}
		else//Center
		{
			if (!m_gosArrowButtons[0].activeSelf)
			{
				m_gosArrowButtons[0].SetActive(true);
			}
			if (!m_gosArrowButtons[1].activeSelf)
			{
				m_gosArrowButtons[1].SetActive(true);
			}
		}
	}

}
