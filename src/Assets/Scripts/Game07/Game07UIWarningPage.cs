/*
 * Shows a warning panel whose pages rotate every two seconds until the player agrees or goes home
 * by touch or keypad; the choice is polled through Proc as 1 or 2. The pages are children named
 * Warning_0 upward. StartA must run first to collect them. StartShow resets the result to 0 and
 * starts the rotation, and Close stops the rotation and hides the panel.
 */
using System.Linq;
using System;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;

public class Game07UIWarningPage : Singleton<Game07UIWarningPage>
{

    GameObject m_goWarningPanel;
    GameObject[] m_agoWarningObjects;
    GameObject m_goWarningRootObject;
	int m_nLoadingPageIndex;
	int m_nRet;

	GameObject m_disconnectImage;
	public void StartA()
	{
        m_goWarningPanel = GameObject.Find("WarningPanel");
		m_goWarningRootObject = m_goWarningPanel.transform.Find("WarningPages").gameObject;
		m_agoWarningObjects = new GameObject[m_goWarningRootObject.transform.childCount];
		for(int i=0; i<m_goWarningRootObject.transform.childCount; ++i)
		{
			// Pages are found by name, so the children must be named Warning_0 up to one less than
			// the child count; a gap makes Find return null, and this line then throws.
			m_agoWarningObjects[i] = m_goWarningRootObject.transform.Find("Warning_" + i).gameObject;
		}

		m_disconnectImage = GameObject.Find("UI Disconnect Image");
	}

	public void ConnectSerialPort()
	{
		m_disconnectImage.SetActive(false);
	}

	/// <summary>
	/// Hides the previous page (the last one when the index is 0), shows the current page and
	/// advances with wraparound. With three pages, the first call hides page 2, shows page 0 and
	/// sets the index to 1.
	/// </summary>
	void RunWarningPage()
	{
		int nPreIndex = (m_nLoadingPageIndex - 1);
		if (nPreIndex < 0)
			nPreIndex = m_goWarningRootObject.transform.childCount - 1;

		m_agoWarningObjects[nPreIndex].SetActive(false);
		
		// 따라서, 현재 page는 true로 보여준다.
		m_agoWarningObjects[m_nLoadingPageIndex].SetActive(true);

		++m_nLoadingPageIndex;

		if (m_nLoadingPageIndex > m_goWarningRootObject.transform.childCount - 1)
			m_nLoadingPageIndex = 0;
	}

    public void StartShow()
    {
		m_nRet = 0;

        m_goWarningPanel.SetActive(true);
		
		// 경고 화면을 보여줄려면, Warning root object를 true
		m_goWarningRootObject.SetActive(true);
		m_nLoadingPageIndex = 0;
		for(int i=0; i<m_goWarningRootObject.transform.childCount; ++i)
		{
			// 최초에는 모든 페이지가 보여지지 않는다.
			m_agoWarningObjects[i].SetActive(false);
		}

		// Warning 페이지는 2초마다 자동으로 바뀐다.
		// index 0 페이지
		m_agoWarningObjects[0].SetActive(true);
		// The first call runs at once, then every 2 seconds, until CancelInvoke in Close stops it.
		InvokeRepeating("RunWarningPage", 0.0f, 2.0f);
    }

    public void Close()
    {
		SingletonA<InputDisplay>.Instance.Clear();
		CancelInvoke();

		// 최종적으로는 root 페이지 비활성, warning 페이지를 비활성
		m_goWarningRootObject.SetActive(false);
		m_goWarningPanel.SetActive(false);
	}

    public bool UIOnClick(float x, float y)
    {
		GameObject goClickedObject = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);

        if (!m_goWarningPanel.activeInHierarchy) return false;

		// The touch marker is shown for every touch on the active panel, even one that hits
		// nothing.
		SingletonA<InputDisplay>.Instance.Display(x, y);

		if (goClickedObject == null)
        {
			SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1");
			return false;
        }

		if (goClickedObject.name.Contains("Home"))
        {
			m_nRet = 2;
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			return true;
        }

		else if (goClickedObject.name.Contains("Agree"))
		{
			m_nRet = 1;
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
			return true;
		}

		// A hit on any other object returns false without changing the result.
		return false;
    }
	

	/// <summary>
	/// S agrees (1) and M goes home (2), matching the Agree and Home touches.
	/// </summary>
	public void OnKeypadBegan(string keys)
	{
		if (!m_goWarningPanel.activeInHierarchy) return;

		if (keys.CompareTo("S") == 0)
		{
			m_nRet = 1;
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
		}
		else if (keys.CompareTo("M") == 0)
		{
			m_nRet = 2;
			SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
		}
	}

	public int Proc()
	{
		return m_nRet;
	}
}
