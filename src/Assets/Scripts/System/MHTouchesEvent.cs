/*
 * Polls the mouse each Update: a left press this frame reports a touch began, and a held button
 * with the pointer moved since the previous frame reports a touch moved.
 */
using UnityEngine;

// 마우스로 터치 시작/이동을 알린다.
public class MHTouchesEvent : Singleton<MHTouchesEvent>
{
    public delegate void OnCallbackTouch(float x, float y);

    private OnCallbackTouch m_callbackTouchBegan;
    private OnCallbackTouch m_callbackTouchMoved;
    private Vector3 m_vecLast;

    public void SetCallbackTouchBegan(OnCallbackTouch callback)
    {
        m_callbackTouchBegan = callback;
    }

    public void SetCallbackTouchMoved(OnCallbackTouch callback)
    {
        m_callbackTouchMoved = callback;
    }

    private void Update()
    {
        Vector3 pos = Input.mousePosition;
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            m_callbackTouchBegan?.Invoke(pos.x, pos.y);
        }
        else if (Input.GetKey(KeyCode.Mouse0) && pos != m_vecLast)
        {
            m_callbackTouchMoved?.Invoke(pos.x, pos.y);
        }
        // Saved every frame, pressed or not, so a move is judged against the previous frame only.
        m_vecLast = pos;
    }
}
