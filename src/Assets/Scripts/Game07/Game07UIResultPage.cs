using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game07UIResultPage : Singleton<Game07UIResultPage>
{
    //결과 창,
    private GameObject m_goResultObject;                  //게임오버했을시 나오는 결과창
    private GameObject m_goResultItem;                 //결과창에 나오는 item
    private Transform m_transBackImage;                 //화살표 Trans
    private Vector3 backVector;                         //돌린벡터
    private Quaternion zeroQuaternion;                  //0위치벡터

    public PrefabRankingResultData _tempBestObj;        //베스트끗

    private GameObject m_goThreeBtn;
    private GameObject[] m_goSelectImages;
    private int m_nRet = 0;
    private int nSelectIndex;                           //현재 선택 아이템
    private Transform itemTransform;                    //아이템 내용
    public Vector3 vector3Move = new Vector3(0f, 78f, 0f);      //위아래 이동
    private WaitForSeconds wait = new WaitForSeconds(0.2f);        //잠시 기다림

    private GameObject[] m_gosArrowButtons;             //down up arrow

    /// <summary>
    /// 공통함수 오브젝트 초기화
    /// </summary>
    public void StartA()
    {
        //총 게임오버화면
        m_goResultObject = GameObject.Find("GameResult");                                                   //총 게임오버화면
        m_goThreeBtn = m_goResultObject.transform.Find("ThreeBtn").gameObject;                              //3버튼
        m_goResultItem = Resources.Load<GameObject>("Prefab/ResultData");                                   //게임오버시 나오는 결과

        //공통버튼초기화
        SetGameObjectSelectImage(3);

        //게임오버UI 초기화
        m_transBackImage = m_goThreeBtn.transform.Find("Back");                                             //뒷백
        backVector = new Vector3(0, 180, 0);                                                                //쿼터니언180
        zeroQuaternion = Quaternion.identity;                                                               //회전 0
        m_transBackImage.localRotation = zeroQuaternion;                                                    //로컬르 = 0;
        itemTransform = m_goResultObject.transform.Find("ScrollView/Viewport/Content");                     //텍스트 리위치
 
        //upDown
        m_gosArrowButtons = new GameObject[2];
        m_gosArrowButtons[0] = m_goResultObject.transform.Find("Up Arrow Background").gameObject;
        m_gosArrowButtons[1] = m_goResultObject.transform.Find("Down Arrow Background").gameObject;

        //위치 초기화
        m_goResultObject.transform.parent.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 게임오버결과창 신호보내기
    /// </summary>
    /// <returns></returns>
    public bool GetActive()
    {
        return m_goResultObject.activeSelf;
    }

    /// <summary>
    /// 결과창 시간끊기
    /// </summary>
    /// <param name="bActive"></param>
    public void SetActive(bool bActive)
    {
        if (bActive)
        {
            MHTime.Instance.CountSet(0,0,5,00);
            m_goResultObject.transform.Find("ScrollView").GetComponent<ScrollRect>().vertical = true;
        }
        else
            MHTime.Instance.StopCount();
        m_goResultObject.SetActive(bActive);
    }

    /// <summary>
    /// 시간끊기
    /// </summary>
    public void Close()
    {
        m_nRet = 0;
        SetActive(false);
    }

    /// <summary>
    /// 결과끊기실행
    /// </summary>
    public void StartShow(int nDataIndex = 0)
    {
        m_nRet = 0;
        SetActive(true);
        ResultShow(nDataIndex);
        InputDisplay.Instance.Clear();
        if (itemTransform.childCount < 18)
        {
            m_gosArrowButtons[0].SetActive(false);
            m_gosArrowButtons[1].SetActive(false);
        }
        else
        {
            m_gosArrowButtons[0].SetActive(false);
            m_gosArrowButtons[1].SetActive(true);
        }
        ConnectPanel.Instance.LockCursor(false);
    }

    /// <summary>
    /// 게임오버 결과창 초기화
    /// </summary>
    public void ResultShow(int nDataIndex)
    {
        m_transBackImage.localRotation = zeroQuaternion;                    //화살표 각도 0
        nSelectIndex = 1;                                                   //선택 재시작 아이템 다시해
        AllUnSelectImage();                                                 //모두 선택 해제
        m_goSelectImages[nSelectIndex].SetActive(true);                     //선택 아이템 히하

        BestResultUpdate();
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            if (MHFileManager.ProcessCheck(Game07MainScript.strProcess))
                HttpHandler.Instance.SendDataServer("game7", 0, (int)Game07DataPlayer.fTotalTime, 1, Game07DataUtil.m_listPushData);
    }

    public void ResultReset()
    {
        Game07DataPlayer.nBestShootNum = -1;
        if (MHScrollViewController.Instance.GetItemCount() > 0)
        {
            MHScrollViewController.Instance.AllItemDestroy();
        }
    }

    /// <summary>
    /// 베스트 끗 갱신
    /// </summary>
    public void BestResultUpdate()
    {
        if (!m_goResultObject.activeSelf) return;
        if (Game07DataPlayer.nBestShootNum <= 0) return;

        GameObject goBestItem = MHScrollViewController.Instance.GetItem(Game07DataPlayer.nBestShootNum - 1);
        if (goBestItem == null) return;
        _tempBestObj = goBestItem.GetComponent<PrefabRankingResultData>();
        _tempBestObj.BestChange();
    }

    /// <summary>
    /// 결과에 Data 추가하기
    /// </summary>
    public void AddResultData()
    {
        Game07DataPlayer.tTimeOfShoot = DateTime.Now;//이번에 눌렀던 총알 시간
        int nShot = Game07DataUtil.m_listPushData.size + 1;//이번 총알 번호 (메뉴 버튼 사격은 빼고)
        PrefabRankingResultData resultData = MHScrollViewController.Instance.AddPrefabItem(m_goResultItem).GetComponent<PrefabRankingResultData>();//prefab item에 resultData가 있는 것을 불러옴
        int Compare = 0;//이전 과 비교

        float fTimeInterval = (float)(Game07DataPlayer.tTimeOfShoot - Game07DataPlayer.tLastShootTime).TotalMilliseconds + 0.005f;          //이전 총알과 이번 총알의 시간 차이
        if (nShot == 1)                            //첫 총알일 때
        {
            fTimeInterval = (float)(Game07DataPlayer.tTimeOfShoot - Game07DataPlayer.tStartTime).TotalMilliseconds + 0.005f;      //이번 총알과 시작시간의 시간 차이
            if (Game07DataPlayer.bIsHit)                //첫 총알을 맞췄을 시
                Game07DataPlayer.fBestTimeInterval = fTimeInterval;    //베스트시간 갱신
            else                                        //첫 총알을 못 맞췄을 시
                Game07DataPlayer.fBestTimeInterval = Setting.Instance.GetValueInt("nLimitTime") * 1000f;   //세팅에 있는 LimitTime으로 갱신
        }

        if ((fTimeInterval - Game07DataPlayer.fShootTimeInterval) > 0)            //총알 사이의 시간차이값의 차이 판단. 지금이 더 길면 역전
            Compare = 1;
        else if ((fTimeInterval - Game07DataPlayer.fShootTimeInterval) < 0)       //지금이 더 짧으면
            Compare = 2;

        if (Game07DataPlayer.fBestTimeInterval >= fTimeInterval && Game07DataPlayer.bIsHit)  //베스트시간 이하이고 맞췄을 시
        {
            Game07DataPlayer.fBestTimeInterval = fTimeInterval;                       //베스트시간을 현재시간과 맞춤ㄴ
            Game07DataPlayer.nBestShootNum = nShot;                                   //베스트총알 번호
        }
        Game07DataPlayer.fShootTimeInterval = fTimeInterval;                          //이전 총알 사이의 시간차를 방금 계산한 것으로 업데이트
        Game07DataPlayer.tLastShootTime = DateTime.Now;                               //다음 계산할 총알의 이전 총알 시간 = 현재 시간

        resultData.ChangeText(nShot,                                                                //총알갯수b
            (float)(Game07DataPlayer.tTimeOfShoot - Game07DataPlayer.tStartTime).TotalMilliseconds + 0.005f,    //현재 시간 - 시작시간
            Game07DataPlayer.fShootTimeInterval,                                                    //방금	계산한 시간차	
            Compare,                                                                                        //'+' or '-' or '='
            Game07DataPlayer.bIsHit ? 1 : 0);
        //hit

        float[] aPushData = new float[] {
            nShot,
            6,
            (float)(Game07DataPlayer.tTimeOfShoot-Game07DataPlayer.tStartTime).TotalMilliseconds + 0.005f,
            Game07DataPlayer.fShootTimeInterval,
            Compare,
            Game07DataPlayer.bIsHit ? 1 : 0};                                                                                                                 //hit
        Game07DataUtil.m_listPushData.Insert(nShot-1,aPushData);
    }

    /// <summary>
    /// Ui에서 선택된 Layer[UI]와 겹친 점 클릭시와 과녁을 놓쳤을 때 클릭의 작동을 구현
    /// </summary>
    /// <param name="x">클릭된 X좌표</param>
    /// <param name="y">클릭된 Y좌표</param>
    /// <param name="show">클릭된 좌표에 마크 표시</param>
    /// <returns></returns>
    public bool UIOnClick(float x, float y, bool show)
    {
        GameObject obj = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);
        if (m_nRet != 5)
        {
            if (!m_goResultObject.activeInHierarchy)//결과창이 
                return false;
        }
        else
        {
            RaycastHit2D[] aHits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(new Vector2(x, y)), Vector2.zero, 0.0f);
            if (aHits == null)
                return false;
            for (int i = 0; i < aHits.Length; i++)
            {
                if (aHits[i].collider.gameObject.name.Contains("Back"))
                {
                    AudioPlayer.Instance.Play("Etc", "Button");
                    if (m_nRet == 0)
                    {
                        m_nRet = 3;
                    }
                    else if (m_nRet == 5)
                        m_nRet = 4;

                    AllUnSelectImage();                 //모두 선택 해제
                    nSelectIndex = 0;                   //선택 아이템 돌아가
                    m_goSelectImages[nSelectIndex].SetActive(true);     //선택 아이템 히히
                    return true;
                }
                else if (aHits[i].collider.gameObject.name.Contains("Agree"))
                {
                    AudioPlayer.Instance.Play("Etc", "Button");
                    m_nRet = 1;

                    AllUnSelectImage();                 //모두 선택 해제
                    nSelectIndex = 1;                   //선택 아이템 재시도
                    m_goSelectImages[nSelectIndex].SetActive(true);     //선택 아이템 히히
                    return true;
                }
                else if (aHits[i].collider.gameObject.name.Contains("Home"))
                {
                    AudioPlayer.Instance.Play("Etc", "Button");
                    m_nRet = 2;

                    AllUnSelectImage();                 //모두 선택 해제
                    nSelectIndex = 2;                   //선택 아이템 홈
                    m_goSelectImages[nSelectIndex].SetActive(true);     //선택 아이템 히히
                    return true;
                }
            }
            return false;
        }
        if (show)
        {
            //객체 겹쳐진 버튼 구분
            InputDisplay.Instance.Display(x, y);
            StartCoroutine(InputDisplay.Instance.HideObject(wait));
        }
        if (obj == null)
        {
            AudioPlayer.Instance.Play("MissA", "MissA1");
            return false;
        }

        if (obj.name.Contains("Back"))
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            if (m_nRet == 0)
            {
                m_nRet = 3;
            }
            else if (m_nRet == 5)
                m_nRet = 4;

            AllUnSelectImage();                 //모두 선택 해제
            nSelectIndex = 0;                   //선택 아이템 돌아가
            m_goSelectImages[nSelectIndex].SetActive(true);     //선택 아이템 히히
            return true;
        }
        else if (obj.name.Contains("Agree"))
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            m_nRet = 1;

            AllUnSelectImage();                 //모두 선택 해제
            nSelectIndex = 1;                   //선택 아이템 재시도
            m_goSelectImages[nSelectIndex].SetActive(true);     //선택 아이템 히히
            return true;
        }
        else if (obj.name.Contains("Home"))
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            m_nRet = 2;

            AllUnSelectImage();                 //모두 선택 해제
            nSelectIndex = 2;                   //선택 아이템 홈
            m_goSelectImages[nSelectIndex].SetActive(true);     //선택 아이템 히히
            return true;
        }
        else if (obj.name.Contains("Down Arrow"))           //내림
        {
            AudioPlayer.Instance.Play("Etc", "Move");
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
        return false;
    }

    /// <summary>
    /// 아두이노 버튼에 따른 동작
    /// </summary>
    /// <param name="keys">아두이노에서 전달받은 값</param>
    public void OnKeypadBegan(string keys)
    {
        if (m_nRet != 5)
        {
            if (!m_goResultObject.activeInHierarchy)   //아이들일 때
                return;
        }

        if (keys.CompareTo("S") == 0)               //선택
        {
            if (nSelectIndex == 0)
            {
                if (m_nRet == 0)
                {
                    m_nRet = 3;
                }
                else if (m_nRet == 5)
                    m_nRet = 4;
            }
            else if (nSelectIndex == 1)
            {
                m_nRet = 1;
            }
            else if (nSelectIndex == 2)
            {
                m_nRet = 2;
            }
            AudioPlayer.Instance.Play("Etc", "Button");
        }
        else if (keys.CompareTo("L") == 0)      //동작 - LeftButton
        {
            SelectButton(false);
            AudioPlayer.Instance.Play("Etc", "Move");
        }
        else if (keys.CompareTo("R") == 0)      //동작 - RightButton
        {
            SelectButton(true);
            AudioPlayer.Instance.Play("Etc", "Move");
        }
        else if (keys.CompareTo("U") == 0)      //Up
        {
            AudioPlayer.Instance.Play("Etc", "Move");
            itemTransform.localPosition -= vector3Move;
            ShowUpDownArrowButton();
        }
        else if (keys.CompareTo("D") == 0)      //Down
        {
            AudioPlayer.Instance.Play("Etc", "Move");
            itemTransform.localPosition += vector3Move;
            ShowUpDownArrowButton();
        }
    }

    /// <summary>
    /// 3버튼 선택부분
    /// </summary>
    /// <param name="up"></param>
    private void SelectButton(bool up)
    {
        AllUnSelectImage();                 //모두 선택 해제
        if (up)     //올렸을 때, 아니면 역
        {
            nSelectIndex++;
            if (nSelectIndex > 2)       //범위를 넘었냐
            {
                nSelectIndex = 0;
            }
        }
        else
        {
            nSelectIndex--;
            if (nSelectIndex < 0)       //범위를 넘었냐
            {
                nSelectIndex = 2;
            }
        }
        m_goSelectImages[nSelectIndex].SetActive(true);     //선택 아이템 히히
    }

    /// <summary>
    /// 3버튼 초기화 부분
    /// </summary>
    private void AllUnSelectImage()
    {
        for (int i = 0; i < m_goSelectImages.Length; i++)
        {
            m_goSelectImages[i].SetActive(false);      //선택 아이템 하하
        }
    }

    /// <summary>
    /// 3버튼 모드 수정
    /// </summary>
    /// <param name="bOnShootPage"></param>
    public void ChangeButton(bool bOnShootPage)
    {
        if (bOnShootPage)
        {
            m_transBackImage.Rotate(backVector);
            m_goThreeBtn.transform.SetParent(Game07UIShootPage.Instance.m_goShootPanel.transform);
            Game07UIShootPage.Instance.HideMenuButton();
            m_nRet = 5;
        }
        else
        {
            m_transBackImage.localRotation = zeroQuaternion;
            m_goThreeBtn.transform.SetParent(m_goResultObject.transform);
            m_nRet = 0;
        }
    }

    /// <summary>
    /// 3개의 버튼
    /// </summary>
    /// <param name="count">버튼수</param>
    private void SetGameObjectSelectImage(int count)
    {
        if (count == 3)
        {
            m_goSelectImages = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                m_goSelectImages[i] = m_goThreeBtn.transform.GetChild(i).GetChild(0).gameObject;
            }
        }
    }

    /// <summary>
    /// Button처리 게이지 화면에서 무엇을 선택했는지 처리하는 메시지 반환
    /// </summary>
    /// <returns></returns>
    public int Proc()
    {
        return m_nRet;
    }

    private void ShowUpDownArrowButton()
    {
        StartCoroutine(CheckPosition());
    }

    
    private IEnumerator CheckPosition()
    {
        yield return null;
        float fPosY = itemTransform.localPosition.y;
        float fMaxPosY = (itemTransform as RectTransform).sizeDelta.y;
        if (fPosY <= 10)                                //맨 아래일 때
        {
            if (m_gosArrowButtons[0].activeSelf)
                m_gosArrowButtons[0].SetActive(false);
            if (itemTransform.childCount < 18)              //총알이 18개보다 적으면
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
