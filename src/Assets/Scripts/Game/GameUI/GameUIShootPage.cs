/*
 * Runs a timed shooting round in which the player must hit, in order, the blocks of a 4x3 grid
 * that carry the letters of a mission word. StartA must run once first: it finds the scene
 * objects, loads the sprites, builds the 12 blocks and 9 mission slots, and starts the
 * LimitOverCheck loop that advances the timer while m_bIsRound is set. CoStartA then resets all
 * state, shows a standby notice and opens the round, after which Shooting classifies each shot by
 * the object it touched and updates the shared GameDataPlayer counters. A win, a lost round, a
 * timeout or a clear from the menu or keypad goes through RoundEnd, which records totals, queues a
 * result row and sets the value that Proc reports to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class GameUIShootPage : Singleton<GameUIShootPage>
{
    private GameObject m_goShootPanel;
    private GameObject m_goBulletList;
    private GameObject m_goTarget;
    private GameObject m_goMissionUI;
    private GameObject m_goBulletPrefab;
    private GameObject m_goBlockPrefab;
    private GameObject m_goMissionUIPrefab;
    private RectTransform m_tfCanvas;

    /// <summary>
    /// Holds the shuffled grid positions 0-11 that decide which blocks carry mission letters;
    /// queueBlockIndex holds the shuffled sprite indices 1-12 for block faces.
    /// </summary>
    private Queue<int> queueTargetIndex;
    private Queue<int> queueBlockIndex;


    private Text m_textBulletCount;
    /// <summary>
    /// Five digit slots, filled in reverse child order by StartA so that index 0 shows the last
    /// digit of the timer string.
    /// </summary>
    private Text[] m_timerTexts;

    private Transform m_transTargetRoot;
    private Transform m_transMissionRoot;


    // 게임 패널에 필요한것들
    private PrefabMissionBlock[] prefabMissionBlocks;
    /// <summary>
    /// Nine slots, one per character of the mission word; a longer word would overrun this array.
    /// </summary>
    private PrefabMissionChar[] prefabMissionChars;
    /// <summary>
    /// Index 0 is the face given to hit and wrong blocks, and 1-12 are normal faces; in
    /// m_charSprites, 0-25 follow the letters A-Z and 26 is the sprite for '*'.
    /// </summary>
    private Sprite[] m_blockSprites;
    private Sprite[] m_charSprites;
    private Sprite m_missionCharSprite;

    /// <summary>
    /// Number of hits needed to win, set in UIReset to the mission word length.
    /// </summary>
    private int nMissionHitCount;

    /// <summary>
    /// Gates both Shooting and the per-frame timer work; RoundEnd clears it exactly once per round.
    /// </summary>
    public bool m_bIsRound { get; private set; }
    /// <summary>
    /// Set only by LimitOverCheck; it blocks the bullet-limit win and loss checks and switches
    /// RoundEnd to recording the full time limit.
    /// </summary>
    private bool m_bTimeOut;

    // 점수(표)를 받기 위해 필요
    private int m_nPoint;
    private int m_nNumberOfBulletFar;
    /// <summary>
    /// Used as the per-round key for Setting lookups and reset to 0 by StartGame.
    /// </summary>
    private int m_nRoundIndex;
    private int m_nRoundMaxIndex;
    /// <summary>
    /// Read by the caller through Proc: 0 while playing, 2 after RoundEnd, 4 after the CP choice, 3
    /// from BackButtonAction.
    /// </summary>
    private int m_nRet;

    /// <summary>
    /// Rebuilt on every ShuffleIndex call, so it always holds the latest shuffle.
    /// </summary>
    private int[] _nArrayDefaultIndex; // PrefabMissionBlock.cs에서 활용하려고
    /// <summary>
    /// Limit in milliseconds, e.g. an nLimitTime of 60 gives 60000.
    /// </summary>
    private int limitTime { get; set; }

    private Color m_color;
    /// <summary>
    /// Tint given to a mission block that was shot out of order.
    /// </summary>
    private Color m_colorFail;

    // 버튼 모드 추가 2021-01-14
    private bool isMenuOn;
    private Animator animMenuButton;
    private Transform transformMenuButton;

    /// <summary>
    /// Highlights for the Clear choice (index 0) and the CP choice (index 1); nSelectIndex picks
    /// the one that is shown.
    /// </summary>
    private GameObject[] m_goSelectImages;
    private int nSelectIndex;

    /// <summary>
    /// Shots that landed on the Menu Button; they are subtracted from the shot count in the
    /// display, the limit checks and the totals, so menu clicks do not cost bullets.
    /// </summary>
    private int nMenuHitCount;

    private float fTimeSandglass;
    private Transform transformSandglass;

    /// <summary>
    /// Message that RoundEnd shows on the notify page, set by whichever path ends the round.
    /// </summary>
    private string m_sNotifyMessage = "";
    private string strMission;

    public void StartA()
    {
        // Needs scene objects named PlayerUI and Canvas, and the child paths below, to exist when
        // this runs.
        Transform canvasTransform      = GameObject.Find("PlayerUI").transform;
        m_goShootPanel                 = canvasTransform.Find("ShootPanel").gameObject;
        Transform transformShootPanel  = m_goShootPanel.transform;
        m_goBulletList                 = transformShootPanel.Find("BulletList").gameObject;
        m_goTarget                     = transformShootPanel.Find("Target").gameObject;
        m_goMissionUI                  = transformShootPanel.Find("MissionBoxUI").gameObject;
        m_textBulletCount              = transformShootPanel.Find("ShootCountUI/Text").GetComponent<Text>();
        m_goBulletPrefab               = Resources.Load<GameObject>("Prefab/Bullet");
        m_goBlockPrefab                = Resources.Load<GameObject>("Prefab/PrefabBlock");
        m_goMissionUIPrefab            = Resources.Load<GameObject>("Prefab/PrefabMissionChar");
        m_tfCanvas                     = GameObject.Find("Canvas").GetComponent<RectTransform>();

        // Classic 등과 같은 테스트에는 TargetShuffle이 없으므로
        // Awake() 시 queueTargetIndex가 null로 초기화되지 않도록 Awake()가 아닌 여기로
        queueTargetIndex = new Queue<int>();
        queueBlockIndex = new Queue<int>();

        
        m_transTargetRoot = transformShootPanel.Find("Target");
        m_transMissionRoot = transformShootPanel.Find("MissionBoxUI");

        // 2021-02-23 수정 Orange 컬러 코드를 f0821aFF로
        m_color = GameDataUtil.HexToColor("f0821aFF");
        m_colorFail = GameDataUtil.HexToColor("FF0048FF");



        // UI를 미리 그려놓기 위함
        prefabMissionBlocks = new PrefabMissionBlock[12];
        // Sizes match the 12-block grid and the 9-character mission word built below.
        prefabMissionChars = new PrefabMissionChar[9];
        m_timerTexts = new Text[5];

        #region 타이머 UI 만들기
        for (int i = 0; i < m_timerTexts.Length; i++)
        {
            // GetChild(4 - i) reverses the order: i = 0 takes child 4 and i = 4 takes child 0,
            // which matches the reversed string that SetTimerUI writes.
            m_timerTexts[i] = transformShootPanel.Find("TimerUI/TimerCount").GetChild(4 - i).GetComponent<Text>();
        }
        #endregion
        #region 미션 블럭 UI 만들기
        // Thirteen sprites, block_00 through block_12.
        m_blockSprites = new Sprite[13];

        for (int i = 0; i < m_blockSprites.Length; i++)
        {
            // The D2 format pads the number, e.g. i = 7 loads block_07.
            m_blockSprites[i] = Resources.Load<Sprite>($"Image/Game/Block/block_{i:D2}");
        }
        m_charSprites = new Sprite[27];

        for (int i = 0; i < m_charSprites.Length; i++)
        {
            // Twenty-seven sprites, char_00 through char_26, used as letter and star faces.
            m_charSprites[i] = Resources.Load<Sprite>($"Image/Game/Char/char_{i:D2}");
        }
        
        m_missionCharSprite = Resources.Load<Sprite>($"Image/Game/Mission/mission_char_0");


        for (int i = 0; i < 12; i++)
        {
            GameObject l_goMissionBlock = Instantiate(m_goBlockPrefab, m_transTargetRoot);
            // Three columns 325 apart and four rows 303 apart; e.g. i = 5 gives column 2 (x = 325)
            // and row 1 (y = 98), and the rows land at y = 401, 98, -205 and -508.
            Vector3 l_v3MissionBlock = new Vector3((-325f + (i % 3) * 325f), 401 - ((i / 3) * 303), 0); // -325f + 325f * (i % 3) 401 - 303f * (i / 3)
            l_goMissionBlock.transform.localPosition = l_v3MissionBlock;
            // GetMissionTarget parses the number back out of this name, so the PrefabBlock_{i}
            // format must stay.
            l_goMissionBlock.name = string.Format($"PrefabBlock_{i}");
            prefabMissionBlocks[i] = l_goMissionBlock.AddComponent<PrefabMissionBlock>();                                                //assest에 추가된 별도의 스크립트 컴포 추가
            prefabMissionBlocks[i].UISetup();

            // Next(1, 12) yields 1 to 11, so the first faces come from sprites 1-11; UIReset
            // replaces them at each round start.
            int nBlockIndex = new System.Random((int)System.DateTime.Now.Ticks + 1).Next(1, 12);
            prefabMissionBlocks[i].SetBlockImage(m_blockSprites[nBlockIndex]);
        }
        for (int i = 0; i < 9; i++)
        {
            GameObject l_goMissionChar = Instantiate(m_goMissionUIPrefab, m_transMissionRoot);
            prefabMissionChars[i] = l_goMissionChar.AddComponent<PrefabMissionChar>();
            prefabMissionChars[i].UISetup();
        }

        #endregion


        // Scales the bullet prefab before any bullet hole is spawned from it.
        ReSize();
        // The timer loop is started once here and keeps running for the life of this component.
        StartCoroutine(LimitOverCheck());

        animMenuButton = transformShootPanel.Find("Buttons").GetComponent<Animator>();
        transformMenuButton = m_goShootPanel.transform.Find("Buttons/Menu Button");

        // Select Image
        m_goSelectImages = new GameObject[2];
        m_goSelectImages[0] = transformMenuButton.Find("Clear Button/Clear Select Image").gameObject;
        m_goSelectImages[1] = transformMenuButton.Find("CP Button/CP Select Image").gameObject;

        // 모래시계
        transformSandglass = transformShootPanel.Find("TimerUI/Sandglass Image");

        /// Android Adjust UI
        transformShootPanel.localPosition = Vector3.zero;
    }

    private void ReSize()
    {
        // 탄삽 180712 mouse_size (21을 32로 수정)
        int mouse_size = SingletonA<Config>.Instance.GetValueInt("nMoSize");
        // Scale is inverse to the configured mouse size, e.g. nMoSize 16 gives a ratio of 2.
        float fSizeRatio = 32f / mouse_size;

        // 탄삽 180712 weapon size
        float fShotPointSize = SingletonA<Config>.Instance.GetValueInt("shotpointsize") * 0.02f * fSizeRatio;

        // Example: shotpointsize 50 with a ratio of 2 gives 50 * 0.02 * 2 = 2 on every axis.
        m_goBulletPrefab.transform.localScale = new Vector3(fShotPointSize, fShotPointSize, fShotPointSize);
    }


    // 총알자국 표시하고 싶지 않을 때 확장성을 위해 함수로 묶어놓은 것, 총알 개수 적을 시 총알 구멍이 중복되서 보이는 문제?
    private void BulletAnimHide()
    {
        Transform parent = m_goBulletList.transform;

        // Walks the bullet holes from last to first and calls Hide where a PrefabBulletAnim
        // exists; with one hole or none it returns without hiding anything.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            if (parent.childCount - 1 > 0)
            {
             if (parent.GetChild(i).GetComponentInChildren<PrefabBulletAnim>())
              {
                  parent.GetChild(i).GetComponentInChildren<PrefabBulletAnim>().Hide();
              }
             
            }
            else
            {
              return;
            }
        }
    }

    private IEnumerator BulletDestroy()
    {
        // Skips the destroy call when no bullet holes were spawned.
        if (m_goBulletList.transform.childCount > 0)
        {
            GameObjectManager.AllChildDestroy(m_goBulletList);
        }

        yield return null;
    }

    /// <summary>
    /// Waits the given time, then hides the hole for shot number fNowBulletNumber (1-based), e.g.
    /// shot 3 hides child 2.
    /// </summary>
    public IEnumerator DisableBulletByTime(float time, float fNowBulletNumber)
    {
        yield return new WaitForSeconds(time);

        // Clamps to the current count in case fewer shots are recorded by the time the wait ends.
        if (fNowBulletNumber > GameDataPlayer.fBulletCount)
        {
            fNowBulletNumber = GameDataPlayer.fBulletCount;
        }

        if (m_goBulletList.transform.childCount > 0)
        {
            m_goBulletList.transform.GetChild((int)fNowBulletNumber - 1).gameObject.SetActive(false);
        }

        yield return null;
    }

    #region Function
    /// <summary>
    /// Clears the per-round state after RoundEnd has already added the round into the totals.
    /// </summary>
    private void DataReset()
    {
        m_bTimeOut = false;
        GameDataPlayer.ResetNowData();
        StartCoroutine(BulletDestroy());
    }


    private void ShootSound(string sType)
    {
        // Only "Hit" and "MissA" make a sound; any other type, such as "Fail", plays nothing here.
        if (sType.Equals("Hit"))
        {
            SingletonA<AudioPlayer>.Instance.Play("Hit", "Hit3", false);
        }
        else if (sType.Equals("MissA"))
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
        }
    }
    #endregion


    #region Inherited Methods
    // 미리 껐다 켤 때 활용할 getter, setter
    public bool GetActive()
    {
        return m_goShootPanel.activeSelf;
    }
    

    /// <summary>
    /// Shows or hides the whole shoot panel, which OnKeypadBegan checks before acting.
    /// </summary>
    public void SetActive(bool bIsActive)
    {
        m_goShootPanel.SetActive(bIsActive);
    }

    public void Close()
    {
        // Hides the notify page together with the panel.
        SingletonA<GameUINotifyPage>.Instance.SetActive(false);
        SetActive(false);
    }


    // 타이머 때문에 한 틱 늦게 활성화
    // 라운드 시작 전 메시지 출력, 시간 초기화 시키기
    public void CoStartA()
    {
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Order matters: state and queues are reset, then the panel is shown and rebuilt, then the
    /// standby notice and sound play, and only then does the timer start and m_bIsRound open the
    /// round.
    /// </summary>
    private IEnumerator StartGame()
    {

        m_nRet = 0;
        m_nNumberOfBulletFar = 0;
        m_nRoundIndex = 0;
        m_bTimeOut = false;

        isMenuOn = false;

        nMissionHitCount = 0;

        nMenuHitCount = 0;

        // Emptying the queues makes UIReset draw from fresh shuffles, so block faces and letter
        // positions do not repeat within a round.
        ClearIndex(queueTargetIndex);
        ClearIndex(queueBlockIndex);

        GameDataPlayer.ResetTotalData();
        GameDataUtil.DataReset();


        SetActive(true);
        // Runs after the queues are cleared, so its draws trigger new shuffles.
        UIReset();

        transformSandglass.localRotation = Quaternion.identity;

        SingletonA<GameUINotifyPage>.Instance.SetActive(true);
        SingletonA<GameUINotifyPage>.Instance.SetNotifyText("StandBy");

        Singleton<BoxTimer>.Instance.StartBoxTimer(false);
        yield return new WaitForSeconds(0.5f);

        SingletonA<AudioPlayer>.Instance.Play("Etc", "standby", false);
        // Waits at least one frame, then holds until the standby sound has finished playing.
        do
        {
            yield return null;
        } while (SingletonA<AudioPlayer>.Instance.IsPlaying("Etc", "standby"));

        yield return new WaitForSeconds(1.5f);

        Singleton<BoxTimer>.Instance.StopBoxTimer();
        SingletonA<GameUINotifyPage>.Instance.SetActive(false);
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Beep", false);
        // The limit in seconds is turned into milliseconds and split into an array whose first
        // three parts go to CountSet.
        int[] l_nTime = MHTime.ChangeTimeArray(SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000);
        Singleton<MHTime>.Instance.CountSet(0, l_nTime[0], l_nTime[1], l_nTime[2]);
        // Set only after standby, so shots fired during the notice return an empty string.
        m_bIsRound = true;

        Singleton<BoxTimer>.Instance.SetUpView(false);
    }

    // 총 쏘는 함수
    public string Shooting(float fPointX, float fPointY, bool show)
    {
        // Outside a round no shot is counted; inside one, an open BoxTimer up-view is closed.
        if (m_bIsRound)
        {
            if (Singleton<BoxTimer>.Instance.IsUpView())
                Singleton<BoxTimer>.Instance.SetUpView(false);
        }
        else
        {
            return "";
        }


        // Hit-tests the raw screen point against 2D colliders with the main camera.
        GameObject l_goTouched = GameObjectManager.GetClickedObject2D(new Vector2(fPointX, fPointY), Camera.main);


        // Every accepted shot increases the count, menu clicks included; nMenuHitCount later
        // cancels those out.
        GameDataPlayer.fBulletCount++;

        Text l_textBulletCount = null;

        // Shots with show false spawn no hole, so they are subtracted to find the new hole's child
        // index, e.g. the fifth shot after one hidden shot gives 5 - 1 - 1 = 3, the fourth hole.
        int l_nBulletIndex = (int)GameDataPlayer.fBulletCount - 1 - (int)GameDataPlayer.fMouseBulletCount;

        if (show)
        {
            // Converts pixels to canvas units around the screen centre, e.g. a canvas 1080 wide on
            // a 1920-pixel screen maps x = 1460 to (1460 - 960) * 0.5625 = 281.25.
            float fFixSize = m_tfCanvas.rect.width / Screen.width;

            GameObjectManager.CreateGameObject(m_goBulletList, m_goBulletPrefab, new Vector2((fPointX - Screen.width / 2) * fFixSize, (fPointY - Screen.height / 2) * fFixSize));
            l_textBulletCount = m_goBulletList.transform.GetChild(l_nBulletIndex).transform.Find("Count Text").GetComponent<Text>();
        }
        else
            GameDataPlayer.fMouseBulletCount++;

        string l_sType = "";
        // Nothing under the point counts as a miss.
        if (l_goTouched == null)
        {
            GameDataPlayer.fMissBullet++;
            l_sType = "MissA";

            if (show)
            {
                l_textBulletCount.color = GameDataUtil.HexToColor(GameDataUtil.TextColor[7]);
                l_textBulletCount.text = (GameDataPlayer.fBulletCount-nMenuHitCount) + "";//소팅된 넘버 표시
            }
        }
        else
        {

            // Names are matched by substring in this order, so the first matching check wins;
            // these menu branches return early, so they skip the bullet display update and never
            // end the round through the limit checks.
            if (l_goTouched.name.Contains("Menu Button"))
            {
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                nMenuHitCount++; // 메뉴 카운트 핏를 이렇게 다음 Ui에 전송해 보기로.
                // 샷 카운트는 증가하나, 차트에 샷 수로 기록되지 않아야됨.

                if (!isMenuOn)
                {
                    animMenuButton.Play("MenuButton_Spread",-1, 0);
                }

                isMenuOn = !isMenuOn;

                AllUnSelectImage();
                nSelectIndex = 0;
                // Opening or closing the menu always resets the highlight to Clear.
                m_goSelectImages[nSelectIndex].SetActive(true);

                return "";
            }
           

            // Clear Button // Clear Button(Singular)
            if (l_goTouched.name.Contains("Clear"))
            {
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                AllUnSelectImage();
                nSelectIndex = 0;
                m_goSelectImages[nSelectIndex].SetActive(true);

                // Choosing Clear ends the round as a failure.
                ClearButtonAction();
                return "";
            }
            // Breaking Point // Breaking Button(Singular)
            if (l_goTouched.name.Contains("CP"))
            {
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                AllUnSelectImage();
                nSelectIndex = 1;
                m_goSelectImages[nSelectIndex].SetActive(true);

                // The CP choice only reports 4 through Proc and does not end the round here.
                m_nRet = 4;
                return "";
            }


            /// 목표가 되는 타겟을 힛한다면 .
            if (l_goTouched.name.Contains("PrefabBlock"))
            {

                // 목표물을 쏘는 순간 메뉴는 닫아준다.
                if (isMenuOn)
                {
                    // Shooting any block closes an open menu.
                    animMenuButton.Play("MenuButton_Back", -1, 0);
                    isMenuOn = !isMenuOn;
                }

                l_sType = GetMissionTarget(l_goTouched.name);

                if (show)
                {
                    l_textBulletCount.text = (GameDataPlayer.fBulletCount-nMenuHitCount) + "";
                }

                // Only this branch adds to fHitBullet, which GetMissionTarget uses as the position
                // of the next expected letter.
                if (l_sType.Equals("Hit"))
                {
                    GameDataPlayer.fHitBullet++;

                }
                else if(l_sType.Equals("Fail"))
                {
                    // A wrong letter plays its own miss sound, because ShootSound ignores "Fail"
                    // further down.
                    ShootSound("MissA");
                    Singleton<MHTime>.Instance.StopCount();
                    GameDataPlayer.bIsFail = true;
                    m_sNotifyMessage = "End";
                    // RoundEnd clears m_bIsRound before its 2.5-second wait, so shots and limit
                    // checks in the meantime cannot end the round a second time.
                    StartCoroutine(RoundEnd(new WaitForSeconds(2.5f)));
                }
                else
                {
                    // A plain block, or a block already hit, counts as a miss.
                    GameDataPlayer.fMissBullet++;
                    l_sType = "MissA";

                    if (show)
                    {
                        l_textBulletCount.color = GameDataUtil.HexToColor(GameDataUtil.TextColor[7]);
                        l_textBulletCount.text = (GameDataPlayer.fBulletCount - nMenuHitCount) + "";

                        // With bIsSoonBullet on for this round, the hole fades after
                        // fSoonBulletTime seconds.
                        if (SingletonA<Setting>.Instance.GetValueBool("bIsSoonBullet", m_nRoundIndex))
                        {
                            StartCoroutine(DisableBulletByTime(SingletonA<Setting>.Instance.GetValueFloat("fSoonBulletTime"), GameDataPlayer.fBulletCount));
                        }
                    }
                }
            }
            else
            {
                // Block도 Hit도 아닐 때
                GameDataPlayer.fMissBullet++;
                l_sType = "MissA";

                if (show)
                {
                    l_textBulletCount.color = GameDataUtil.HexToColor(GameDataUtil.TextColor[7]);
                    l_textBulletCount.text = (GameDataPlayer.fBulletCount - nMenuHitCount) + "";
                }
            }
        }

        // Hit holes are also scheduled to fade when bIsSoonBullet is on.
        if (l_sType.Contains("Hit"))
        {
            if (show && SingletonA<Setting>.Instance.GetValueBool("bIsSoonBullet", m_nRoundIndex))
            {
                StartCoroutine(DisableBulletByTime(SingletonA<Setting>.Instance.GetValueFloat("fSoonBulletTime"), GameDataPlayer.fBulletCount));
            }
        }

        if (show)
        {
            // Sound plays only for shots that were drawn.
            ShootSound(l_sType);
        }

        BulletNumberUIUpdate();
        // Runs after every counted shot, so the shot that finishes the word or uses the last
        // bullet ends the round at once.
        CheckUsedUpAllBullet();

        return l_sType;
    }

    private string GetMissionTarget(string name)
    {
        // Takes the grid index from the object name, e.g. "PrefabBlock_7" gives 7.
        int nIndex = int.Parse(name.Replace("PrefabBlock_", ""));
        PrefabMissionBlock blockTarget = prefabMissionBlocks[nIndex];
        string sType = "";

        // 어렵게 생각할 시 "Miss", "Hit", "Fail"? 쉽게 생각할 시 Miss : 흰 밴드, Hit : 주황 밴드, Fail : 빨간 밴드
        if (!blockTarget.bIsMissionBlock)
        {
            // Miss type
            sType = "Miss";
        }
        else
        {
            // A block that was already hit counts as "Miss", so hitting it again does not advance
            // the word.
            if (!blockTarget.bIsHit) // 이전에 Hit 되지 않는 Block일 때
            {
                // The expected letter is strMission at the current hit count, e.g. with
                // "*GUNPOWER" and 2 hits the next one must be 'U'.
                if (strMission[(int)GameDataPlayer.fHitBullet].Equals(blockTarget.cHitChar)) // hit type
                {
                    blockTarget.OnHit();
                    blockTarget.SetBlockImage(m_blockSprites[0]);
                    sType = "Hit";
                }
                else // fail type
                {
                    // A wrong block gets the hit face tinted with m_colorFail instead of being
                    // marked as hit.
                    blockTarget.SetBlockImage(m_blockSprites[0], m_colorFail);
                    sType = "Fail";
                }
            }
            else
                sType = "Miss";
        }

        return sType;
    }


    private void BulletNumberUIUpdate()
    {
        if (m_textBulletCount == null)
        {
            return;
        }
        // Remaining bullets = limit - shots + menu hits, e.g. 20 - 7 + 1 = 14.
        m_textBulletCount.text = string.Format($"{SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) - GameDataPlayer.fBulletCount + nMenuHitCount}");
        

    }

    // 다 쏘고 났을 떄 탄수가 남으면 패배하므로 여기 처리해줌
    private bool CheckUsedUpAllBullet()
    {

        // Win test: all letters of the word hit, e.g. 9 hits for "*GUNPOWER", while within the
        // limit and before a timeout.
        if ((int)GameDataPlayer.fHitBullet == nMissionHitCount) // 다 쐈으나 그 중에서 Hit된 탄이 Mission에 채우고자 하는 단어만큼
        {
            if (SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) >= (int)GameDataPlayer.fBulletCount- nMenuHitCount && !m_bTimeOut)
            {
                Singleton<MHTime>.Instance.StopCount(); // 타이머 멈추기

                m_sNotifyMessage = "GoodShoot";
                StartCoroutine(RoundEnd());
                return true;
            }
            else
            {
                return false;
            }

        }
        else
        {
            // Loss test: counted shots reach the limit first, e.g. the 12th counted shot with a
            // limit of 12 and fewer than 9 hits; if the last hit comes on the limit shot, the win
            // branch above catches it first.
            if (SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) <= (int)GameDataPlayer.fBulletCount-nMenuHitCount && !m_bTimeOut)
            {
                Singleton<MHTime>.Instance.StopCount(); // 타이머 멈추기
                GameDataPlayer.bIsFail = true;
                m_sNotifyMessage = "End";
                StartCoroutine(RoundEnd());
                return true;
            }

            return false;
        }

    }

#endregion

#region Actions
private IEnumerator LimitOverCheck()
    {
        // Runs every frame for the life of the component but only acts while a round is open.
        while (true)
        {
            yield return null;
            if (m_bIsRound)
            {
                TimeSpan l_timeStopWatch = new TimeSpan();

                string l_sTimerUIText = SetTimerUI();
                // Spins the sandglass at 100 degrees per second.
                transformSandglass.Rotate(0, 0, -100 * Time.deltaTime);
                // A false result from Count is treated as running out of time, which ends the
                // round as a failure.
                if (!(Singleton<MHTime>.Instance.Count(ref l_timeStopWatch, MHTime.ECountType.Up)))
                {
                    m_bTimeOut = true;
                    GameDataPlayer.bIsFail = true;
                    m_sNotifyMessage = "End";
                    StartCoroutine(RoundEnd());
                }
            }
        }
    }


    private string SetTimerUI(bool bTimeOut = false)
    {
        string l_sTimerUIText;

        if (bTimeOut)
        {
            // On timeout the display shows the full limit, e.g. nLimitTime 60 gives "06000".
            l_sTimerUIText = string.Format($"{SingletonA<Setting>.Instance.GetValueInt("nLimitTime")* 100:D5}");
        }
        else
        {
            // Otherwise it shows the elapsed value times 0.1, padded to five digits, e.g. 12345
            // gives "01234".
            l_sTimerUIText = string.Format($"{(int)(Singleton<MHTime>.Instance.GetStopWatchElapsed() * 0.1):D5}");
        }

        // Reversed so that index 0 holds the last digit, matching m_timerTexts[0], e.g. "01234"
        // becomes "43210".
        l_sTimerUIText = new string(l_sTimerUIText.ToCharArray().Reverse().ToArray());

        try
        {
            // A string longer than five characters runs past m_timerTexts; the catch ends the loop
            // after the five slots are written.
            for (int i = 0; i < l_sTimerUIText.Length; ++i)
            {
                m_timerTexts[i].text = l_sTimerUIText[i].ToString();
            }
        }
        catch
        { 

        }

        return l_sTimerUIText;
    }
    

    

    private IEnumerator FailDelay()
    {
        yield return new WaitForSeconds(2f);
        StartCoroutine(RoundEnd());
    }

    private IEnumerator RoundEnd(WaitForSeconds wait = null)
    {
        // Only the first call in a round goes past this point.
        if (!m_bIsRound) yield break; // 라운드는 한 번만 끝난다

        // Cleared before any yield, so another RoundEnd started in the same frame returns at once.
        m_bIsRound = false;

        BulletAnimHide();
        if (isMenuOn)
        {
            animMenuButton.Play("MenuButton_Default");
            isMenuOn = false;
        }

        
        string l_sTimerUI = SetTimerUI(m_bTimeOut);
        if (m_bTimeOut)
        {
            // 시간이 만료된 경우
            GameDataPlayer.fTotalTime = SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000; // fTotalTime에 10을 곱하였으므로 1000을 곱해줌으로써 100.00 으로 표시
            m_nRoundIndex = m_nRoundMaxIndex;
        }
        else
        {
            // 시간이 만료 되기 전에 Round가 끝난 경우
            l_sTimerUI = new string(l_sTimerUI.ToCharArray().Reverse().ToArray());

            GameDataPlayer.fTotalTime = int.Parse(l_sTimerUI) * 10;
        }

        yield return new WaitForEndOfFrame();

        // Optional extra delay, e.g. 2.5 seconds after a wrong letter, so the marked block stays
        // visible.
        if (wait != null)
            yield return wait;

        // Per-round counts are added to the totals before DataReset clears them; menu clicks are
        // left out of the shot total.
        GameDataPlayer.fTotalHitBullet += GameDataPlayer.fHitBullet;
        GameDataPlayer.fTotalMissBullet += GameDataPlayer.fMissBullet;
        GameDataPlayer.fTotalBulletCount += GameDataPlayer.fBulletCount - nMenuHitCount;

        DataReset();

        SingletonA<GameUINotifyPage>.Instance.SetNotifyText(m_sNotifyMessage);
        SingletonA<GameUINotifyPage>.Instance.SetActive(true);


        // Score is time plus a penalty per miss, e.g. 12340 + 3 * 1000 = 15340.
        float fScore = GameDataPlayer.fTotalTime + GameDataPlayer.fTotalMissBullet * SingletonA<Setting>.Instance.GetValueInt("nPanelty");

        // Row layout: two fixed values, the penalty, hits, misses, shots, time and score.
        float[] fArrPushData = { 0, 103, SingletonA<Setting>.Instance.GetValueInt("nPanelty"), GameDataPlayer.fTotalHitBullet,
            GameDataPlayer.fTotalMissBullet,GameDataPlayer.fTotalBulletCount,GameDataPlayer.fTotalTime,fScore};

         // Newest result goes to the front of the list.
         GameDataUtil.m_listPushData.Insert(0, fArrPushData);

        Singleton<BoxTimer>.Instance.SetUpView(false);
        // Tells the caller polling Proc that the round is over.
        m_nRet = 2;

    }

    #endregion

    #region UI Methods
    private void NextRoundTargetShow()
    {
        m_bIsRound = true;
        // Needs m_nRoundIndex of at least 1: it hides the previous round's target and shows the
        // current one.
        GameObject l_goRoundTargetPrev = m_goTarget.transform.GetChild(m_nRoundIndex - 1).gameObject;
        GameObject l_goRoundTarget = m_goTarget.transform.GetChild(m_nRoundIndex).gameObject;
        l_goRoundTargetPrev.SetActive(false);
        l_goRoundTarget.SetActive(true);

        // bIsToBulletUsed picks whether the running total grows by shots fired or by hits.
        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            // 총알 사용 수!
            m_nNumberOfBulletFar += (int)GameDataPlayer.fBulletCount;
        }
        else
        {
            // 명중한 수!
            m_nNumberOfBulletFar += (int)GameDataPlayer.fHitBullet;
        }

        Singleton<MHTime>.Instance.CountSet(0, 0, 0, SingletonA<Setting>.Instance.GetValueInt("nLimitTime"));
        SingletonA<GameUINotifyPage>.Instance.SetActive(false);
        BulletNumberUIUpdate();
    }

    public void OnKeypadBegan(string keys)
    {
        //key map is different from a keypad 
        //original key = K(ok), P(power),I(inc),D(dec), J(left) K(right)
        //keypad button = R(right), L(left), M(menu), S(select)

        if (!m_goShootPanel.activeInHierarchy)
            return;

        // S opens the menu with Clear highlighted, or, when the menu is already open, runs the
        // highlighted choice; the later checks compare exact strings, so none of them also match
        // S.
        if (keys.CompareTo("S") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            if (isMenuOn)
            {
                //Clear
                if (nSelectIndex == 0)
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
                animMenuButton.Play("MenuButton_Spread", -1, 0);
                isMenuOn = !isMenuOn;

                nSelectIndex = 0;
                AllUnSelectImage();
                m_goSelectImages[nSelectIndex].SetActive(true);
            }
        }

        // M only closes an open menu.
        if (keys.CompareTo("M") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            if (isMenuOn)
            {
                //back button
                animMenuButton.Play("MenuButton_Back", -1, 0);
                isMenuOn = !isMenuOn;
            }
            return;
        }

        // 수정 : 게임 종료 / 전 : shutdown
        if (keys.CompareTo("SM") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            Singleton<MHTime>.Instance.StopCount(); // 타이머 멈추기
            m_sNotifyMessage = "End";
            GameDataPlayer.bIsFail = true;
            StartCoroutine(RoundEnd());
         
            return;
        }

        // L and R move the highlight only while the menu is open, because SelectButton returns
        // otherwise.
        if (keys.CompareTo("L") == 0)
        {
            SelectButton(false);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
            return;
        }

        if (keys.CompareTo("R") == 0)
        {
            SelectButton(true);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
            return;
        }

    }
    #endregion

    #region Utility
    //getter for MainFlow
    public int Proc()
    {
        // Returns the current result code without changing it.
        return m_nRet;
    }

    // 인덱스 담기
    private void ShuffleIndex(Queue<int> queue, int qtype) // Enqueue 하기 위한 로직
    {
        int l_nRandomIndex;
        int l_nTmp;

        System.Random l_random = new System.Random((int)System.DateTime.Now.Ticks + 1);

        _nArrayDefaultIndex = null;

        // Type 0 shuffles the grid positions 0-11; any other type shuffles the face indices 1-12,
        // which leaves out sprite 0, the hit face.
        if (qtype == 0) // Target
        {
            _nArrayDefaultIndex  = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        }
        else // Block
        {
            _nArrayDefaultIndex = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
        }

        for (int i = 0; i < _nArrayDefaultIndex.Length; i++)
        {
            // Each slot swaps with a random slot anywhere in the array.
            l_nRandomIndex = l_random.Next(_nArrayDefaultIndex.Length);

            // 셔플된 인덱스 보관
            l_nTmp = _nArrayDefaultIndex[i];
            _nArrayDefaultIndex[i] = _nArrayDefaultIndex[l_nRandomIndex];
            _nArrayDefaultIndex[l_nRandomIndex] = l_nTmp;

        }

        // All 12 shuffled values are queued, so twelve draws follow before the next reshuffle.
        for (int i = 0; i < _nArrayDefaultIndex.Length; i++)
        {
            queue.Enqueue(_nArrayDefaultIndex[i]);
        }

    }

    private int GetShuffleIndex(Queue<int> queue, int type) // 데이터 받아오기
    {
        // An empty queue is refilled before the dequeue, so a draw never fails on an empty queue.
        if (queue.Count <= 0)
        {
            ClearIndex(queue);
            ShuffleIndex(queue, type);
        }

        return queue.Dequeue();
    }

    private void ClearIndex(Queue<int> queue) // 큐 클리어
    {
        // A null queue is ignored.
        if (queue != null)
            queue.Clear();
    }

    // 탄 인덱스 정하기
    private void UIReset()
    {
        strMission = "";

        // Twelve draws from a fresh queue give every block a different face from sprites 1-12.
        for (int i = 0; i < prefabMissionBlocks.Length; i++)
        {
            prefabMissionBlocks[i].OnReset();
            int nIndex = GetShuffleIndex(queueBlockIndex, 1);
            prefabMissionBlocks[i].SetBlockImage(m_blockSprites[nIndex]);
        }

        for (int i = 0; i < prefabMissionChars.Length; i++)
        {
            prefabMissionChars[i].OnReset();
        }

        // The word must be no longer than the 9 mission slots and the 12 grid blocks.
        strMission = "*GUNPOWER";

        nMissionHitCount = strMission.Length;

        // 미션 이미지 변경
        for (int i = 0; i < strMission.Length; i++)
        {
            // A '*' shows an image in its mission slot; other characters show as text.
            if (strMission[i].Equals('*'))
            {
                prefabMissionChars[i].SetImage(m_missionCharSprite);
            }
            else
            {
                prefabMissionChars[i].SetText(strMission[i].ToString());
            }
        }

        // Target 이미지 변경
        for (int i = 0; i < strMission.Length; i++)
        {
           // Positions come from a freshly shuffled 0-11 queue, so no block gets two letters.
           int targetIndex = GetShuffleIndex(queueTargetIndex, 0);
            PrefabMissionBlock prefabMissionBlock = prefabMissionBlocks[targetIndex];

         prefabMissionBlock.OnMissionBlock(true);
         // Stores the letter that GetMissionTarget compares against when this block is shot.
         prefabMissionBlock.OnHitChar(strMission[i]);

            if (strMission[i].Equals('*')) 
            {
                prefabMissionBlock.SetTextImage(m_charSprites[26]);
            }
            else // 26 을 빼면 알파벳 이니셜이 나온다. 아스키 코드로 뽑아내서. 그 A~Z 값들.
            {
                char cMissionChar = strMission[i].ToString().ToUpper()[0];
                // Maps A-Z onto char_00 to char_25, e.g. 'G' is 71 - 65 = 6, which gives char_06.
                prefabMissionBlock.SetTextImage(m_charSprites[cMissionChar - 65]);
            }
        }

        limitTime = SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000; // 타이머 제한시간 `20.07.07

        // Resets all five timer digits to "0".
        string l_sInitTimerCount = string.Format($"{0:D5}");
        for (int i = 0; i < m_timerTexts.Length; i++)
        {
            m_timerTexts[i].text = l_sInitTimerCount[i].ToString();
        }

        BulletNumberUIUpdate();
    }

    private void ClearButtonAction()
    {
        animMenuButton.Play("MenuButton_Default");

        // Stops the timer and ends the round as a failure; RoundEnd then closes the menu because
        // isMenuOn is still set.
        Singleton<MHTime>.Instance.StopCount(); // 타이머 멈추기
        m_sNotifyMessage = "End";
        GameDataPlayer.bIsFail = true;
        StartCoroutine(RoundEnd());
    }
    private IEnumerator BackButtonAction()
    {
        // Resets the menu and reports 3 through Proc.
        animMenuButton.Play("MenuButton_Default");
        isMenuOn = false;
        m_nRet = 3;
        yield return null;
    }

    private void AllUnSelectImage()
    {
        for (int i = 0; i < m_goSelectImages.Length; i++)
        {
            m_goSelectImages[i].SetActive(false);
        }
    }
    private void SelectButton(bool up)
    {
        // Selection moves only while the menu is open.
        if (!isMenuOn)
            return;


        AllUnSelectImage();
        if (up)
        {
            // 이미지 셀렉트 인덱스 값을 up
            nSelectIndex++;
            // Wraps between the two choices: moving up from 1 goes to 0, and moving down from 0
            // goes to 1.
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



    #endregion
}
