/*
 * Runs the shooting screen of a target game: it starts a timed round, turns each screen shot into
 * a hit, a miss or a menu action, tracks the remaining bullets and ends the round with a score and
 * a level. StartA must run first, because it looks up the scene objects and starts the endless
 * LimitOverCheck loop. CoStartA then plays the ready sequence and sets m_bIsRound, which gates
 * both Shooting and the timeout check. Shots, keypad input and the timer all end a round through
 * RoundEnd, which either shows the next target panel or pushes a result row to
 * Game05DataUtil.m_listPushData. Per-shot counters live in static Game05DataPlayer fields, and the
 * caller polls Proc for the result code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game05UIShootPage : Singleton<Game05UIShootPage>
{
    public GameObject m_goShootPanel { get; private set; }
    private GameObject m_goBulletList;
    private GameObject m_goTarget;
    private GameObject m_goBulletPrefab;

    private RectTransform m_tfCanvas;
    private MovedHitEFF movedText;

    /// <summary>
    /// These ten labels show the point values of the three score rings; CheckScoreText fills them
    /// from the nTargetPoint setting.
    /// </summary>
    private Text _txtPart1_1;
    private Text _txtPart1_2;
    private Text _txtPart2_1;
    private Text _txtPart2_2;
    private Text _txtPart2_3;
    private Text _txtPart2_4;
    private Text _txtPart3_1;
    private Text _txtPart3_2;
    private Text _txtPart3_3;
    private Text _txtPart3_4;

    private Text m_textBulletCount;

    /// <summary>
    /// True only from the end of StartGame's ready sequence until RoundEnd; while it is false,
    /// Shooting returns "" and LimitOverCheck does nothing.
    /// </summary>
    public bool m_bIsRound = false;
    /// <summary>
    /// Set when the timer runs out, so that CheckUsedUpAllBullet does not also end the round;
    /// DataReset clears it inside RoundEnd.
    /// </summary>
    private bool m_bTimeOut = false;
    /// <summary>
    /// Key passed to the notify page when the game finally ends; whichever path ends the round sets
    /// it ("GoodShoot", "TimeOut" or "End").
    /// </summary>
    private string m_sNotifyMessage = "";

    /// <summary>
    /// Running sum of plate points added by GetTargetPoint; RoundEnd clears it after the score is
    /// computed.
    /// </summary>
    int m_nPoint = 0;
    //뒤쪽 탄알 숫자
    int m_nNumberOfBulletFar = 0;

    /// <summary>
    /// Selects the target panel child and the per-round settings; another round follows only while
    /// the index after the increment in RoundEnd stays at or below m_nRoundMaxIndex.
    /// </summary>
    private int m_nRoundIndex = 0;
    private int m_nRoundMaxIndex = 0;

    //리턴
    private int m_nRet = 0;

    //버튼 애니메이터
    private Animator animMenuButton;
    //버튼 트랜스폼
    private Transform transformMenuButton;

    //선택 UI 리스트
    private GameObject[] m_goSelectImages;
    /// <summary>
    /// Index into m_goSelectImages: 0 is the Clear button and 1 is the CP button; SelectButton
    /// wraps it within that range.
    /// </summary>
    private int nSelectIndex = 0;

    //메뉴 나옴 여부
    private bool isMenuOn = false;

    //탄알 갯수 저장
    private int nMenuHitCount = 0;

    /// <summary>
    /// Caches the panel, bullet list, target, labels and menu objects by scene path, so these names
    /// must exist in the hierarchy or the lookups fail.
    /// </summary>
    public void StartA()
    {
        m_goShootPanel = GameObject.Find("PlayerUI").transform.Find("ShootPanel").gameObject;

        Transform tfShootPanel = m_goShootPanel.transform;
        m_goBulletList = tfShootPanel.Find("BulletList").gameObject;
        m_goTarget = tfShootPanel.Find("Target").gameObject;

        m_textBulletCount = tfShootPanel.Find("BulletCountUI").GetComponentInChildren<Text>();

        m_goBulletPrefab = Resources.Load<GameObject>("Prefab/Bullet");

        m_tfCanvas = GameObject.Find("Canvas").GetComponent<RectTransform>();

        movedText = tfShootPanel.Find("HIT").GetComponent<MovedHitEFF>();

        _txtPart1_1 = GameObject.Find("Part1 Text 1").GetComponent<Text>();
        _txtPart1_2 = GameObject.Find("Part1 Text 2").GetComponent<Text>();
        _txtPart2_1 = GameObject.Find("Part2 Text 1").GetComponent<Text>();
        _txtPart2_2 = GameObject.Find("Part2 Text 2").GetComponent<Text>();
        _txtPart2_3 = GameObject.Find("Part2 Text 3").GetComponent<Text>();
        _txtPart2_4 = GameObject.Find("Part2 Text 4").GetComponent<Text>();
        _txtPart3_1 = GameObject.Find("Part3 Text 1").GetComponent<Text>();
        _txtPart3_2 = GameObject.Find("Part3 Text 2").GetComponent<Text>();
        _txtPart3_3 = GameObject.Find("Part3 Text 3").GetComponent<Text>();
        _txtPart3_4 = GameObject.Find("Part3 Text 4").GetComponent<Text>();

        movedText.StartA();
        // Must follow the prefab load above, because ReSize scales the loaded prefab.
        ReSize();

        // Polls the timer every frame for the lifetime of this object and acts only while
        // m_bIsRound is true.
        StartCoroutine(LimitOverCheck());

        animMenuButton = m_goShootPanel.transform.Find("Buttons").GetComponent<Animator>();
        transformMenuButton = m_goShootPanel.transform.Find("Buttons/Menu Button");

        // The order matters: index 0 is Clear and index 1 is CP, which matches nSelectIndex in
        // Shooting, OnKeypadBegan and SelectButton.
        m_goSelectImages = new GameObject[2];
        m_goSelectImages[0] = transformMenuButton.Find("Clear Button/Clear Select Image").gameObject;
        m_goSelectImages[1] = transformMenuButton.Find("CP Button/CP Select Image").gameObject;
    }

    /// <summary>
    /// Scales the crosshair prefab from two config values. Because the loaded prefab itself is
    /// changed, every crosshair instantiated from it later takes this size.
    /// </summary>
    private void ReSize()
    {
        int nMoSize = SingletonA<Config>.Instance.GetValueInt("nMoSize");
        // With nMoSize 64 and shotpointsize 50, the ratio is 0.5 and the scale is 50 × 0.02 × 0.5
        // = 0.5; if nMoSize is 0, the float division gives infinity.
        float fSizeRatio = 32 / (float)nMoSize;

        float fPointSize = (SingletonA<Config>.Instance.GetValueInt("shotpointsize") * 0.02f) * fSizeRatio;
        m_goBulletPrefab.transform.localScale = new Vector3(fPointSize, fPointSize, fPointSize);
    }

    //탄알 십자선 사라지기
    private void BulletAnimHide()
    {
        Transform tfBulletListPanel = m_goBulletList.transform;
        // Walks the children from last to first and calls Hide on each PrefabBulletAnim. When the
        // list holds one child or none, the childCount check returns before anything is hidden.
        for (int i = tfBulletListPanel.childCount - 1; i >= 0; i--)
        {
            if (tfBulletListPanel.childCount - 1 > 0)
            {
                if (tfBulletListPanel.GetChild(i).GetComponentInChildren<PrefabBulletAnim>())
                    tfBulletListPanel.GetChild(i).GetComponentInChildren<PrefabBulletAnim>().Hide();
            }
            else
            {
                return;
            }
        }
    }

    //탄알 십자선 파괴
    private IEnumerator BulletDestroy()
    {
        // Coroutine form; it destroys all crosshair children at once and then yields a single
        // frame.
        if (m_goBulletList.transform.childCount > 0)
        {
            GameObjectManager.AllChildDestroy(m_goBulletList);
        }

        yield return null;
    }

    //빨리 해제 기능
    public IEnumerator DisableBulletByTime(float time, float fNowBulletNumber)
    {
        // Hides one crosshair after a delay. The bullet number is clamped to the current
        // fBulletCount, so it can never point past the count at the moment it runs.
        yield return new WaitForSeconds(time);
        if(fNowBulletNumber > Game05DataPlayer.fBulletCount)
        {
            fNowBulletNumber = Game05DataPlayer.fBulletCount;
        }
        if (m_goBulletList.transform.childCount > 0)
        {
            // The number is 1-based, so shot 3 hides child index 2.
            m_goBulletList.transform.GetChild((int)fNowBulletNumber-1).gameObject.SetActive(false);
        }

        yield return null;
    }

    //데이터 초기화
    private void DataReset()
    {
        //시간 초과 false
        m_bTimeOut = false;
    }

    //득점 계산
    private int GetTargetPoint(string sTargetName)
    {
        string sNumber;

        // Strips the prefix and suffix from the plate name, so "TargetPlate_9Point" becomes "9".
        sNumber = sTargetName.Replace("TargetPlate_", "");
        sNumber = sNumber.Replace("Point", "");

        int nPoint;
        // A failed parse leaves nPoint at 0, so a plate with an unexpected name scores nothing.
        int.TryParse(sNumber, out nPoint);

        // Parsed 10, 9 and 8 are replaced with the configured nTargetPoint values at indices 0, 1
        // and 2; any other number is kept as parsed.
        if (nPoint == 10)
            nPoint = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 0);
        else if (nPoint == 9)
            nPoint = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 1);
        else if (nPoint == 8)
            nPoint = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 2);

        m_nPoint += nPoint;

        return nPoint;
    }

    private void ShootSound(string sType)
    {
        if (sType.Equals("HitA"))
        {
            // Alternates between two hit clips: hits 1, 2 and 3 give "HitA1", "HitA2" and "HitA1".
            SingletonA<AudioPlayer>.Instance.Play("HitA", "HitA" + (((Game05DataPlayer.fHitBullet - 1) % 2) + 1), false);
        }
        else
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
        }
    }

    //활성 여부
    public bool GetActive()
    {
        return m_goShootPanel.activeSelf;
    }
    //활성화 설정
    public void SetActive(bool bIsActive)
    {
        m_goShootPanel.SetActive(bIsActive);
    }

    //슈팅 화면 벗어나기
    public void Close()
    {
        SingletonA<Game05UINotifyPage>.Instance.SetActive(false);
        SetActive(false);
    }

    //게임 시작
    public void CoStartA()
    {
        StartCoroutine(StartGame());
    }

    private void CheckScoreText()
    {
        _txtPart1_1.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 0).ToString();
        _txtPart1_2.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 0).ToString();

        _txtPart2_1.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 1).ToString();
        _txtPart2_2.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 1).ToString();
        _txtPart2_3.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 1).ToString();
        _txtPart2_4.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 1).ToString();

        _txtPart3_1.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 2).ToString();
        _txtPart3_2.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 2).ToString();
        _txtPart3_3.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 2).ToString();
        _txtPart3_4.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 2).ToString();
    }

    /// <summary>
    /// Resets all counters and shows round 0. It plays the StandBy notice and the Ready sound,
    /// waits until that sound ends plus 1.5 s, and only then starts the countdown and opens the
    /// round.
    /// </summary>
    private IEnumerator StartGame()
    {
        //리턴 초기화
        m_nRet = 0;
        //뒤쪽 탄알 숫자
        m_nNumberOfBulletFar = 0;
        //첫 번째 라운드로 설정
        m_nRoundIndex = 0;
        m_bTimeOut = false;
        isMenuOn = false;
        nMenuHitCount = 0;

        //메뉴버튼 보이기
        animMenuButton.gameObject.SetActive(true);
        CheckScoreText();
        Game05DataPlayer.ResetTotalData();
        Game05DataUtil.DataReset();
        Game05DataPlayer.ResetNowData();
        //탄착 모두 파괴
        StartCoroutine(BulletDestroy());

        // m_nRoundIndex is 0 here, so the first target panel child is shown and ChildDisable turns
        // off every other child.
        GameObject goTargetPlatePanel = m_goTarget.transform.GetChild(m_nRoundIndex).gameObject;
        //다른 타켓 끄기
        GameObjectManager.ChildDisable(m_goTarget, goTargetPlatePanel.name);

        SetActive(true);
        BulletNumberUIUpdate();
        SingletonA<Game05UINotifyPage>.Instance.SetActive(true);

        //준비 알림
        SingletonA<Game05UINotifyPage>.Instance.SetNotifyText("StandBy");
        Singleton<BoxTimer>.Instance.StartBoxTimer(false);

        yield return new WaitForSeconds(0.5f);
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Ready", false);
        
        do
        {
            // Waits one frame at a time until the Ready clip stops, so the start delay follows the
            // clip's length.
            yield return null;
        } while (SingletonA<AudioPlayer>.Instance.IsPlaying("Etc", "Ready"));

        yield return new WaitForSeconds(1.5f);

        Singleton<BoxTimer>.Instance.StopBoxTimer();

        //준비 알림 해제
        SingletonA<Game05UINotifyPage>.Instance.SetActive(false);
        //알림 사운드
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Beep", false);

        // nLimitTime is in seconds; it is converted to milliseconds before ChangeTimeArray splits
        // it for CountSet.
        int[] time = MHTime.ChangeTimeArray(SingletonA<Setting>.Instance.GetValueInt("nLimitTime")*1000);

        Singleton<MHTime>.Instance.CountSet(0, time[0], time[1], time[2]);

        // Set last, so shots and the timeout check stay ignored during the whole ready sequence.
        m_bIsRound = true;
    }

    //사격
    public string Shooting(float fPointX, float fPointY, bool show)
    {
        // Outside a round the shot is dropped and "" is returned, with no counters touched.
        if (m_bIsRound)
        {
            if (Singleton<BoxTimer>.Instance.IsUpView())
                Singleton<BoxTimer>.Instance.SetUpView(false);
        }
        else
            return "";
        //클릭한 위치로부터 2d 레이어에 표시된 gameObject의 모든 정보를 받아옵니다.
        var cam = Camera.main;

        GameObject[] gos = GameObjectManager.GetClickedObjects2D(new Vector2(fPointX, fPointY), cam);

        // Converts screen pixels to canvas units around the screen centre: on a 1920-wide screen
        // with a 1280-wide canvas, a click at x 1440 gives (1440 − 960) × 0.667 = 320.
        float fScaleRatio = (m_tfCanvas.rect.width / Screen.width);

        // Every shot is counted here, even one that lands on a menu button; nMenuHitCount is
        // subtracted later for display and totals.
        Game05DataPlayer.fBulletCount++;
        Text textBulletCount = null;
        // Only shown shots create crosshair children, so subtracting the unshown (mouse) shots
        // gives the index of the child created just below.
        int iList = (int)Game05DataPlayer.fBulletCount - 1 - (int)Game05DataPlayer.fMouseBulletCount;
        if (show)
        {
            //십자선 Instantiate
            GameObjectManager.CreateGameObject(m_goBulletList, m_goBulletPrefab, new Vector2((fPointX - Screen.width / 2) * fScaleRatio, (fPointY - Screen.height / 2) * fScaleRatio));

            if (SingletonA<Setting>.Instance.GetValueBool("bIsSoonBullet", m_nRoundIndex))
            {
                StartCoroutine(DisableBulletByTime(SingletonA<Setting>.Instance.GetValueFloat("fSoonBulletTime"), Game05DataPlayer.fBulletCount));
            }

            // Stays null when show is false, which is why every later use of textBulletCount is
            // guarded by show or a break.
            textBulletCount = m_goBulletList.transform.GetChild(iList).transform.Find("Count Text").GetComponent<Text>();
        }
        else
        {
            Game05DataPlayer.fMouseBulletCount++;
        }

        string sSoundName = "";

        //메뉴 버튼이 눌려져 있다면
        if (isMenuOn)
        {
            // Any shot closes an open menu first. A shot on the Menu Button then sees the menu as
            // closed, so it always ends with the menu spread open.
            animMenuButton.Play("MenuButton_Back", -1, 0);
            isMenuOn = !isMenuOn;
        }

        // No collider under the point counts as a plain miss.
        if (gos == null)
        {
            Game05DataPlayer.fMissBullet++;

            if (show)
            {
                textBulletCount.color = Game05DataUtil.HexToColor(Game05DataUtil.TextColor[7]);
                textBulletCount.text = (Game05DataPlayer.fBulletCount - nMenuHitCount).ToString();

                if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                    movedText.StartMovingText(fPointX, fPointY, false, m_bIsRound);
            }

            sSoundName = "MissA";
        }
        else
        {
            bool bIsMissPoint = false;

            //안쪽 판부터 판별
            for (int i = gos.Length - 1; i > -1; i--)
            {
                // Checks from the last object to the first, and the first button or plate that
                // matches ends the loop.
                GameObject go = gos[i];

                if (go.name.Contains("Menu Button"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

                    // Only Menu Button hits are tallied here; Clear and CP hits are still included
                    // in fBulletCount.
                    nMenuHitCount++;

                    //맞춘게 메뉴버튼이라면
                    //메뉴 상태가 아니라면
                    if (!isMenuOn)
                    {
                        //메뉴버튼 펴지기
                        animMenuButton.Play("MenuButton_Spread", -1, 0);
                    }

                    isMenuOn = !isMenuOn;

                    AllUnSelectImage();
                    nSelectIndex = 0;
                    m_goSelectImages[nSelectIndex].SetActive(true);

                    // Button branches leave sSoundName empty, so Shooting returns "" early without
                    // updating the bullet UI or checking the limit.
                    break;
                }
                else if (go.name.Contains("Clear"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

                    AllUnSelectImage();
                    nSelectIndex = 0;
                    m_goSelectImages[nSelectIndex].SetActive(true);

                    ClearButtonAction();

                    break;
                }
                else if (go.name.Contains("CP"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

                    AllUnSelectImage();
                    nSelectIndex = 1;
                    m_goSelectImages[nSelectIndex].SetActive(true);

                    // Code 4 is read through Proc by the caller; the round itself is not ended
                    // here.
                    m_nRet = 4;

                    break;
                }


                //맞춘게 타켓의 배경인 경우
                else if (go.name.Contains("TargetPlate"))
                {
                    Game05DataPlayer.fHitBullet++;
                    //배경에 붙인 이름으로 점수로 환산하는 함수
                    int nPoint = GetTargetPoint(go.name);
                    sSoundName = "HitA";

                    // Unshown shots still score, but they skip the crosshair label and the hit
                    // effect because textBulletCount is null.
                    if (!show)
                        break;

                    textBulletCount.text = (Game05DataPlayer.fBulletCount - nMenuHitCount).ToString();

                    if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                        movedText.StartMovingText(fPointX, fPointY, Color.gray, nPoint, true);

                    break;
                }


                // Caps misses at one per shot, even when several unmatched objects lie under the
                // point.
                if (!bIsMissPoint)
                {
                    bIsMissPoint = true;

                    Game05DataPlayer.fMissBullet++;
                    sSoundName = "MissA";
                    if (show)
                    {
                        textBulletCount.color = Game05DataUtil.HexToColor(Game05DataUtil.TextColor[7]);
                        textBulletCount.text = (Game05DataPlayer.fBulletCount - nMenuHitCount).ToString();

                        if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                            movedText.StartMovingText(fPointX, fPointY, false, m_bIsRound);
                    }
                }
            }
        }

        //아무런 UI나 목표물을 맞추지 않았다면
        if (sSoundName.Equals(""))
        {
            // Reached for button hits, and for shots where nothing in the loop set a sound.
            return sSoundName;
        }

        //오브젝트를 맞췄다면
        BulletNumberUIUpdate();
        // Checked after every counted shot; reaching the bullet limit ends the round.
        CheckUsedUpAllBullet();

        if(show)
            ShootSound(sSoundName);

        return sSoundName;
    }

    //탄알 숫자 갱신하기
    private void BulletNumberUIUpdate()
    {
        // Shows remaining/limit. For example, a limit of 10 with 3 shots, 1 of them on the Menu
        // Button, gives "8   /   10". When bIsToBulletUsed is off, hits are counted instead of
        // shots.
        float fBulletCount = 0;

        // Returns quietly if StartA has not yet found the label.
        if (m_textBulletCount == null)
            return;

        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            //발사한 갯수 센다
            fBulletCount = (Game05DataPlayer.fBulletCount - nMenuHitCount);
        }
        else
        {
            //명중한 갯수 센다
            fBulletCount = Game05DataPlayer.fHitBullet;
        }

        m_textBulletCount.text = (SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex)
            - (fBulletCount)) + "   /   " + SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex);
    }


    //총알을 남기지 않고 모두 소모한 경우
    private bool CheckUsedUpAllBullet()
    {
        int nBulletCount;

        // Uses the same count rule as BulletNumberUIUpdate, so the round ends just as the display
        // reaches 0.
        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            nBulletCount = (int)Game05DataPlayer.fBulletCount - nMenuHitCount;
        }
        else
        {
            nBulletCount = (int)Game05DataPlayer.fHitBullet;
        }

        // The round ends once the count reaches or passes nLimitBulletCount, unless a timeout end
        // is already under way.
        if (SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) <= nBulletCount 
            && !m_bTimeOut)
        {
            m_sNotifyMessage = "GoodShoot";

            //슈팅 종료 호출
            StartCoroutine(RoundEnd());
            return true;
        }

        return false;
    }

    //시간 초과
    private IEnumerator LimitOverCheck()
    {
        while (true)
        {
            yield return null;

            if (m_bIsRound)
            {
                System.TimeSpan tSpan = new System.TimeSpan();
                // When Count returns false the time is over. RoundEnd clears m_bIsRound before its
                // first yield, so the next frame does not start it again.
                if (!Singleton<MHTime>.Instance.Count(ref tSpan, MHTime.ECountType.Up))
                {
                    m_bTimeOut = true;
                    m_sNotifyMessage = "TimeOut";

                    StartCoroutine(RoundEnd());
                }
            }
        }
    }

    //슈팅 종료
    private IEnumerator RoundEnd()
    {
        //메뉴버튼이 나와 있는 상태라면
        if (isMenuOn)
        {
            animMenuButton.Play("MenuButton_Default");
            isMenuOn = false;
        }

        // Cleared before the first yield so that further shots and timer checks stop at once.
        m_bIsRound = false;

        //슈팅중 화면의 사격위치 표시 숨기기
        BulletAnimHide();

        // Waits for the end of the frame before reading the stopwatch and totals.
        yield return new WaitForEndOfFrame();

        float fTime = Singleton<MHTime>.Instance.GetStopWatchElapsed();
        if (m_bTimeOut)
        {
            // On timeout the full limit in milliseconds is recorded, and the index jumps to the
            // max so that the increment below ends the game.
            fTime = SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000.0f;
            Game05DataPlayer.fTotalTime = fTime;

            m_nRoundIndex = m_nRoundMaxIndex;
        }
        else
        {
            Game05DataPlayer.fTotalTime = fTime;

        }

        // Adds this round's counters to the game totals; menu hits are removed from the shot
        // count.
        Game05DataPlayer.fTotalHitBullet += Game05DataPlayer.fHitBullet;
        Game05DataPlayer.fTotalMissBullet += Game05DataPlayer.fMissBullet;
        Game05DataPlayer.fTotalBulletCount += (Game05DataPlayer.fBulletCount - nMenuHitCount);

        // Clears m_bTimeOut so that the next round starts without it.
        DataReset();

        // For example, with m_nRoundMaxIndex at 1, ending round 0 moves to round 1, and ending
        // round 1 falls through to the final result.
        m_nRoundIndex++;

        //다음 라운드 테스트 해야하는 횟수가 남아 있다면
        if (m_nRoundMaxIndex >= m_nRoundIndex)
        {
            NextRoundTargetShow();
            yield break;
        }
        else
        {
            m_nRoundIndex = m_nRoundMaxIndex;
        }

        SingletonA<Game05UINotifyPage>.Instance.SetNotifyText(m_sNotifyMessage);
        SingletonA<Game05UINotifyPage>.Instance.SetActive(true);

        //점수판정
        float fTotalTime = Game05DataPlayer.fTotalTime;

        // Score is plate points minus total misses × nPanelty; 85 points with 3 misses and a
        // penalty of 5 gives 70.
        float fTotalPoint = m_nPoint - Game05DataPlayer.fTotalMissBullet * SingletonA<Setting>.Instance.GetValueInt("nPanelty");

        // Takes the first of the 30 nLevelPoint thresholds the score reaches; with thresholds 90,
        // 80, … a score of 85 fails index 0 and passes index 1, giving level 2. If no threshold is
        // reached, the level stays 30.
        int nLevel = 30;
        for(int i = 0; i < 30; ++i)
        {
            int nLevelPoint = SingletonA<Setting>.Instance.GetValueInt("nLevelPoint", i);
            if (fTotalPoint >= nLevelPoint)
            {
                nLevel = i + 1;
                break;
            }
        }

        m_nPoint = 0;

        float[] fInfo =
        {
            nLevel,
            4,
            SingletonA<Setting>.Instance.GetValueInt("nPanelty"),
            Game05DataPlayer.fTotalHitBullet,
            Game05DataPlayer.fTotalMissBullet,
            fTotalPoint,
            Game05DataPlayer.fTotalTime,
            fTotalTime,
            SingletonA<Setting>.Instance.GetValueInt("nPanelty")
        };
        // Inserted at the front, so the newest result comes first in the list.
        Game05DataUtil.m_listPushData.Insert(0, fInfo);

        Singleton<BoxTimer>.Instance.SetUpView(false);
        // Code 2 tells the poller of Proc that results are ready.
        m_nRet = 2;
    }

    //다음 라운드의 타깃 표시
    private void NextRoundTargetShow()
    {
        // Needs m_nRoundIndex ≥ 1, because it turns off the panel at index − 1 and shows the one
        // at index. It reopens the round and restarts the countdown.
        m_bIsRound = true;

        //전 타겟의 판을 끄고
        GameObject goBeforeTargetPanel = m_goTarget.transform.GetChild(m_nRoundIndex - 1).gameObject;
        GameObject goNextTargetPanel = m_goTarget.transform.GetChild(m_nRoundIndex).gameObject;
        goBeforeTargetPanel.SetActive(false);

        goNextTargetPanel.SetActive(true);

        //뒤쪽 탄알 갯수 누적

        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            //발사한 갯수 센다
            m_nNumberOfBulletFar += (int)Game05DataPlayer.fBulletCount- nMenuHitCount;
        }
        else
        {
            //명중한 갯수 센다
            m_nNumberOfBulletFar += (int)Game05DataPlayer.fHitBullet;
        }

        //시간 다시 시작
        Singleton<MHTime>.Instance.CountSet(0, 0, 0, SingletonA<Setting>.Instance.GetValueInt("nLimitTime"));

        //슈팅음이나 시간 초과로 인해 나온 라운드 메세지 날리기
        SingletonA<Game05UINotifyPage>.Instance.SetActive(false);

        //탄알 갯수 갱신
        BulletNumberUIUpdate();
    }

    //키패드 on 여부
    public void OnKeypadBegan(string keys)
    {
        //로컬 보드가 돌아갈 상황일 경우
        if (Singleton<BoxTimer>.Instance.GetRunLock())
        {
            //넘어가기
            return;
        }

        //액티브되어 있지 않았다면 리턴
        if (!m_goShootPanel.activeInHierarchy && m_nRet != 0)
        {
            // Input is processed when the panel is active, or while m_nRet is still 0.
            return;
        }

        //UI가 켜져 있다면(메세지 창이 나와 있다면) 키 패드 입력을 처리하지 않음
        if (SingletonA<Game05UINotifyPage>.Instance.GetActive())
            return;

        // "S" opens the menu with Clear selected. With the menu already open, it runs the selected
        // action: Clear ends the round and CP sets code 4.
        if (keys.CompareTo("S") == 0)
        {
            //버튼이 눌려져 있을 경우(클릭시 사운드)
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

            if (isMenuOn)
            {
                //선택
                //행동 하게 만들기
                if(nSelectIndex == 0)
                {
                    ClearButtonAction();
                }
                else if(nSelectIndex == 1)
                {
                    m_nRet = 4;
                }
            }
            else
            {
                //메뉴버튼 펴지기
                animMenuButton.Play("MenuButton_Spread", -1, 0);
                isMenuOn = !isMenuOn;

                nSelectIndex = 0;
                AllUnSelectImage();
                m_goSelectImages[nSelectIndex].SetActive(true);
            }
        }

        else if (keys.CompareTo("M") == 0)
        {
            // "M" only closes an open menu; with the menu closed it does nothing beyond the sound.
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            //버튼이 눌려져 있을 경우(클릭시 사운드)
            //버튼이 껐다 켜졌다하는 애니메이션 처리
            if (isMenuOn)
            {
                animMenuButton.Play("MenuButton_Back", -1, 0);
                isMenuOn = !isMenuOn;
            }
            else
            {
                return;
            }
        }

        //시간 빼기 기능
        else if (keys.CompareTo("SM") == 0)
        {
            // "SM" ends the round at once with "End", stopping both timers first.
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

            Singleton<BoxTimer>.Instance.StopBoxTimer();
            Singleton<MHTime>.Instance.StopCount();
            m_sNotifyMessage = "End";
            //슈팅 종료 호출
            StartCoroutine(RoundEnd());
        }

        else if (keys.CompareTo("L") == 0)
        {
            // "L" and "R" move the selection, and SelectButton ignores them while the menu is
            // closed.
            SelectButton(false);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
        }
        else if (keys.CompareTo("R") == 0)
        {
            SelectButton(true);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
        }
    }

    /// <summary>
    /// Returns the result code: 0 while running, 2 after the final result, 3 from BackButtonAction
    /// and 4 when CP is chosen.
    /// </summary>
    public int Proc()
    {
        return m_nRet;
    }

    internal void HideMenuButton()
    {
        animMenuButton.gameObject.SetActive(false);
    }

    //Shoot 페이지 -> CP 페이지(Clear)
    private void ClearButtonAction()
    {
        // Resets the button animation and ends the round with "End"; RoundEnd handles isMenuOn.
        animMenuButton.Play("MenuButton_Default");

        Singleton<MHTime>.Instance.StopCount();
        m_sNotifyMessage = "End";
        //슈팅 종료 호출
        StartCoroutine(RoundEnd());
    }

    /// <summary>
    /// Closes the menu and sets code 3 for the poller of Proc.
    /// </summary>
    private IEnumerator BackButtonAction()
    {
        animMenuButton.Play("MenuButton_Default");
        isMenuOn = false;

        m_nRet = 3;

        yield return null;
    }

    //선택 이미지 모두 off
    private void AllUnSelectImage()
    {
        for (int i = 0; i < m_goSelectImages.Length; i++)
        {
            m_goSelectImages[i].SetActive(false);
        }
    }

    //n번째 버튼 선택
    private void SelectButton(bool up)
    {
        // Moves the selection between the two buttons, wrapping around: going up from 1 returns to
        // 0, and going down from 0 goes to 1.
        if (!isMenuOn)
            return;

        AllUnSelectImage();

        if (up)
        {
            nSelectIndex++;
            if (nSelectIndex > 1)
            {
                nSelectIndex = 0;
            }
        }
        else
        {
            nSelectIndex--;
            if (nSelectIndex < 0)
            {
                nSelectIndex = 1;
            }
        }

        m_goSelectImages[nSelectIndex].SetActive(true);
    }
}
