/*
 * Wraps the scene's "NotifyPanel" object. The private constructor caches and recenters it, and
 * SetNotifyText activates the first child matched by the string, then passes that child's name to
 * ChildDisable.
 */
using UnityEngine;

public class GameUINotifyPage : SingletonA<GameUINotifyPage> {

    GameObject m_goNotifyObject;


    private GameUINotifyPage()
    {
        StartA();
    }

    public void StartA()
    {
        // GameObject.Find only sees active objects, so NotifyPanel must be active when the
        // singleton is built.
        m_goNotifyObject = GameObject.Find("NotifyPanel").gameObject;
        m_goNotifyObject.transform.localPosition = Vector3.zero;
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
        GameObject   goNotifyPanel = GameObjectManager.GetFirstChildToHaveString(m_goNotifyObject, sNotifyText);

        // An unmatched string leaves the panel unchanged.
        if (null == goNotifyPanel)
            return;

        goNotifyPanel.SetActive(true);

        GameObjectManager.ChildDisable(m_goNotifyObject, goNotifyPanel.name);
    }

    public void Close()
    {
        m_goNotifyObject.SetActive(false);
    }

}
