/*
 * Draws a marker prefab under the "InputDisplay" object at each input point and can later hide or
 * clear those markers. The constructor looks up the canvas, the parent object and the prefab, so
 * all three must exist when the instance is first used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InputDisplay : SingletonA<InputDisplay>
{
    private GameObject m_goInputDisplay;
    private GameObject m_goBulletPrefab;
    private float m_fScale;
    private Vector2 m_vec;

    //Coroutine
    private WaitForSeconds seconds = new(0.5f);

    private InputDisplay()
    {
        RectTransform rect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        // Canvas units per screen pixel. This lets screen coordinates be mapped into the canvas's
        // space.
        m_fScale = rect.rect.width / Screen.width;
        m_goInputDisplay = GameObject.Find("InputDisplay");
        m_goBulletPrefab = Resources.Load<GameObject>("Prefab/Bullet");
    }

    public void Release()
    {

    }
  
    public void Clear()
    {
        GameObjectManager.AllChildDestroy(m_goInputDisplay);
    }

    /// <summary>
    /// Moves the origin to the screen centre, then scales. On a 1920x1080 screen with a 960-wide
    /// canvas (scale 0.5), the point (1920, 1080) maps to (480, 270). Screen.width / 2 is integer
    /// division.
    /// </summary>
    public void Display(float fPointX, float fPointY)
    {
        m_vec.x = (fPointX - (Screen.width / 2)) * m_fScale;
        m_vec.y = (fPointY - (Screen.height / 2)) * m_fScale;
        GameObjectManager.CreateGameObject(m_goInputDisplay, m_goBulletPrefab, m_vec);
    }

    /// <summary>
    /// Takes the newest marker at call time, waits, then deactivates it. If Clear destroys the
    /// marker during the wait, Unity's null check skips it. A null wait uses the shared 0.5 s
    /// instance.
    /// </summary>
    public IEnumerator HideObject(WaitForSeconds wait)
    {
        if(wait == null)
        {
            wait = seconds;
        }
        
        int nChild = m_goInputDisplay.transform.childCount;

        if (nChild > 0)
        {
            GameObject gobject = m_goInputDisplay.transform.GetChild(nChild - 1).gameObject;
            yield return wait;
            

            if (gobject != null)
            {
                gobject.SetActive(false);
            }
        }
    }
}
