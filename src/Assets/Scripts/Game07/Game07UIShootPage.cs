/*
 * Runs a timed shooting game of one or more rounds and turns each shot's screen point into a hit,
 * a miss or a menu action. StartA caches the panel objects and must run before CoStartA.
 * CoStartA's coroutine resets the counters, waits through standby audio and a three-second delay,
 * sends "R\n" to the device and starts the countdown. Each Shooting call hit-tests the point,
 * updates the counters in Game07DataPlayer, places a marker and starts RoundEnd when the round's
 * shot limit is reached. RoundEnd either shows the next target or finishes, and the caller polls
 * Proc for the result.
 */
using Newtonsoft.Json.Bson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Game07UIShootPage : Singleton<Game07UIShootPage>
{
    public GameObject m_goShootPanel { get; private set; }
    private GameObject m_goBulletList;
    private GameObject m_goTarget;

    private GameObject m_goBulletPrefab;
    private GameObject m_goBulletCountUI;

    private RectTransform m_tfCanvas;

    private Text m_textBulletCount;

    /// <summary>
    /// Notice shown when the game finishes. Clear and SM set it to End, and the end of StartGame
    /// sets it back to GoodShoot.
    /// </summary>
    private string m_sNotifyMessage = "GoodShoot";
    /// <summary>
    /// True while shots are accepted. RoundEnd clears it; NextRoundTargetShow and the end of
    /// StartGame set it.
    /// </summary>
    public bool m_bIsRound;
    public System.DateTime m_tStartTime;
    public bool m_bTimeOut;
    public int m_nNumberOfBulletFar;
    /// <summary>
    /// Current round. It picks the target child and the per-round settings. m_nRoundMaxIndex is the
    /// last valid index, so a game has m_nRoundMaxIndex + 1 rounds.
    /// </summary>
    public int m_nRoundIndex;
    public int m_nRoundMaxIndex;

    private MovedHitEFF movedText;
    private int m_nRet = 0;

    /// <summary>
    /// Whether the menu buttons are spread out. It flips together with each spread or back
    /// animation.
    /// </summary>
    private bool isMenuOn;
    private Animator animMenuButton;
    private Transform transformMenuButton;

    /// <summary>
    /// Select markers for the Clear button at index 0 and the CP button at index 1, indexed by
    /// nSelectIndex.
    /// </summary>
    private GameObject[] m_goSelectImages;

    private int nSelectIndex;

    /// <summary>
    /// Shots that hit the menu button. This is subtracted from the number written on markers, so
    /// those shots are not counted in the numbering.
    /// </summary>
    private int nMenuHitCount;

    public void StartA()
    {
        m_goShootPanel = GameObject.Find("PlayerUI").transform.Find("ShootPanel").gameObject;

        Transform _tf = m_goShootPanel.transform;

        m_goBulletList = _tf.Find("BulletList").gameObject;
        m_goTarget = _tf.Find("Target").gameObject;

        m_goBulletCountUI = _tf.Find("BulletCountUI").gameObject;

        m_textBulletCount = m_goBulletCountUI.GetComponentInChildren<Text>();

        m_goBulletPrefab = Resources.Load<GameObject>("Prefab/Bullet");

        m_tfCanvas = GameObject.Find("Canvas").GetComponent<RectTransform>();

        movedText = _tf.Find("HIT").GetComponent<MovedHitEFF>();
        movedText.StartA();

        ReSize();

        animMenuButton = m_goShootPanel.transform.Find("Menu Buttons").GetComponent<Animator>();

        transformMenuButton = m_goShootPanel.transform.Find("Menu Buttons/Menu Button");

        m_goSelectImages = new GameObject[2]{transformMenuButton.Find("Clear Button/Clear Select Image").gameObject,
                                            transformMenuButton.Find("CP Button/CP Select Image").gameObject};


    }

    /// <summary>
    /// 조준점 크기 재설정
    /// </summary>
    private void ReSize()
    {
        int nSize =SingletonA<Config>.Instance.GetValueInt("nMoSize");
        // Scale is shotpointsize × 0.02 × 32 / nMoSize. For example, shotpointsize 50 gives 1.0
        // with nMoSize 32 and 0.5 with nMoSize 64. It changes the loaded prefab, so every marker
        // created afterwards takes this size.
        float fMultiplier = 32f/nSize;
        float fSize = SingletonA<Config>.Instance.GetValueInt("shotpointsize")*0.02f*fMultiplier;
        m_goBulletPrefab.transform.localScale = new Vector3(fSize,fSize,fSize);
    }

    private IEnumerator BulletDestroy()
    {
        if (m_goBulletList.transform.childCount > 0)
        {
            GameObjectManager.AllChildDestroy(m_goBulletList);
        }
        yield return null;
    }

    /// <summary>
    /// After the delay, hides the marker at position number minus 1. The number is clamped to the
    /// current shot count, which shrinks to the new round's count if a round ended meanwhile.
    /// </summary>
    public IEnumerator DisableBulletByTime(float time, float fNowBulletNumber)
    {
        yield return new WaitForSeconds(time);
        if (fNowBulletNumber > Game07DataPlayer.fBulletCount)
        {
            fNowBulletNumber = Game07DataPlayer.fBulletCount;
        }
        if (m_goBulletList.transform.childCount > 0)
        {
            m_goBulletList.transform.GetChild((int)fNowBulletNumber - 1).gameObject.SetActive(false);
        }

        yield return null;
    }

    /// <summary>
    /// Starts timing a new round and clears the per-round counters. Round results must be added to
    /// the totals before this, as RoundEnd does.
    /// </summary>
    private void DataReset()
    {
        Game07DataPlayer.tStartTime = m_tStartTime = System.DateTime.Now;
        m_bTimeOut = false;

        Game07DataPlayer.ResetNowData();
    }

    /// <summary>
    /// Any type other than HitB, including MissA, plays the MissB sound.
    /// </summary>
    private void ShootSound(string sType)
    {
        if (sType.Equals("HitB"))
        {

            SingletonA<AudioPlayer>.Instance.Play("HitB", "HitB1", false); 
        }
        else
        {

            SingletonA<AudioPlayer>.Instance.Play("MissB", "MissB1", false);
        }


    }

    public void SetRet(int nRet)
    {
        m_nRet = nRet;
    }

    public void SetBulletCountUIActive(bool bActive)
    {
        m_goBulletCountUI.SetActive(bActive);
    }

    public bool GetActive()
    {
        return m_goShootPanel.activeSelf;
    }

    public void SetActive(bool bIsActive)
    {
        m_goShootPanel.SetActive(bIsActive);
    }

    public void Close()
    {
        m_nRet = 0;
        SingletonA<Game07UINotifyPage>.Instance.SetActive(false);
        SetActive(false);
    }

    public void CoStartA()
    {
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Counters, result data and old markers are cleared and only the first target is shown before
    /// the panel appears. m_bIsRound is set only at the very end, after the countdown has started.
    /// </summary>
    private IEnumerator StartGame()
    {
        m_nRet = 0;
        m_nNumberOfBulletFar = 0;
        m_nRoundIndex = 0;
        m_bTimeOut = false;

        isMenuOn = false;

        nMenuHitCount = 0;
    

        animMenuButton.gameObject.SetActive(true);

        Game07DataUtil.m_listPushData.Clear();
        Game07DataPlayer.ResetTotalData();
        Singleton<Game07UIResultPage>.Instance.ResultReset();

        GameObject goCurRoundTarget = m_goTarget.transform.GetChild(m_nRoundIndex).gameObject;
        GameObjectManager.ChildDisable(m_goTarget, goCurRoundTarget.name);

        SetActive(true);
        BulletNumberUIUpdate();
        // Stays hidden until the first accepted shot, which Shooting shows.
        SetBulletCountUIActive(false);
        StartCoroutine(BulletDestroy());
        SingletonA<Game07UINotifyPage>.Instance.SetActive(true);
        SingletonA<Game07UINotifyPage>.Instance.SetNotifyText("StandBy");

        Singleton<BoxTimer>.Instance.StartBoxTimer(true);

        SingletonA<AudioPlayer>.Instance.Play("Etc", "standby");
        // The do-while always waits at least one frame before checking the audio.
        do
        {
            yield return null;
        } while (SingletonA<AudioPlayer>.Instance.IsPlaying("Etc", "Ready"));

        yield return new WaitForSeconds(3.0f);

        SingletonA<Game07UINotifyPage>.Instance.SetActive(false);

        SingletonA<AudioPlayer>.Instance.Play("Etc", "Beep");
        Singleton<BoxTimer>.Instance.SetRunLock(false);
        Singleton<BoxTimer>.Instance.ChangeColor();
        // The start signal goes through the serial interface on other platforms and through the
        // native UART on Android.
        if (Application.platform != RuntimePlatform.Android)
        {
            Singleton<MHSerialInterface>.Instance.SendData(1, "R\n");
        }
        else
        {
            Singleton<NativeInternaluart>.Instance.SendData("R\n");
        }

        SingletonA<AudioPlayer>.Instance.Play("Etc", "Beep");

        // nLimitTime is in seconds. Times 1000 gives milliseconds, which ChangeTimeArray splits
        // into the three values CountSet takes.
        int[] _arTime = MHTime.ChangeTimeArray(SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000);
        Singleton<MHTime>.Instance.CountSet(0, _arTime[0], _arTime[1], _arTime[2]);
        Game07DataPlayer.tStartTime = m_tStartTime = System.DateTime.Now;
        m_bIsRound = true;

        m_sNotifyMessage = "GoodShoot";
    }



    // 외부 혹은 키입력에 의해서 슛을 호출할 경우
    public string Shooting(float fPointX, float fPointY, bool show)
    {
        // A shot is ignored unless the box timer is in its up view and not run-locked. An accepted
        // shot stops the box timer.
        if (Singleton<BoxTimer>.Instance.IsUpView() && !Singleton<BoxTimer>.Instance.GetRunLock())
        {
            Singleton<BoxTimer>.Instance.StopBoxTimer();
        }
        else
        {
            return "";
        }
        if (!m_goBulletCountUI.activeSelf)
        {
            SetBulletCountUIActive(true);
        }

        if (!m_bIsRound)
        {
            return "";
        }

        GameObject[] _goHitObjects = GameObjectManager.GetClickedObjects2D(new Vector2(fPointX, fPointY), Camera.main);

        // Canvas units per screen pixel, used to place markers.
        float fCanvasScale = m_tfCanvas.rect.width / Screen.width;

        // Every shot past the gates counts here, including menu hits and shots with show false.
        Game07DataPlayer.fBulletCount++;

        Text _textCount = null;

        // Markers exist only for shown shots, so the index skips hidden shots counted earlier. For
        // example, after 2 shown and 1 hidden shot, a shown fourth shot gets 4 - 1 - 1 = 2, the
        // third marker.
        int _nBulletIndex = (int)Game07DataPlayer.fBulletCount - 1 - (int)Game07DataPlayer.fMouseBulletCount; //현재 bullet 인덱스

        if (show)
        {
            // Converts the screen point to an offset from the canvas centre. With a 1920-pixel
            // screen and a 1280-unit canvas, x 1440 becomes (1440 - 960) × 0.667 ≈ 320.
            GameObjectManager.CreateGameObject(m_goBulletList, m_goBulletPrefab,
                new Vector2((fPointX - Screen.width / 2) * fCanvasScale, (fPointY - Screen.height / 2) * fCanvasScale));

            // 빨리 사라지기
            if (SingletonA<Setting>.Instance.GetValueBool("bIsSoonBullet", m_nRoundIndex))
            {
                StartCoroutine(DisableBulletByTime(SingletonA<Setting>.Instance.GetValueFloat("fSoonBulletTime"), Game07DataPlayer.fBulletCount));
            }
            _textCount = m_goBulletList.transform.GetChild(_nBulletIndex).transform.Find("Count Text").GetComponent<Text>();
        } else
        {
            Game07DataPlayer.fMouseBulletCount++;
        }
        string _sSound = "";
        bool _bIsHit = false;
        // Any shot while the menu is spread folds it first. A shot on the menu button below then
        // spreads it again, since isMenuOn is false by then.
        if(isMenuOn)
        {
            animMenuButton.Play("MenuButton_Back",-1,0);
            isMenuOn = !isMenuOn;
        }
        if (_goHitObjects == null)
        {
            // 빗나간 경우
            Game07DataPlayer.fMissBullet++;
            Game07DataPlayer.bIsHit = false;
            if (show)
            {
                _textCount.text = (Game07DataPlayer.fBulletCount-nMenuHitCount).ToString();
                _textCount.color = Game07DataUtil.HexToColor("79C12FFF");
            }
            _sSound = "MissB";
            _bIsHit = false;
        }
        else
        {
            bool _bMissCounted = false;
            // Walks the hit objects from last to first and stops at the first menu button, Clear,
            // CP or target plate. Other objects add at most one miss. A target plate found later
            // in the walk still adds a hit and replaces the sound.
            for (int _n = _goHitObjects.Length - 1; _n > -1; _n--)
            {
                GameObject _goHit = _goHitObjects[_n];
                // Menu button, Clear and CP hits leave _sSound empty. The method then returns
                // before the result data, the count label and the limit check, although
                // fBulletCount was already raised.
                if (_goHit.name.Contains("Menu Button"))  // Menu Button
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                    nMenuHitCount++;
                    if (!isMenuOn)
                    {
                        animMenuButton.Play("MenuButton_Spread", -1, 0);
                    }
                    isMenuOn = !isMenuOn;
                    AllUnSelectImage();
                    nSelectIndex = 0;
                    m_goSelectImages[nSelectIndex].SetActive(true);
                    break;
                }
                else if (_goHit.name.Contains("Clear"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                    AllUnSelectImage();
                    nSelectIndex = 0;
                    m_goSelectImages[nSelectIndex].SetActive(true);
                    ClearButtonAction();
                    break;
                }
                else if (_goHit.name.Contains("CP")) // CP) 클리어버튼 과 CP 버튼만 예외처리한 이유는 아래 소리처리때문
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                    AllUnSelectImage();
                    nSelectIndex = 1;
                    m_goSelectImages[nSelectIndex].SetActive(true);
                    m_nRet = 4;
                    break;
                }
                else if (_goHit.name.Contains("TargetPlate"))
                {
                    // 명중
                    Game07DataPlayer.fHitBullet++;
                    Game07DataPlayer.bIsHit = true;
                    if (show)
                    {
                        _textCount.text = (Game07DataPlayer.fBulletCount-nMenuHitCount).ToString();
                    }
                    _sSound = "HitB";
                    _bIsHit = true;
                    break;
                }
                else
                {
                    if (_bMissCounted)
                    {
                        continue;
                    }
                    _bMissCounted = true;
                    // 빗나간 경우
                    Game07DataPlayer.fMissBullet++;
                    Game07DataPlayer.bIsHit = false;
                    if (show)
                    {
                        _textCount.text = (Game07DataPlayer.fBulletCount - nMenuHitCount).ToString();
                        _textCount.color = Game07DataUtil.HexToColor("79C12FFF");
                    }
                    _sSound = "MissA";
                    _bIsHit = false;
                }
            }
        }

        if (show)
        {
            if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
            {
                movedText.StartMovingText(fPointX, fPointY, _bIsHit, m_bIsRound);
            }
        }
        if (_sSound.Equals(""))
        {
            return _sSound;
        }
        // The shot is recorded before the limit check, so the last shot of a round is included in
        // the results.
        Singleton<Game07UIResultPage>.Instance.AddResultData();
        BulletNumberUIUpdate();
        CheckUsedUpAllBullet();
        if (show)
        {
            ShootSound(_sSound);
        }
        return _sSound;
    }

    /// <summary>
    /// Shows remaining and limit for the current round. It counts every shot when bIsToBulletUsed
    /// is set for the round and only hits otherwise; a limit of 10 with 3 counted gives "7   /
    /// 10".
    /// </summary>
    private void BulletNumberUIUpdate()
    {
        float _fUsedBulletCount = 0.0f;
        if (m_textBulletCount == null)
        {
            return;
        }
        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            _fUsedBulletCount = Game07DataPlayer.fBulletCount;
        }
        else
        {
            _fUsedBulletCount = Game07DataPlayer.fHitBullet;
        }

        m_textBulletCount.text = (SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) - _fUsedBulletCount) + "   /   " + SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex);
    }

    /// <summary>
    /// Starts RoundEnd once the used count reaches the round's limit, unless m_bTimeOut is set, and
    /// returns whether it did.
    /// </summary>
    private bool CheckUsedUpAllBullet()
    {
        int _nUsedBulletCount = 0;
        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            _nUsedBulletCount = (int)Game07DataPlayer.fBulletCount;
        }
        else
        {
            _nUsedBulletCount = (int)Game07DataPlayer.fHitBullet;
        }

        if (SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) <= _nUsedBulletCount && !m_bTimeOut)
        {
            StartCoroutine(RoundEnd());
            return true;
        }
        return false;
    }

    private IEnumerator RoundEnd()
    {
        m_bIsRound = false; // 반응 막기
        // Stopwatch time in milliseconds, replaced by the full limit when the round timed out.
        float _fTime = Singleton<MHTime>.Instance.GetStopWatchElapsed();
        if (m_bTimeOut) // 시간이 다 되어서 끝나야할 상황이라면
        {
            _fTime = SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000f;

        }
        // Total time is overwritten each round, while the shot counters accumulate.
        Game07DataPlayer.fTotalTime = _fTime;
        Game07DataPlayer.fTotalHitBullet += Game07DataPlayer.fHitBullet;
        Game07DataPlayer.fTotalMissBullet += Game07DataPlayer.fMissBullet;
        Game07DataPlayer.fTotalBulletCount += Game07DataPlayer.fBulletCount;

        DataReset();

        m_nRoundIndex++;

        // With m_nRoundMaxIndex 1, the first round end gives index 1 and opens that round. The
        // second gives 2 and goes on to finish the game.
        if (m_nRoundMaxIndex >= m_nRoundIndex) // 아직 라운드가 남았다면
        {
            NextRoundTargetShow();
            yield break;
        }

        // Clamped back to the last valid round after the game finishes.
        m_nRoundIndex = m_nRoundMaxIndex;
        SingletonA<Game07UINotifyPage>.Instance.SetNotifyText(m_sNotifyMessage);
        SingletonA<Game07UINotifyPage>.Instance.SetActive(true);
        yield return new WaitForSeconds(2f);
        Singleton<BoxTimer>.Instance.SetUpView(false);
        // Result 2, set after the two-second notice, tells the caller the game is over.
        m_nRet = 2;
    }

    /// <summary>
    /// Swaps the previous round's target for the current one, restarts the countdown and refreshes
    /// the counter for the new round's limit.
    /// </summary>
    private void NextRoundTargetShow()
    {
        m_bIsRound = true;
        GameObject goPrevRoundTarget = m_goTarget.transform.GetChild(m_nRoundIndex - 1).gameObject;
        GameObject goCurRoundTarget = m_goTarget.transform.GetChild(m_nRoundIndex).gameObject;

        goPrevRoundTarget.SetActive(false);
        goCurRoundTarget.SetActive(true);

        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            m_nNumberOfBulletFar += (int)Game07DataPlayer.fBulletCount;
        }
        else
        {
            m_nNumberOfBulletFar += (int)Game07DataPlayer.fHitBullet;
        }

        Singleton<MHTime>.Instance.CountSet(0, 0, 0, SingletonA<Setting>.Instance.GetValueInt("nLimitTime"));
        SingletonA<Game07UINotifyPage>.Instance.SetActive(false);
        BulletNumberUIUpdate();
    }

    /// <summary>
    /// Keys are ignored while the box timer is run-locked, while a notice is shown, or while the
    /// panel is inactive with a result already set. S spreads the menu or activates the selected
    /// button, M folds it, SM ends the round, and L and R move between Clear and CP.
    /// </summary>
    public void OnKeypadBegan(string keys)
    {
        if(Singleton<BoxTimer>.Instance.GetRunLock())
        {
            return;
        }

        if(!m_goShootPanel.activeInHierarchy && m_nRet != 0)
        {
            return;
        }
        if (SingletonA<Game07UINotifyPage>.Instance.GetActive())
        {
            return;
        }
        if (keys.CompareTo("S") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");

            // With the menu spread, S on index 0 ends the round like the Clear button, and on
            // index 1 sets result 4.
            if(isMenuOn)
            {
                if (nSelectIndex == 0)
                {
                    ClearButtonAction();
                }
                else if(nSelectIndex == 1)
                {
                    m_nRet = 4;
                }
            }else
            {
                animMenuButton.Play("MenuButton_Spread", -1, 0);
                isMenuOn = !isMenuOn;
                nSelectIndex = 0;
                AllUnSelectImage();
                m_goSelectImages[nSelectIndex].SetActive(true);
            }

        }
        else if (keys.CompareTo("M") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            
            if(isMenuOn)
            {
                animMenuButton.Play("MenuButton_Back", -1, 0);
                isMenuOn = !isMenuOn;
            }
            return;
        }
        else if (keys.CompareTo("SM") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            
            Singleton<BoxTimer>.Instance.StopBoxTimer();
            Singleton<MHTime>.Instance.StopCount();
            m_sNotifyMessage = "End";
            StartCoroutine(RoundEnd());
            return;
        }
        else if(keys.CompareTo("L") == 0)
        {

            SelectButton(false);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
            return;
        }else if(keys.CompareTo("R") ==0)
        {
            SelectButton(true);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
            return;
        }
    }


    /// <summary>
    /// Result codes: 0 running, 2 game over, 3 back, 4 CP. StartGame and Close reset it to 0, and
    /// SetRet lets the caller set it.
    /// </summary>
    public int Proc()
    {
        return m_nRet;
    }

    internal void HideMenuButton()
    {
        animMenuButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends the round the way SM does, and also resets the menu animation. RoundEnd then shows the
    /// End message if this was the last round.
    /// </summary>
    private void ClearButtonAction()
    {
        Singleton<BoxTimer>.Instance.StopBoxTimer();
        animMenuButton.Play("MenuButton_Default");
        Singleton<MHTime>.Instance.StopCount();
        m_sNotifyMessage = "End";
        StartCoroutine(RoundEnd());
    }

    /// <summary>
    /// Resets the menu to its default state and sets result 3 for Proc.
    /// </summary>
    private IEnumerator BackButtonAction()
    {
        animMenuButton.Play("MenuButton_Default");
        isMenuOn = false;
        m_nRet = 3;
        yield return null;
    }


    private void AllUnSelectImage()
    {
        for(int n=0;n<m_goSelectImages.Length;n++)
        {
            m_goSelectImages[n].SetActive(false);
        }
    }

    /// <summary>
    /// Moves the select marker between the two buttons with wraparound, and only while the menu is
    /// spread.
    /// </summary>
    private void SelectButton(bool up)
    {
        if(!isMenuOn)       // 메뉴를 펼치지 않았을 경우
        {
            return;
        }
        AllUnSelectImage();
        if(up)
        {
            nSelectIndex++;
            if(nSelectIndex>1)
            {
                nSelectIndex = 0;
            }
        }else
        {
            nSelectIndex--;
            if(nSelectIndex<0)
            {
                nSelectIndex = 1;
            }
        }
        m_goSelectImages[nSelectIndex].SetActive(true);
    }
}
