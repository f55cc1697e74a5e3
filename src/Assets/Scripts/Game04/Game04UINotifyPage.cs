/*
 * Wraps the NotifyPanel object, found by name when the singleton is constructed. It shows or hides
 * the panel, reports whether it is active so Game04MainScript can drop input while it is, and
 * shows one chosen child.
 */
using UnityEngine;

public class Game04UINotifyPage : SingletonA<Game04UINotifyPage>
{
    GameObject m_goNotifyObject;


    Game04UINotifyPage()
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

    public void SetNotifyText(string sNotifyText)
    {
        // Picks the first child whose name contains the text; if none matches, nothing changes.
        // The StandBy child animates at normal speed and any other at double speed, and the chosen
        // child's name is then passed to ChildDisable.
        GameObject goSetNotifyObject = GameObjectManager.GetFirstChildToHaveString(m_goNotifyObject, sNotifyText);
        if (goSetNotifyObject == null) return;
        if (sNotifyText.Equals("StandBy"))
        {
            goSetNotifyObject.GetComponent<Animator>().speed = 1f;
        }
        else
        {
            goSetNotifyObject.GetComponent<Animator>().speed = 2f;
        }
        goSetNotifyObject.SetActive(true);
        GameObjectManager.ChildDisable(m_goNotifyObject, goSetNotifyObject.name);
    }

    public void Close()
    {
        m_goNotifyObject.SetActive(false);
    }
}
