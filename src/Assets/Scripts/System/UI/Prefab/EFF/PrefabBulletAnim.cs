/*
 * Sets a 200x scale on creation and deactivates the object 0.15 s after Start.
 */
using UnityEngine;

public class PrefabBulletAnim : MonoBehaviour
{
    private void Awake()
    {
        transform.localScale = new Vector3(200f, 200f, 1f);
    }

    void Start()
    {
        Invoke(nameof(Hide), 0.15f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
