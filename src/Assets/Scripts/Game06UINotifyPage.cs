/*
 * Wraps the scene's NotifyPanel object as a singleton, found on construction. It shows or hides
 * the panel and reports whether it is active, which the main script uses to drop input. It also
 * switches which child notification is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game06UINotifyPage : SingletonA<Game06UINotifyPage>
{
    private GameObject m_goNotifyObject;

    Game06UINotifyPage()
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
        // Text with no matching child leaves the panel unchanged. StandBy animates at speed 1 and
        // any other text at speed 2; the child is then activated and its name is passed to
        // ChildDisable.
        GameObject goTextObject = GameObjectManager.GetFirstChildToHaveString(m_goNotifyObject, sNotifyText);
        if (goTextObject == null)
        {
            return;
        }
        if (sNotifyText.Equals("StandBy"))
        {
            goTextObject.GetComponent<Animator>().speed = 1.0f;
        }
        else
        {
            goTextObject.GetComponent<Animator>().speed = 2.0f;
        }
        goTextObject.SetActive(true);
        GameObjectManager.ChildDisable(m_goNotifyObject, goTextObject.name);
    }

    public void Close()
    {
        m_goNotifyObject.SetActive(false);
    }
}
