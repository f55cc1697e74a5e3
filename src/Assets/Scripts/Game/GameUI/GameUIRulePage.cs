/*
 * Shows and hides the rule panel and turns its clicks and keys into a result code for the caller
 * to poll through Proc: 1 for start, 2 for home, 3 for settings, 0 otherwise.
 */
using System;
using UnityEngine;

public class GameUIRulePage : Singleton<GameUIRulePage>
{
	private GameObject m_goRulePanel;

	private GameObject[] m_agoRuleObjects;

	private GameObject m_goRuleRootObject;

	private int m_nRulePageIndex;

	private int m_nRet;

	/// <summary>
	/// The panel is found once and hidden right away, so it stays invisible until StartShow.
	/// </summary>
	public void StartA()
	{
		this.m_goRulePanel = GameObject.Find("RulePanel");
		this.Close();
	}

	/// <summary>
	/// Clears the previous result before showing; Close does not clear it.
	/// </summary>
	public void StartShow()
	{
		this.m_nRet = 0;
		this.m_goRulePanel.SetActive(true);
	}

	public void Close()
	{
		SingletonA<InputDisplay>.Instance.Clear();
		this.m_goRulePanel.SetActive(false);
	}

	public bool UIOnClick(float x, float y)
	{
		GameObject clickedObject2D = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);
		if (!this.m_goRulePanel.activeInHierarchy)
		{
			return false;
		}
		SingletonA<InputDisplay>.Instance.Display(x, y);
		if (clickedObject2D == null)
		{
			SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1");
			return false;
		}
		if (clickedObject2D.name.Equals("Start"))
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
		if (clickedObject2D.name.Equals("SettingButton"))
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			this.m_nRet = 3;
			return true;
		}
		return false;
	}

	/// <summary>
	/// "LM" is compared as a whole key string, separate from "M".
	/// </summary>
	public void OnKeypadBegan(string keys)
	{
		if (!this.m_goRulePanel.activeInHierarchy)
		{
			return;
		}
		if (keys.CompareTo("S") == 0)
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			this.m_nRet = 1;
			return;
		}
		if (keys.CompareTo("M") == 0)
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			this.m_nRet = 2;
			return;
		}
		if (keys.CompareTo("LM") == 0)
		{
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			this.m_nRet = 3;
			return;
		}
	}

	public int Proc()
	{
		return this.m_nRet;
	}
}
