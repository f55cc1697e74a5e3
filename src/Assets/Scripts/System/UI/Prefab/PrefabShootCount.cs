/*
 * Shows a shot count and a selection highlight on a UI item, and SetUI must run first to find the
 * children the other methods use.
 */
using UnityEngine.UI;
using UnityEngine;

public class PrefabShootCount : MonoBehaviour
{
	internal int nCount;
	GameObject m_goSelectImage;
	Text m_textShootCount;
	public void SetUI()
	{
		// Find returns null when no such direct child exists, so this line then throws.
		m_goSelectImage = transform.Find("Select Image").gameObject;
		m_textShootCount = transform.Find("Shoot Count").GetComponent<Text>();
	}
	public void SetShootCount(int count)
	{
		nCount = count;
		m_textShootCount.text = count + "";
	}
	public void OnSelectPrefab(bool select)
	{
		m_goSelectImage.SetActive(select);
	}
}
