/*
 * Drives a panel where the player picks a shot limit from 1 to 20 and saves it to the Setting
 * value "nLimitBulletCount". StartA must run first: it finds the panel's parts and builds the 20
 * count items under the scroll content. StartShow reads the stored limit, selects its item and
 * scrolls the list to it. After that, touch clicks through UIOnClick and keypad letters through
 * OnKeypadBegan move the selection, scroll by vector3Move and start the save animation, and both
 * ignore input while that animation runs. Proc exposes m_nRet, which becomes 1 when the player
 * asks to go back, for the caller to poll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game07UISelectPage : Singleton<Game07UISelectPage>    //gauge page
{
    private GameObject m_goSelectPanel;                 //선택 페이지
    private Image imageSaveProgress;                    //저장 프로세스bar
    private GameObject imageSaveText;                   //저장됨 씀

    /// <summary>
    /// Zero-based index into PrefabShootCounts; the selected count is nSelectIndex + 1, since item
    /// i shows count i + 1.
    /// </summary>
    private int nSelectIndex;                           //선택한 index
    private GameObject[] imagesSave;                    //저장
    private WaitForSeconds wait;                        //기다리기

    /// <summary>
    /// Reset to 0 by StartShow; set to 1 by a Back click or the M key and read through Proc.
    /// </summary>
    private int m_nRet = 0;
    private Coroutine coSaveAction;                     //코루틴 저장
    /// <summary>
    /// True for the whole of CoSaveAction; ShootCountSave will not start another animation while it
    /// is set, and both input handlers return early.
    /// </summary>
    private bool bIsRunSave = false;                    //저장 중?
    
    //목록
    private Transform itemTransform;
    private List<PrefabShootCount> PrefabShootCounts;          //게임횟수 Prefab list
    /// <summary>
    /// Shot limit currently selected; it is written to Setting only when a save runs, so moving
    /// with U or D alone does not store it.
    /// </summary>
    private int nCount;                                     //게임횟수
    /// <summary>
    /// Edges of the visible row window kept by NextItem; both start at 0 and change only there.
    /// </summary>
    private int nLastTopIndex;                              //마지막 탑
    private int nLastBottomIndex;                           //마지막 바텀

    private GameObject[] m_gosArrowButtons;                 //down up arrow
    /// <summary>
    /// 공통함수 오브젝트 초기화
    /// </summary>
    public void StartA()
    {
        nSelectIndex = 0;
        m_goSelectPanel = GameObject.Find("SelectUIPanel");
        imageSaveProgress = m_goSelectPanel.transform.Find("Save Btn/Save Progress Image").GetComponent<Image>();                //저장 프로세스bar
        imageSaveText = imageSaveProgress.transform.Find("Save Text").gameObject;                                               //저장됨 씀
        imageSaveProgress.fillAmount = 0f;                                                                                      //저장바 = 0;
        imagesSave = new GameObject[2];                                                                                         //저장 image 2개
        imagesSave[0] = m_goSelectPanel.transform.Find("Save Btn/Save Background").gameObject;                                  //원래 저장됨
        imagesSave[1] = m_goSelectPanel.transform.Find("Save Btn/Saved Background").gameObject;                                 //저장됨 글씨
        wait = new WaitForSeconds(0.2f);                                                                                        //기다리기       

        // Shows the normal save background, hides the saved one and empties the progress bar
        // before the panel is hidden.
        SetSaveImageActive(true);
        Close();

        //목록
        itemTransform = m_goSelectPanel.transform.Find("Select Scroll View/Viewport/Content"); 
        GameObject shootCountPrefab = Resources.Load("Prefab/Shoot Count Prefab") as GameObject;
        PrefabShootCounts = new List<PrefabShootCount>();
        // Builds exactly 20 items; OnKeypadBegan wraps at index 19 and 0, so the two must stay in
        // step.
        for (int i = 0; i < 20; i++)
        {
            GameObject instance = Instantiate(shootCountPrefab, itemTransform);
            // UIOnClick recognises an item by the "prefabShootCount" part of this name.
            instance.name = $"prefabShootCount {i + 1}";
            PrefabShootCount prefabShootCount = instance.AddComponent<PrefabShootCount>();
            prefabShootCount.SetUI();
            prefabShootCount.SetShootCount(i + 1);
            prefabShootCount.OnSelectPrefab(false);
            PrefabShootCounts.Add(prefabShootCount);
        }

        //upDown
        m_gosArrowButtons = new GameObject[2];
        m_gosArrowButtons[0] = m_goSelectPanel.transform.Find("Up Arrow Background").gameObject;
        m_gosArrowButtons[1] = m_goSelectPanel.transform.Find("Down Arrow Background").gameObject;

        m_goSelectPanel.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// StartShow
    /// </summary>
    public void StartShow()
    {
        m_nRet = 0;
        SetActive(true);
        //목록
        AllUnselect();      //목록 초기화
        // Reads the stored limit from array slot 0; a stored 5 gives selected index 4.
        nCount = Setting.Instance.GetValueInt("nLimitBulletCount", 0);
        nSelectIndex = nCount - 1;
        PrefabShootCounts[nSelectIndex].OnSelectPrefab(true);
        NextItem(true);
        // Places the content at (index - 2) steps, overriding any shift NextItem just made; index
        // 4 gives y = 2 × 222 = 444.
        itemTransform.localPosition = vector3Move * (nSelectIndex - 2);
        ShowUpDownArrowButton();
    }

    /// <summary>
    /// 총갯수 코루틴 실행
    /// </summary>
    private void ShootCountSave()
    {
        if (!bIsRunSave)
        {
            if (coSaveAction != null)
                StopCoroutine(coSaveAction);

            coSaveAction = StartCoroutine(CoSaveAction());
        }
    }

    /// <summary>
    /// 선택페이지 활성화 비활성
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActive(bool isActive)
    {
        InputDisplay.Instance.Clear();
        m_goSelectPanel.SetActive(isActive);
    }

    /// <summary>
    /// 시간 끊기
    /// </summary>
    public void Close()
    {
        SetActive(false);
    }

    /// <summary>
    /// image원래거랑 다른거 둘중에 하나 이미지 활성
    /// </summary>
    private void SetSaveImageActive(bool isActive)
    {
        if (isActive)
        {
            imagesSave[0].SetActive(true);
            imagesSave[1].SetActive(false);
        }
        else
        {
            imagesSave[0].SetActive(false);
            imagesSave[1].SetActive(true);
        }

        // Whichever background is shown, the bar restarts from empty.
        imageSaveProgress.fillAmount = 0f;
    }

    /// <summary>
    /// 저장하기 코루틴
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoSaveAction()
    {
        // Saves first, then runs the bar for about 1.5 seconds, shows the saved background for
        // about 1 second and restores the normal one; the flag is cleared only at the very end.
        bIsRunSave = true;
        float ft = 0f;

        //저장
        ChangeShootCount();

        //갱신 UI
        imageSaveText.SetActive(true);

        //1.5초
        while (ft < 1.5f)
        {
            // The bar gains deltaTime / 1.5 each frame, so it fills in about 1.5 seconds; the
            // clamp keeps a long last frame from pushing it past 1.
            imageSaveProgress.fillAmount += Time.deltaTime / 1.5f;
            ft += Time.deltaTime;

            if (imageSaveProgress.fillAmount >= 1f)
                imageSaveProgress.fillAmount = 1f;

            yield return null;
        }

        imageSaveText.SetActive(false);

        ft = 0f;
        SetSaveImageActive(false);

        while (ft < 1f)
        {
            ft += Time.deltaTime;

            yield return null;
        }

        SetSaveImageActive(true);


        bIsRunSave = false;
    }

    /// <summary>
    /// 총갯수 변경
    /// </summary>
    private void ChangeShootCount()
    {
        // Writes nCount into slot 0 of the array setting and persists it; StartShow reads the same
        // slot back.
        Setting.Instance.SetArrayValue("nLimitBulletCount", 0, nCount);   //현재 값으로 변경
        Setting.Instance.Save();

        
    }

    /// <summary>
    /// Ui에서 선택된 Layer[UI]와 겹친 점 클릭시 작동을 구현
    /// </summary>
    /// <param name="x">클릭된 X좌표</param>
    /// <param name="y">클릭된 Y좌표</param>
    /// <param name="show">클릭된 좌표에 마크 표시</param>
    /// <returns></returns>
    public bool UIOnClick(float x, float y, bool show)
    {
        if (!m_goSelectPanel.activeInHierarchy)
            return false;

        if (bIsRunSave)
            return false;

        //절대 값 표시 삭제
        InputDisplay.Instance.Display(x, y);
        // The click mark is hidden again after the 0.2 second wait created in StartA.
        StartCoroutine(InputDisplay.Instance.HideObject(wait));

        // Takes every object under the point, so overlapping controls can be compared in the loop
        // below.
        GameObject[] objs = GameObjectManager.GetClickedObjects2D(new Vector2(x, y), Camera.main);

        if (objs == null)
        {
            AudioPlayer.Instance.Play("MissA", "MissA1");
            return false;
        }

        // Checks each hit in the order Back, count item, Down Arrow, Up Arrow; if there are hits
        // but none matches, the method still returns true.
        for (int i = 0; i < objs.Length; i++)
        {
            GameObject obj = objs[i];
            if (obj.name.Contains("Back"))                      //돌아가기
            {
                m_nRet = 1;//로비로

                AudioPlayer.Instance.Play("Etc", "Button");
                return true;
            }
            else if (obj.name.Contains("prefabShootCount"))     //불렛 갯수
            {
                // An item is taken only when no hit at the same point has Back or Arrow in its
                // name, so a control lying over the list wins over the row under it.
                bool bHitBackOrArrow = false;
                for (int j = 0; j < objs.Length; j++)
                {
                    string name = objs[j].name;
                    if (name.Contains("Back")||name.Contains("Arrow"))
                        bHitBackOrArrow = true;
                }

                if (!bHitBackOrArrow)
                {
                    AudioPlayer.Instance.Play("Etc", "Button");
                    nCount = obj.GetComponent<PrefabShootCount>().nCount;
                    // Picking an earlier row calls NextItem(true) and a later one NextItem(false);
                    // the same row skips NextItem. For example, index 6 clicking count 3 sets
                    // index 2, and if the window top exceeds 2 the window becomes 2 to 5 and the
                    // content moves down 222.
                    if (nSelectIndex > nCount - 1)
                    {
                        nSelectIndex = nCount - 1;
                        NextItem(true);
                    }
                    else if (nSelectIndex < nCount - 1)
                    {
                        nSelectIndex = nCount - 1;
                        NextItem(false);
                    }

                    ShowUpDownArrowButton();
                    AllUnselect();
                    PrefabShootCounts[nSelectIndex].OnSelectPrefab(true);
                    //저장 코루틴
                    ShootCountSave();
                    return true;
                }
            }
            else if (obj.name.Contains("Down Arrow"))           //내림
            {
                AudioPlayer.Instance.Play("Etc", "Move");
                // Down adds one step to the content y and Up subtracts one; CheckPosition then
                // updates which arrows show.
                itemTransform.localPosition += vector3Move;
                ShowUpDownArrowButton();
                return true;
            }
            else if (obj.name.Contains("Up Arrow"))             //올림
            {
                AudioPlayer.Instance.Play("Etc", "Move");
                itemTransform.localPosition -= vector3Move;
                ShowUpDownArrowButton();
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// 아두이노 버튼에 따른 동작
    /// </summary>
    /// <param name="keys">아두이노에서 전달받은 값</param>
    public void OnKeypadBegan(string keys)
    {
        if (!m_goSelectPanel.activeInHierarchy)
            return;

        if (bIsRunSave)
            return;

        // U and D wrap: index 0 going up becomes 19 with the content at 20 steps (y 4440), and
        // index 19 going down becomes 0 with the content at zero. Otherwise the content sits at
        // (index - 2) steps, so index 5 gives y 666.
        if (keys.CompareTo("U") == 0)                           //동작 - Up
        {
            AudioPlayer.Instance.Play("Etc", "Move");
            nSelectIndex--;
            if (nSelectIndex < 0)
            {
                nSelectIndex = 19;
                itemTransform.localPosition = vector3Move*20f;
            }
            else
            {
                itemTransform.localPosition = vector3Move * (nSelectIndex - 2);
            }
            AllUnselect();
            ShowUpDownArrowButton();
            // Only selects the new count; it is saved when S triggers ShootCountSave.
            nCount = PrefabShootCounts[nSelectIndex].nCount;
            PrefabShootCounts[nSelectIndex].OnSelectPrefab(true);
        }
        else if (keys.CompareTo("D") == 0)                      //동작 - Down
        {
            AudioPlayer.Instance.Play("Etc", "Move");
            nSelectIndex++;
            if (nSelectIndex > 19)
            {
                nSelectIndex = 0;
                itemTransform.localPosition = Vector3.zero;
            }
            else
            {
                itemTransform.localPosition = vector3Move * (nSelectIndex - 2);
            }
            AllUnselect();
            ShowUpDownArrowButton();
            nCount = PrefabShootCounts[nSelectIndex].nCount;
            PrefabShootCounts[nSelectIndex].OnSelectPrefab(true);
        }
        else if (keys.Equals("S"))                              //동작 - Start
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            ShootCountSave();
        }
        else if (keys.Equals("M"))                              //동작 - MidButton
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            // Same result as clicking Back.
            m_nRet = 1;
        }
    }

    /// <summary>
    /// 번호 초기화
    /// </summary>
    private void AllUnselect()
    {
        foreach (PrefabShootCount prefabShootCount in PrefabShootCounts)
        {
            prefabShootCount.OnSelectPrefab(false);
        }
    }
    /// <summary>
    /// 인터페이스의 Button처리, 게이지 화면에서 무엇을 선택했는지 처리하는 메시지 반환
    /// </summary>
    /// <returns></returns>
    public int Proc()
    {
        return m_nRet;
    }
    /// <summary>
    /// Keeps a row window from top to top + 3 + add around the selection, which is four rows when
    /// add is 0. When the selection moves above the top (up) or below the bottom (down), the window
    /// is moved to start or end at it and the content shifts one step. For example, window 0 to 3
    /// and a move down to 4 gives window 1 to 4 and y + 222. Any exception inside is caught and
    /// dropped.
    /// </summary>
    public void NextItem(bool up , int add = 0)
    {
        try
        {
            if (up)
            {
                if (nLastTopIndex > nSelectIndex)
                {
                    nLastTopIndex = nSelectIndex;
                    nLastBottomIndex = nSelectIndex + 3 + add;
                    itemTransform.localPosition -= vector3Move;
                }
            }
            else
            {
                if (nLastBottomIndex < nSelectIndex)
                {
                    nLastTopIndex = nSelectIndex - 3 - add;
                    nLastBottomIndex = nSelectIndex;
                    itemTransform.localPosition += vector3Move;
                }
            }
            nCount = PrefabShootCounts[nSelectIndex].nCount;
            PrefabShootCounts[nSelectIndex].OnSelectPrefab(true);
        }
        catch (Exception)
        { }
    }

    private void ShowUpDownArrowButton()
    {
        StartCoroutine(CheckPosition());
    }

    /// <summary>
    /// One scroll step: the arrows, keypad moves and NextItem all move the content by multiples of
    /// this public value, which Unity can serialize.
    /// </summary>
    public Vector3 vector3Move = new Vector3(0f, 222f, 0f);        //위아래 이동
    private IEnumerator CheckPosition()
    {
        // Waits one frame, then reads the content y and its height. At y 10 or less Up is hidden,
        // at y equal to or above the height Down is hidden, otherwise both show.
        yield return null;
        float fPosY = itemTransform.localPosition.y;
        float fMaxPosY = (itemTransform as RectTransform).sizeDelta.y;
        if (fPosY <= 10)                                //맨 아래일 때
        {
            if (m_gosArrowButtons[0].activeSelf)
                m_gosArrowButtons[0].SetActive(false);
            if (PrefabShootCounts.Count < 4)              //총알이 4개보다 적으면
            {
                if (m_gosArrowButtons[1].activeSelf)
                    m_gosArrowButtons[1].SetActive(false);
            }
            else
                if (!m_gosArrowButtons[1].activeSelf)
                m_gosArrowButtons[1].SetActive(true);

        }
        else if (fPosY >= fMaxPosY)                     //맨 위일 때
        {
            if (m_gosArrowButtons[1].activeSelf)
                m_gosArrowButtons[1].SetActive(false);
            if (!m_gosArrowButtons[0].activeSelf)
                m_gosArrowButtons[0].SetActive(true);
        }
        else
        {
            if (!m_gosArrowButtons[0].activeSelf)
                m_gosArrowButtons[0].SetActive(true);
            if (!m_gosArrowButtons[1].activeSelf)
                m_gosArrowButtons[1].SetActive(true);
        }
    }
}
