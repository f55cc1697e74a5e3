/*
 * Wraps the scene's NotifyPanel object as a singleton, with the private constructor looking it up
 * by name. Other methods toggle the panel or show a child picked by a text key. Game07MainScript
 * reads GetActive to drop input while the panel is up.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game07UINotifyPage : SingletonA<Game07UINotifyPage>
{
	private GameObject	m_goNotifyObject = null;
    private Text		m_notifyText = null;

    private Game07UINotifyPage()
    {
        StartA();
    }

    public void StartA()
	{
		m_goNotifyObject = GameObject.Find("NotifyPanel").gameObject;
        
    }
	
	public void SetActive(bool bIsActive)
	{
		m_goNotifyObject.SetActive(bIsActive);
	}

	public bool GetActive()
	{
		return m_goNotifyObject.activeSelf;
	}

    //글자 표시하기.
	public void SetNotifyText(string sNotifyText)
	{
		// A key with no matching child is ignored. "StandBy" animates at speed 1, any other key at
		// speed 2, and the child is then passed by name to ChildDisable.
		GameObject textObj = GameObjectManager.GetFirstChildToHaveString(m_goNotifyObject, sNotifyText);
        if (textObj == null)
        {
            return;
        }
        if (sNotifyText.Equals("StandBy"))
            textObj.GetComponent<Animator>().speed = 1;
        else
            textObj.GetComponent<Animator>().speed = 2;
        textObj.SetActive(true);
        GameObjectManager.ChildDisable(m_goNotifyObject, textObj.name);
	}

    public void Close()
    {
        SetActive(false);
    }
}
