using System;

// MonoBehaviour가 아닌 싱글톤: T의 private 기본 생성자로 처음 사용할 때 만든다.
public class SingletonA<T> where T : class
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = (T)Activator.CreateInstance(typeof(T), true);
            }
            return m_instance;
        }
    }
}
