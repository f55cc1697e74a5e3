/*
 * Unity component holding two public strings, m_strGameName and m_strPathExe, which Unity
 * serializes and shows in the Inspector.
 */
using UnityEngine;

public class MHScrollViewItemInfo : MonoBehaviour
{
    public string m_strGameName;
    public string m_strPathExe;
}
