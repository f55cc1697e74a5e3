/*
 * Drives a Unity scroll view as a paged grid whose content is moved by code rather than by
 * dragging. StartA must run first: it finds the scroll view and its content, makes sure a
 * GridLayoutGroup is present, turns drag off and calls SettingScrollView. SettingScrollView works
 * out the cell pitch, items per page, page step and page count from the grid and viewport sizes. A
 * 1-based selection index moves through the SetIndex methods, which stay inside the current page
 * or flip pages through SetPageIndexRight/Left; those change the page number and shift the content
 * via Scroller. Selection is shown by toggling each item's child named "overlay".
 */
using UnityEngine;
using UnityEngine.UI;

public class MHScrollViewController : SingletonA<MHScrollViewController>
{
    GameObject m_goScrollView;
    GameObject m_goContent;

    RectTransform m_rectScrollView;
    RectTransform m_rectViewport;
    RectTransform m_rectContent;
    GridLayoutGroup m_contentLayout;

    /// <summary>
    /// When true, one page step moves a whole viewport's worth of cells; otherwise it moves
    /// m_nNumberOfItemToBringSize cells.
    /// </summary>
    bool m_bIsScrollToPage;
    /// <summary>
    /// Set to 1 after items are added or destroyed, so that SettingUpdate runs SettingScrollView
    /// again and then clears it.
    /// </summary>
    int m_nSetting;
    float m_fContentHeight;
    float m_fContentWidth;
    int m_nPageMax;
    /// <summary>
    /// Pages are numbered from 1 to m_nPageMax.
    /// </summary>
    int m_nPageNow = 1;
    int m_nRowsInPage;
    int m_nColumnsInPage;
    /// <summary>
    /// Cells per page, equal to m_nColumnsInPage * m_nRowsInPage.
    /// </summary>
    int m_nIndexOfItemInPage;
    int m_nIndexMax;
    /// <summary>
    /// Selected item index, 1-based, so GetItem(m_nIndexNow - 1) fetches it; m_nIndexPre keeps the
    /// value before the last move, and 0 means there is no previous item.
    /// </summary>
    int m_nIndexNow = 1;
    int m_nIndexPre;
    int m_nNumberOfItemToBringSize = 1;
    bool m_bIsRowMove = true;

    /// <summary>
    /// Distance in content units that one page step shifts the content along the scroll axis.
    /// </summary>
    float m_fMoveValue;

    Vector2 m_vItemPosition = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Only width and height are used, as the cell pitch (cell size plus spacing).
    /// </summary>
    Rect m_rectItem = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
    Sprite m_spriteOverlay = null;

    private MHScrollViewController() { }

    /// <summary>
    /// Expects a Viewport child whose first child is the content, or else a direct child named
    /// "Content"; m_rectViewport is only set in the first case. If the content has a layout group
    /// that is not a GridLayoutGroup, m_contentLayout stays null and the later sizing falls back to
    /// the first item's rect.
    /// </summary>
    public void StartA(string name = "ScrollView")
    {
        m_spriteOverlay = Resources.Load<Sprite>("Image/Setting/selectoverlay");
        var obj = GameObject.Find(name);
        m_goScrollView = obj;
        if (null != m_goScrollView.transform.Find("Viewport"))
        {
            m_goContent = obj.transform.GetChild(0).GetChild(0).gameObject;
            m_rectViewport = m_goScrollView.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
        }
        else
        {
            m_goContent = obj.transform.Find("Content").gameObject;
        }
        m_rectContent = m_goContent.GetComponent<RectTransform>();
        m_rectScrollView = m_goScrollView.GetComponent<RectTransform>();

        if (null == m_goScrollView.GetComponent<ScrollRect>())
        {
            MHUtils.LogError("The ScrollViewController class must receive Scroll View objects as factors.");
        }

        if (null == m_goContent)
        {
            MHUtils.LogError("There are no content objects in the scrollview.");
        }

        if (null != m_goContent.GetComponent<LayoutGroup>())
        {
            m_contentLayout = m_goContent.GetComponent<GridLayoutGroup>();
        }
        else
        {
            // Default grid: 50 padding on every side, 100x100 cells and 50 spacing, which gives a
            // 150 pitch.
            m_goContent.AddComponent<GridLayoutGroup>();
            m_contentLayout = m_goContent.GetComponent<GridLayoutGroup>();

            MHUtils.LogError("The content object must have a LayoutGroup component.\n" +
                             "GridLayoutGroup components have been added automatically.");

            m_contentLayout.padding.left = 50;
            m_contentLayout.padding.right = 50;
            m_contentLayout.padding.top = 50;
            m_contentLayout.padding.bottom = 50;
            m_contentLayout.cellSize = new Vector2(100.0f, 100.0f);
            m_contentLayout.spacing = new Vector2(50.0f, 50.0f);

            m_contentLayout.SetLayoutHorizontal();
        }


        SetHorizontalDrag(false);
        SetVerticalDrag(false);

        SettingScrollView();
    }

    /// <summary>
    /// Clears the scroll view references, so StartA must run again before any method that reaches
    /// m_goScrollView.
    /// </summary>
    public void Release()
    {
        m_goScrollView = null;
        m_goContent = null;
        m_rectContent = null;
        m_rectScrollView = null;
    }

    public void SetHorizontalDrag(bool bFlag)
    {
        m_goScrollView.GetComponent<ScrollRect>().horizontal = bFlag;
    }

    public void SetVerticalDrag(bool bFlag)
    {
        m_goScrollView.GetComponent<ScrollRect>().vertical = bFlag;
    }

    public void SetIsScrollToPage(bool bIsScrollToPage)
    {
        m_bIsScrollToPage = bIsScrollToPage;
    }

    public void SetNumberOfItemToBringSize(int nNumberOfItemToBringSize)
    {
        m_nNumberOfItemToBringSize = nNumberOfItemToBringSize;
    }

    public void SetIsRowMove(bool bIsRowMove)
    {
        m_bIsRowMove = bIsRowMove;
    }

    public Rect GetItemRect()
    {
        return m_rectItem;
    }

    /// <summary>
    /// Takes a 1-based global index and returns offsets from the first cell's centre within the
    /// current page: the column comes from (indexInPage-1) % m_nRowsInPage and the line from
    /// ceil(indexInPage / m_nRowsInPage) - 1. With m_nRowsInPage 4, a 150 pitch and index 6 on page
    /// 1, the result is x = 75 + 1*150 = 225 and y = 75 + 1*150 = 225.
    /// </summary>
    public Vector2 GetItemPosition(int index)
    {
        Vector2 vPos = m_vItemPosition;
        int indexInPage = index - m_nIndexOfItemInPage * (m_nPageNow - 1);
        vPos.x += ((indexInPage - 1) % m_nRowsInPage) * m_rectItem.width;
        vPos.y += ((int)Mathf.Ceil((float)indexInPage / m_nRowsInPage) - 1) * m_rectItem.height;
        return vPos;
    }

    public int GetPageMax() { return m_nPageMax; }
    public int GetPageNow() { return m_nPageNow; }
    public int GetIndexNow() { return m_nIndexNow; }

    public bool IsMaxPage() { return m_nPageNow >= m_nPageMax; }
    public bool IsMinPage() { return m_nPageNow <= 1; }

    /// <summary>
    /// Recomputes every derived value and must run again after the item count or the grid changes.
    /// Example with a 600x400 viewport, 100 cells, 50 spacing and zero padding: the pitch is 150,
    /// m_nRowsInPage = round(600/150) = 4, m_nColumnsInPage = round(400/150) = 3 and there are 12
    /// cells per page. With row moves and page scrolling the step is 600. With 20 items and
    /// FixedRowCount, the width is 150*ceil(20/3) = 1050, so m_nPageMax = ceil(1050/600) = 2.
    /// </summary>
    public void SettingScrollView()
    {
        m_nIndexMax = GetItemCount();

        float fCellH = 0.0f;
        float fSpaceH = 0.0f;
        if (null != m_contentLayout)
        {
            fCellH = m_contentLayout.cellSize.y;
            fSpaceH = m_contentLayout.spacing.y;
            m_rectItem.height = fCellH + fSpaceH;
        }
        else if (null != GetItem(0))
        {
            m_rectItem.height = GetItem(0).GetComponent<RectTransform>().rect.height + fSpaceH;
        }
        else
        {
            m_rectItem.height = 0.0f;
        }

        float fCellW = 0.0f;
        float fSpaceW = 0.0f;
        if (null != m_contentLayout)
        {
            fCellW = m_contentLayout.cellSize.x;
            fSpaceW = m_contentLayout.spacing.x;
            m_rectItem.width = fCellW + fSpaceW;
        }
        else if (null != GetItem(0))
        {
            m_rectItem.width = GetItem(0).GetComponent<RectTransform>().rect.width + fSpaceW;
        }
        else
        {
            m_rectItem.width = 0.0f;
        }

        // Centre of the first cell; GetItemPosition offsets from this point.
        m_vItemPosition.x = m_rectItem.width / 2.0f;
        m_vItemPosition.y = m_rectItem.height / 2.0f;

        // Page dimensions come from the viewport when there is one, otherwise from the scroll view
        // itself; both counts are rounded to the nearest whole cell.
        if (null != m_rectViewport)
        {
            m_nColumnsInPage = (int)Mathf.Round(m_rectViewport.rect.height / m_rectItem.height);
        }
        else
        {
            m_nColumnsInPage = (int)Mathf.Round(m_rectScrollView.rect.height / m_rectItem.height);
        }
        if (null != m_rectViewport)
        {
            m_nRowsInPage = (int)Mathf.Round(m_rectViewport.rect.width / m_rectItem.width);
        }
        else
        {
            m_nRowsInPage = (int)Mathf.Round(m_rectScrollView.rect.width / m_rectItem.width);
        }

        m_nIndexOfItemInPage = m_nColumnsInPage * m_nRowsInPage;

        if (m_bIsRowMove)
        {
            if (m_bIsScrollToPage)
            {
                m_fMoveValue = m_rectItem.width * m_nRowsInPage;
            }
            else
            {
                m_fMoveValue = m_rectItem.width * m_nNumberOfItemToBringSize;
            }
        }
        else
        {
            if (m_bIsScrollToPage)
            {
                m_fMoveValue = m_rectItem.height * m_nColumnsInPage;
            }
            else
            {
                m_fMoveValue = m_rectItem.height * m_nNumberOfItemToBringSize;
            }
        }

        float fTop = 0.0f;
        float fLeft = 0.0f;
        float fBottom = 0.0f;
        float fRight = 0.0f;

        if (null != m_contentLayout)
        {
            fTop = m_contentLayout.padding.top;
            fLeft = m_contentLayout.padding.left;
            fBottom = m_contentLayout.padding.bottom;
            fRight = m_contentLayout.padding.right;

            // With FixedRowCount the grid grows sideways, so the width scales with the item count;
            // otherwise it grows downward and the height scales with the item count.
            if (GridLayoutGroup.Constraint.FixedRowCount == m_contentLayout.constraint)
            {
                m_fContentHeight = m_rectItem.height * m_nColumnsInPage - fTop - fBottom;
                m_fContentWidth = m_rectItem.width * Mathf.Ceil((float)m_nIndexMax / m_nColumnsInPage) - fLeft - fRight;
            }
            else // FixedColumnCount, Flexible
            {
                m_fContentHeight = m_rectItem.height * Mathf.Ceil((float)m_nIndexMax / m_nRowsInPage) - fTop - fBottom;
                m_fContentWidth = m_rectItem.width * m_nRowsInPage - fLeft - fRight;
            }
        }
        else
        {
            m_fContentHeight = m_rectContent.rect.height - fTop - fBottom;
            m_fContentWidth = m_rectContent.rect.width - fLeft - fRight;
        }

        // Measures the page count along whichever axis the content moves on.
        if (m_bIsRowMove)
        {
            m_nPageMax = (int)(Mathf.Ceil(m_fContentWidth / m_fMoveValue));
        }
        else
        {
            m_nPageMax = (int)(Mathf.Ceil(m_fContentHeight / m_fMoveValue));
        }
    }

    /// <summary>
    /// Places the content at an absolute offset of (page-1) steps, not relative to where it is now:
    /// leftward on x for row moves, upward on y otherwise. The Vector3 is built from two values, so
    /// z becomes 0.
    /// </summary>
    bool Scroller()
    {
        float fMoveTarget;
        if (m_bIsRowMove)
        {
            fMoveTarget = m_fMoveValue * (m_nPageNow - 1);
            m_goContent.transform.localPosition = new Vector3(-fMoveTarget, m_goContent.transform.localPosition.y);
        }
        else
        {
            fMoveTarget = m_fMoveValue * (m_nPageNow - 1);
            m_goContent.transform.localPosition = new Vector3(m_goContent.transform.localPosition.x, fMoveTarget);
        }

        return true;
    }

    /// <summary>
    /// Hides every item's "overlay" child, counting down from the last child.
    /// </summary>
    public void InitOverlay()
    {
        int nCount = m_goContent.transform.childCount;

        while (--nCount >= 0)
        {
            m_goContent.transform.GetChild(nCount).Find("overlay").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the previous selection's overlay and then sets the current one's to bFlag. If the
    /// previous item can't be fetched, the method returns before the current item is touched. After
    /// a failed move m_nIndexPre equals m_nIndexNow, so the same overlay is hidden and then set
    /// again.
    /// </summary>
    public void SetOverlay(bool bFlag)
    {
        if (m_nIndexPre > 0)
        {
            var itemPre = GetItem(m_nIndexPre - 1);
            if (null == itemPre)
            {
                return;
            }

            itemPre.transform.Find("overlay").gameObject.SetActive(false);
        }

        GameObject item = GetItem(m_nIndexNow - 1);
        if (null == item)
        {
            return;
        }

        item.transform.Find("overlay").gameObject.SetActive(bFlag);
    }

    public void SetIndex(int nIdx)
    {
        m_nIndexPre = m_nIndexNow;
        m_nIndexNow = nIdx;
    }

    /// <summary>
    /// Moves the selection one index forward, but never past the end of the current page or the
    /// item count, and never off an index that is a multiple of m_nColumnsInPage. It never changes
    /// pages.
    /// </summary>
    public bool SetIndexDown()
    {
        m_nIndexPre = m_nIndexNow;

        if (m_nIndexNow + 1 <= m_nIndexOfItemInPage * m_nPageNow && m_nIndexNow + 1 <= m_nIndexMax)
        {
            if (m_nIndexNow % m_nColumnsInPage == 0)
            {
                return false;
            }
            ++m_nIndexNow;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of SetIndexDown: it stops at the first index of the current page and at any index
    /// where index % m_nColumnsInPage is 1.
    /// </summary>
    public bool SetIndexUp()
    {
        m_nIndexPre = m_nIndexNow;

        if (m_nIndexNow - 1 >= 1 + (m_nPageNow - 1) * m_nIndexOfItemInPage)
        {
            if (m_nIndexNow % m_nColumnsInPage == 1)
            {
                return false;
            }
            --m_nIndexNow;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Jumps m_nRowsInPage indices ahead. If the target is past the current page but still within
    /// the item count, the page is advanced first. Example with 12 cells per page and m_nRowsInPage
    /// 4: index 10 on page 1 becomes page 2, index 14, as long as at least 14 items exist.
    /// </summary>
    public bool SetIndexRight()
    {
        m_nIndexPre = m_nIndexNow;

        if (m_nIndexNow + m_nRowsInPage <= m_nIndexOfItemInPage * m_nPageNow && m_nIndexNow + m_nRowsInPage <= m_nIndexMax)
        {
            m_nIndexNow += m_nRowsInPage;
            return true;
        }
        else if (m_nIndexNow + m_nRowsInPage > m_nIndexMax)
        {
            return false;
        }
        else if (SetPageIndexRight())
        {
            m_nIndexNow += m_nRowsInPage;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of SetIndexRight: within the page it steps back, below index 1 it fails, and
    /// otherwise it goes to the previous page and then steps back.
    /// </summary>
    public bool SetIndexLeft()
    {
        m_nIndexPre = m_nIndexNow;
        if (m_nIndexNow - m_nRowsInPage >= 1 + m_nIndexOfItemInPage * (m_nPageNow - 1))
        {
            m_nIndexNow -= m_nRowsInPage;
            return true;
        }
        else if (m_nIndexNow - m_nRowsInPage < 1)
        {
            return false;
        }
        else if (SetPageIndexLeft())
        {
            m_nIndexNow -= m_nRowsInPage;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stays within pages 1..m_nPageMax; the content only moves when the page actually changes.
    /// </summary>
    public bool SetPageIndexRight()
    {
        if (m_nPageNow + 1 <= m_nPageMax)
        {
            ++m_nPageNow;
            Scroller();
            return true;
        }

        return false;
    }

    public bool SetPageIndexLeft()
    {
        if (m_nPageNow - 1 >= 1)
        {
            --m_nPageNow;
            Scroller();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Splits the scroll view rect into fifths. The bottom fifth of y goes to the next page and the
    /// top fifth to the previous one; the right fifth of x goes to the next page and the left fifth
    /// to the previous one. y is checked first, so corner points follow y. The result is true
    /// whenever a band is hit, even if the page could not change. For a height of 400, the bands
    /// are y &lt;= 80 and y &gt;= 320.
    /// </summary>
    public bool ScrollerBasedOnClickedPosition(float fPointX, float fPointY)
    {

        float fHighCorner = m_rectScrollView.rect.height * 4.0f / 5.0f;
        float fLowCorner = m_rectScrollView.rect.height / 5.0f;
        float fLeftCorner = m_rectScrollView.rect.width / 5.0f;
        float fRightCorner = m_rectScrollView.rect.width * 4.0f / 5.0f;

        if (fPointY >= m_rectScrollView.rect.height)
        {
            return false;
        }

        if (fPointY <= fLowCorner)
        {
            SetPageIndexRight();
            return true;
        }

        if (fPointY >= fHighCorner)
        {
            SetPageIndexLeft();
            return true;
        }

        if (fPointX >= fRightCorner)
        {
            SetPageIndexRight();
            return true;
        }

        if (fPointX <= fLeftCorner)
        {
            SetPageIndexLeft();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Matches on substrings of the touched object's name in a fixed order, so a name containing
    /// both "Up" and "Right" is handled as "Up". "Up" and "Right" turn to the next page, "Down" and
    /// "Left" to the previous one.
    /// </summary>
    public bool ScrollerBasedOnButton(float x, float y)
    {
        GameObject target = MHUtils.GetTouchedObject(x, y, AppManager.CameraMain);
        if (null == target)
        {
            return false;
        }

        if (target.name.Contains("Up"))
        {
            SetPageIndexRight();
            return true;
        }

        if (target.name.Contains("Down"))
        {
            SetPageIndexLeft();
            return true;
        }

        if (target.name.Contains("Left"))
        {
            SetPageIndexLeft();
            return true;
        }

        if (target.name.Contains("Right"))
        {
            SetPageIndexRight();
            return true;
        }

        return false;
    }

    public GameObject GetIndexItem()
    {
        return GetItem(m_nIndexNow - 1);
    }

    /// <summary>
    /// Takes the content through the first child of the first child, as StartA does when a Viewport
    /// exists. Object.Destroy is deferred to the end of the frame, so indexing up to childCount
    /// stays valid during the loop. The immediate SettingScrollView still counts the destroyed
    /// items, and m_nSetting lets SettingUpdate recount later.
    /// </summary>
    public void AllItemDestroy()
    {
        if (m_goScrollView == null)
        {
            MHUtils.LogError("Parent object cannot be null.");
            return;
        }

        Transform parentTransform = m_goScrollView.transform.GetChild(0).GetChild(0);
        if (parentTransform.childCount <= 0)
        {
            MHUtils.LogError("This parent object have no child object.");
            return;
        }

        for (int i = 0; i < parentTransform.childCount; i++)
        {
            GameObject.Destroy(parentTransform.GetChild(i).gameObject);
        }

        m_nSetting = 1;
        SettingScrollView();
    }

    /// <summary>
    /// Takes a separate scroll view object rather than the stored one. Adding an Image brings a
    /// RectTransform with it, and the collider is sized to that RectTransform's default sizeDelta.
    /// </summary>
    public bool AddNewItem(GameObject scrollViewObject)
    {
        if (scrollViewObject == null)
        {
            MHUtils.LogError("If the object is null, it cannot be executed.");
            return false;
        }

        if (!scrollViewObject.GetComponent<ScrollRect>())
        {
            MHUtils.LogError("It is not a scrollview object.");
            return false;
        }

        // Content is expected at the first child of the first child, that is, inside the viewport.
        GameObject contentObject = scrollViewObject.transform.GetChild(0).GetChild(0).gameObject;

        GameObject newObject = new GameObject();

        newObject.AddComponent<Image>();
        newObject.AddComponent<BoxCollider2D>();
        newObject.GetComponent<BoxCollider2D>().size = newObject.GetComponent<RectTransform>().sizeDelta;


        newObject = GameObjectManager.AddChild(contentObject, newObject);

        m_nSetting = 1;
        SettingScrollView();

        return newObject != null;
    }

    /// <summary>
    /// The prefab needs a RectTransform, because its sizeDelta sets the collider size.
    /// </summary>
    public GameObject AddPrefabItem(GameObject prefab)
    {
        if (m_goScrollView == null)
        {
            MHUtils.LogError("If the object is null, it cannot be executed.");
            return null;
        }

        if (!m_goScrollView.GetComponent<ScrollRect>())
        {
            MHUtils.LogError("It is not a scrollview object.");
            return null;
        }

        GameObject newObject = UnityEngine.Object.Instantiate(prefab);
        GameObject contentObject = m_goScrollView.transform.GetChild(0).GetChild(0).gameObject;

        newObject.AddComponent<BoxCollider2D>();
        newObject.GetComponent<BoxCollider2D>().size = newObject.GetComponent<RectTransform>().sizeDelta;


        newObject = GameObjectManager.AddChild(contentObject, newObject);

        m_nSetting = 1;
        SettingScrollView();

        return newObject;
    }

    /// <summary>
    /// nIndex is 0-based. An empty content returns null silently, while an index past the end logs
    /// an error and returns null.
    /// </summary>
    public GameObject GetItem(int nIndex)
    {
        if (m_goContent.transform.childCount <= 0)
        {
            return null;
        }

        if (m_goContent.transform.childCount <= nIndex)
        {
            MHUtils.LogError("have no child object.");
            return null;
        }

        return m_goContent.transform.GetChild(nIndex).gameObject;
    }

    public int GetItemCount()
    {
        return m_rectContent.transform.childCount;
    }

    /// <summary>
    /// Screen points outside the viewport are rejected first, so items scrolled out of view can't
    /// be picked. Only a direct child of the content is returned, which means a hit on an item's
    /// own child, such as its overlay, yields null.
    /// </summary>
    public GameObject GetClickedItem(float x, float y)
    {
        if (null != m_rectViewport)
        {
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_rectViewport, new Vector2(x, y), AppManager.CameraMain, out localPos);

            if (!m_rectViewport.rect.Contains(localPos))
            {
                return null;
            }
        }

        GameObject top = MHUtils.GetTouchedObject(x, y, AppManager.CameraMain);

        if (null == top)
        {
            return null;
        }

        if (top.transform.parent == m_goContent.transform)
        {
            return top;
        }

        return null;
    }

    /// <summary>
    /// Builds a cell sized to the grid's cellSize, with a hidden child named "overlay" that the
    /// overlay methods look up by that name. Needs m_contentLayout, which StartA sets.
    /// </summary>
    public GameObject AddItem()
    {
        GameObject newObject = new GameObject();

        newObject.AddComponent<Image>();
        newObject.AddComponent<BoxCollider2D>();
        newObject.GetComponent<BoxCollider2D>().size = m_contentLayout.cellSize;
        newObject.AddComponent<MHScrollViewItemInfo>();

        GameObject overlayObject = new GameObject();
        overlayObject.name = "overlay";
        overlayObject.AddComponent<Image>();
        overlayObject.GetComponent<Image>().sprite = m_spriteOverlay;
        overlayObject.GetComponent<RectTransform>().sizeDelta = m_contentLayout.cellSize;
        overlayObject.SetActive(false);
        GameObjectManager.AddChild(newObject, overlayObject);

        newObject = GameObjectManager.AddChild(m_goContent, newObject);

        m_nSetting = 1;
        SettingScrollView();

        return newObject;
    }

    /// <summary>
    /// Resizes every item's BoxCollider2D to the grid cell size; items without a collider are
    /// skipped, and nothing happens when no grid is set.
    /// </summary>
    void ItemColliderUpdate()
    {
        if (m_goContent == null)
        {
            return;
        }

        Transform transformContent = m_goContent.transform;

        if (transformContent.childCount <= 0)
        {
            return;
        }

        for (int i = 0; i < transformContent.childCount; i++)
        {
            if (transformContent.GetChild(i).GetComponent<BoxCollider2D>() && m_contentLayout != null)
            {
                transformContent.GetChild(i).GetComponent<BoxCollider2D>().size = m_contentLayout.cellSize;
            }
        }
    }

    /// <summary>
    /// Runs the deferred recompute at most once per flag set.
    /// </summary>
    void SettingUpdate()
    {
        if (m_nSetting == 1)
        {
            SettingScrollView();
            m_nSetting = 0;
        }
    }


}
