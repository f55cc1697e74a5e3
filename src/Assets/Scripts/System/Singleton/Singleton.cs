using UnityEngine;

// 씬 전체에서 하나만 존재하는 MonoBehaviour: 처음 사용할 때 T 이름의 GameObject 위에 만든다.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return m_instance;
        }
    }
}
