/*
 * Runs the shooting panel of a target game. StartA caches the UI objects and starts a timer
 * watcher that runs every frame. CoStartA plays a standby sequence, then sets m_bIsRound so
 * Shooting accepts shots. Each shot is hit-tested at its screen point, may leave a bullet mark,
 * and is sorted into a hit, a miss or a menu press; the counters live in Game06DataPlayer. When
 * bullets run out, time runs out, or the menu or keys end the game, RoundEnd folds the counters
 * into totals, picks a level and pushes a result row. The caller polls Proc for m_nRet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game06UIShootPage : Singleton<Game06UIShootPage>
{
    /// <summary>
    /// Root of the shooting panel, found in StartA. GetActive and SetActive read and toggle only
    /// this object.
    /// </summary>
    public GameObject m_goShootPanel { get; private set; }

    /// <summary>
    /// Parent of the spawned bullet marks. Each mark is added as a child, so the child order
    /// follows the shot order, and Shooting and DisableBulletByTime find marks by index.
    /// </summary>
    private GameObject m_goBulletList;
    /// <summary>
    /// Holds one target child per round. The child at m_nRoundIndex is the one shown.
    /// </summary>
    private GameObject m_goTarget;

    private GameObject m_goBulletPrefab;
    /// <summary>
    /// The canvas width divided by Screen.width converts screen pixels into canvas units for
    /// placing marks.
    /// </summary>
    private RectTransform m_tfCanvas;

    private MovedHitEFF movedText;

    private Text _txtShowHead;
    private Text _txtShowLeftArm;
    private Text _txtShowRightArm;
    private Text _txtShowLeftLeg;
    private Text _txtShowLeftBody;
    private Text _txtShowHostage;
    private Text m_textBulletCount;

    /// <summary>
    /// Shooting returns "" while this is false. It is set at the end of StartGame and by
    /// NextRoundTargetShow, and cleared by RoundEnd before its first yield.
    /// </summary>
    public bool m_bIsRound;
    /// <summary>
    /// Set when the limit timer expires. It stops CheckUsedUpAllBullet from starting a second
    /// RoundEnd, and it makes RoundEnd charge the full limit time.
    /// </summary>
    private bool m_bTimeOut;
    /// <summary>
    /// Running count of bullets used in finished rounds, added to in NextRoundTargetShow.
    /// </summary>
    private int m_nNumberOfBulletFar;

    /// <summary>
    /// Also the index for per-round settings such as nLimitBulletCount and bIsToBulletUsed.
    /// </summary>
    private int m_nRoundIndex;
    /// <summary>
    /// RoundEnd moves to another round only while m_nRoundIndex does not exceed this value.
    /// </summary>
    private int m_nRoundMaxIndex;

    /// <summary>
    /// Text shown on the notify page when the game ends: "GoodShoot", "TimeOut" or "End".
    /// </summary>
    private string m_sNotifyMessage = "";

    /// <summary>
    /// Sum of plate points added by GetTargetPoint. It is cleared after the result row is built.
    /// </summary>
    private int m_nPoint;
    
    /// <summary>
    /// Status read by Proc. It is 0 while playing, 2 after results, 3 from BackButtonAction and 4
    /// when CP is chosen.
    /// </summary>
    private int m_nRet;

    private Color colorMiss = Game06DataUtil.HexToColor("FFD0D0FF"); 
    private Color colorHit = Game06DataUtil.HexToColor("9D9D9DFF"); 

    /// <summary>
    /// True while the menu buttons are spread open.
    /// </summary>
    private bool isMenuOn = false;

    private Animator animMenuButton;

    private Transform transformMenuButton;
    /// <summary>
    /// Highlight images for the menu entries: index 0 is Clear and index 1 is CP. nSelectIndex
    /// chooses which one is lit.
    /// </summary>
    private GameObject[] m_goSelectImages = null;

    private int nSelectIndex = 0;
    /// <summary>
    /// Counts shots that landed on the Menu Button. It is subtracted from fBulletCount so menu
    /// presses do not count as used bullets; for example, 5 shots with 1 menu press show as 4.
    /// </summary>
    private int nMenuHitCount = 0;

    /// <summary>
    /// Must run before every other public member, because they all use the references cached here.
    /// The LimitOverCheck coroutine is started once here and loops for as long as this object
    /// lives.
    /// </summary>
    public void StartA()
    {
        m_goShootPanel = GameObject.Find("PlayerUI").transform.Find("ShootPanel").gameObject;
        Transform tfShootPanel = m_goShootPanel.transform;

        m_goBulletList = tfShootPanel.Find("BulletList").gameObject;

        m_goTarget = tfShootPanel.Find("Target").gameObject;

        m_textBulletCount = tfShootPanel.Find("BulletCountUI").GetComponentInChildren<Text>();

        // ReSize scales this loaded prefab asset itself, so every mark created later inherits the
        // scale.
        m_goBulletPrefab = Resources.Load<GameObject>("Prefab/Bullet");
        m_tfCanvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        movedText = tfShootPanel.Find("HIT").GetComponent<MovedHitEFF>();

        _txtShowHead = GameObject.Find("Head Show Point Text").GetComponent<Text>();
        _txtShowLeftArm = GameObject.Find("Left Arm Show Point Text").GetComponent<Text>();
        _txtShowRightArm = GameObject.Find("Right Arm Show Point Text").GetComponent<Text>();
        _txtShowLeftLeg = GameObject.Find("Left Leg Show Point Text").GetComponent<Text>();
        _txtShowLeftBody = GameObject.Find("Left Body Show Point Text").GetComponent<Text>();
        _txtShowHostage = GameObject.Find("Hostage Show Point Text").GetComponent<Text>();

        movedText.StartA();
        ReSize();

        StartCoroutine(LimitOverCheck());

        animMenuButton = m_goShootPanel.transform.Find("Buttons").GetComponent<Animator>();
        transformMenuButton = m_goShootPanel.transform.Find("Buttons/Menu Button");
        m_goSelectImages = new GameObject[2];
        m_goSelectImages[0] = transformMenuButton.Find("Clear Button/Clear Select Image").gameObject;
        m_goSelectImages[1] = transformMenuButton.Find("CP Button/CP Select Image").gameObject;
    }

    private void ReSize()
    {
        int nMoSize = SingletonA<Config>.Instance.GetValueInt("nMoSize"); // 과녁크기

        // Worked example: nMoSize 32 and shotpointsize 50 give ratio 1 and scale 50*0.02 = 1.
        // nMoSize 64 halves the scale to 0.5.
        float fSizeRatio = 32f / nMoSize;
        float fPointSize = SingletonA<Config>.Instance.GetValueInt("shotpointsize") * 0.02f * fSizeRatio;
        m_goBulletPrefab.transform.localScale = new Vector3(fPointSize, fPointSize, fPointSize);
    }

    private void BulletAnimHide()
    {
        Transform tfBulletList = m_goBulletList.transform;
        // Walks the marks from last to first and calls Hide on any PrefabBulletAnim it finds. Once
        // childCount - 1 is not positive, it returns, so with zero or one child nothing is hidden.
        for (int i = tfBulletList.childCount - 1; i >= 0; i--)
        {
            if (tfBulletList.childCount - 1 > 0)
            {
                if (tfBulletList.GetChild(i).GetComponentInChildren<PrefabBulletAnim>())
                {
                    tfBulletList.GetChild(i).GetComponentInChildren<PrefabBulletAnim>().Hide();
                }
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// Clears marks left over from a previous game. StartGame starts this as a coroutine.
    /// </summary>
    private IEnumerator BulletDestroy()
    {
        if (m_goBulletList.transform.childCount > 0)
        {
            GameObjectManager.AllChildDestroy(m_goBulletList);
        }
        yield return null;
    }

    // 시간지연으로 총알 삭제
    public IEnumerator DisableBulletByTime(float time, float fNowBulletNumber)
    {
        // After the delay, the shot number is clamped to the current fBulletCount and the child at
        // number minus one is deactivated. For example, shot 3 hides child 2.
        yield return new WaitForSeconds(time);
        if (fNowBulletNumber > Game06DataPlayer.fBulletCount)
        {
            fNowBulletNumber = Game06DataPlayer.fBulletCount;
        }
        if (m_goBulletList.transform.childCount > 0)
        {
            m_goBulletList.transform.GetChild((int)fNowBulletNumber - 1).gameObject.SetActive(false);
        }
        yield return null;
    }

    private void DataReset()
    {
        m_bTimeOut = false;
    }
    /// <summary>
    /// point를 얻어옵니다.
    /// </summary>
    private int GetTargetPoint(string sTargetName)
    {
        // The name is stripped to its number, so "TargetPlate_10Point" becomes 10. A number that
        // is not in the switch keeps its parsed value, and text that does not parse gives 0.
        string s = sTargetName.Replace("TargetPlate_", "").Replace("Point", "");
        int n = 0;
        int.TryParse(s, out n);
        // Maps plate numbers to nTargetPoint indices: 10 to 0, 9 to 1, 8 to 3, 7 to 2 and 1 to 4.
        switch (n)
        {
            case 10:
                n = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 0);
                break;
            case 9:
                n = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 1);
                break;
            case 8:      
                n = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 3);
                break;
            case 7:
                n = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 2);
                break;
            case 1:
                n = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 4);
                break;
        }
        // Adds to the game score as a side effect, so each call counts the plate once.
        m_nPoint += n;
       
        return n;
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
        // Hides the notify page first, then this panel.
        SingletonA<Game06UINotifyPage>.Instance.SetActive(false);
        SetActive(false);
    }

    #region 사격 점수판
    private void CheckScoreText()
    {
        // Shows the configured point values. The left-leg text reads index 2, the same index as
        // the right arm.
        _txtShowHead.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 0).ToString();
        _txtShowLeftArm.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 1).ToString();
        _txtShowRightArm.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 2).ToString();
        _txtShowLeftLeg.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 2).ToString();
        _txtShowLeftBody.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 3).ToString();
        _txtShowHostage.text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", 4).ToString();
    }
    #endregion

    public void CoStartA()
    {
        StartCoroutine(StartGame());
    }

    private IEnumerator StartGame()
    {
        // Resets the state for a new game, including the polled status and the menu state, before
        // the panel is shown.
        m_nRet = 0;

        m_nNumberOfBulletFar = 0;
        m_nRoundIndex = 0;
        m_bTimeOut = false;

        isMenuOn = false;
        nMenuHitCount = 0;
        animMenuButton.gameObject.SetActive(true);
        CheckScoreText();
        StartCoroutine(BulletDestroy());
        Game06DataPlayer.ResetNowData();
        Game06DataPlayer.ResetTotalData();
        Game06DataUtil.DataReset();

        // Round 0's target is the one shown at the start of a game.
        GameObject goTargetShow = m_goTarget.transform.GetChild(m_nRoundIndex).gameObject;

        GameObjectManager.ChildDisable(m_goTarget, goTargetShow.name);

        SetActive(true);

        BulletNumberUIUpdate();
        // ★★★★★ Notify - Standby 호출
        SingletonA<Game06UINotifyPage>.Instance.SetActive(true);
        SingletonA<Game06UINotifyPage>.Instance.SetNotifyText("StandBy");
        // Sequence: standby notice and box timer, 0.5 s wait, Ready sound, wait until it stops,
        // 1.5 s wait, hide the notice, beep, then arm the limit timer.
        Singleton<BoxTimer>.Instance.StartBoxTimer(false);

        yield return new WaitForSeconds(0.5f);

        SingletonA<AudioPlayer>.Instance.Play("Etc", "Ready");

        // The do-while yields at least one frame before checking, so the Ready sound has a chance
        // to start playing first.
        do
            yield return null;
        while (SingletonA<AudioPlayer>.Instance.IsPlaying("Etc", "Ready"));

        yield return new WaitForSeconds(1.5f);
        Singleton<BoxTimer>.Instance.StopBoxTimer();

        SingletonA<Game06UINotifyPage>.Instance.SetActive(false);
       
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Beep");

        // ★★★★★ 제한시간 세팅
        int[] nTime = MHTime.ChangeTimeArray(SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000);
        // nLimitTime is multiplied by 1000 before conversion, so it is read as seconds.
        Singleton<MHTime>.Instance.CountSet(0, nTime[0], nTime[1], nTime[2]);

        // Shots are accepted only from here on, so a shot fired during standby returns "".
        m_bIsRound = true;
    }

    public string Shooting(float fPointX, float fPointY,bool show)
    {
        // Returns "HitA" or "MissA". It returns "" outside a round, or when the shot pressed Menu,
        // Clear or CP. The first shot of a round also hides the BoxTimer up view.
        if (m_bIsRound)
        {
            if (Singleton<BoxTimer>.Instance.IsUpView())
                Singleton<BoxTimer>.Instance.SetUpView(false);
        }
        else
            return "";

        // All 2D objects under the point, or null when nothing was hit.
        GameObject[] goClickObject = GameObjectManager.GetClickedObjects2D(new Vector2(fPointX, fPointY), Camera.main);
        // Example: canvas width 1920 on a 960-pixel screen gives scale 2. A point at (480,270) on
        // a 960x540 screen maps to canvas (0,0), the centre, which matches the offset from the
        // screen centre below.
        float fScale = m_tfCanvas.rect.width / Screen.width;
        // 총알 생성

        Game06DataPlayer.fBulletCount++;
        Text textBulletCount = null;
        // Shots with show false create no mark but are counted in fMouseBulletCount, so they are
        // subtracted out. For example, fBulletCount 5 with fMouseBulletCount 2 gives child index
        // 2.
        int nBulletIndex = ((int)Game06DataPlayer.fBulletCount - 1) - (int)Game06DataPlayer.fMouseBulletCount;
        if (show)
        {
            GameObjectManager.CreateGameObject(m_goBulletList, m_goBulletPrefab, new Vector2((fPointX - Screen.width / 2) * fScale, (fPointY - Screen.height / 2) * fScale));



            // Per-round setting that hides the mark after fSoonBulletTime seconds.
            if (SingletonA<Setting>.Instance.GetValueBool("bIsSoonBullet", m_nRoundIndex))
            {
                StartCoroutine(DisableBulletByTime(SingletonA<Setting>.Instance.GetValueFloat("fSoonBulletTime"), Game06DataPlayer.fBulletCount));
            }

            textBulletCount = m_goBulletList.transform.GetChild(nBulletIndex).transform.Find("Count Text").GetComponent<Text>();
        }
        else
            Game06DataPlayer.fMouseBulletCount++;
        string sReturnValue = "";

        // An open menu is folded back by any shot before the hit is classified.
        if(isMenuOn)
        {
            animMenuButton.Play("MenuButton_Back", -1, 0f);
            isMenuOn = !isMenuOn;

        }

        // 아무것도 안맞았을 때
        if (goClickObject == null)
        {
            Game06DataPlayer.fMissBullet++;
            sReturnValue = "MissA";
            if (show)
            {
                textBulletCount.color = Game06DataUtil.HexToColor(Game06DataUtil.TextColor[7]);
                textBulletCount.text = (Game06DataPlayer.fBulletCount - nMenuHitCount).ToString();
                if(SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                    movedText.StartMovingText(fPointX, fPointY, false, m_bIsRound);
            }
        }
        else
        {
            bool isMiss = false;
            // Checks the hits from last to first. A name match for Menu Button, Clear, CP or
            // TargetPlate (checked in that order) ends the loop. An object that matches none of
            // them adds a single miss, guarded by isMiss, and the loop goes on.
            for (int i = goClickObject.Length - 1; i > -1; i--)
            {

                GameObject goClicked = goClickObject[i];

                // A menu press toggles the spread state and resets the highlight to Clear.
                if (goClicked.name.Contains("Menu Button"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                    nMenuHitCount++;
                    if (!isMenuOn)
                    {
                        animMenuButton.Play("MenuButton_Spread", -1, 0f);
                    }
                   
                    isMenuOn = !isMenuOn;
                    AllUnSelectImage();
                    nSelectIndex = 0;
                    m_goSelectImages[nSelectIndex].SetActive(true);
                    break;
                }
                // Clear ends the game through ClearButtonAction.
                if (goClicked.name.Contains("Clear"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                    AllUnSelectImage();
                    nSelectIndex = 0;
                    m_goSelectImages[nSelectIndex].SetActive(true);
                    ClearButtonAction();
                    break;
                }
                // CP changes no counters here; it only tells the poller through m_nRet = 4.
                if (goClicked.name.Contains("CP"))
                {
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                    AllUnSelectImage();
                    nSelectIndex = 1;
                    m_goSelectImages[nSelectIndex].SetActive(true);
                    m_nRet = 4;
                    break;
                }
            
                if (goClicked.name.Contains("TargetPlate"))
                {


                    // Runs before the 1-point check, so the 1-point plate's configured value is
                    // still added to m_nPoint even though it counts as a miss.
                    int nPoint = GetTargetPoint(goClicked.name);

                    if (goClicked.name.Equals("TargetPlate_1Point"))
                    {
                        Game06DataPlayer.fMissBullet++;
                        sReturnValue = "MissA";

                        if (show)
                        {
                            textBulletCount.color = Game06DataUtil.HexToColor(Game06DataUtil.TextColor[7]);
                            if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                                movedText.StartMovingText(fPointX, fPointY, colorMiss, nPoint, true);
                        }
                    }
                    else
                    {
                        Game06DataPlayer.fHitBullet++;
                        sReturnValue = "HitA";
                        if (show)
                            if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                                movedText.StartMovingText(fPointX, fPointY, colorHit, nPoint, true);
                    }
                    // With show false, textBulletCount is null, so the text update is skipped.
                    if(!show)break;
                    textBulletCount.text = (Game06DataPlayer.fBulletCount - nMenuHitCount).ToString();
                    break;
                }
       
                if (!isMiss)
                {
                    isMiss = true;
                    Game06DataPlayer.fMissBullet++;
                    sReturnValue = "MissA";
                    if (show)
                    {
                        textBulletCount.color = Game06DataUtil.HexToColor(Game06DataUtil.TextColor[7]);
                        textBulletCount.text = (Game06DataPlayer.fBulletCount - nMenuHitCount).ToString();
                        if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                            movedText.StartMovingText(fPointX, fPointY, false, m_bIsRound);
                    }
                }
            }
        }
        // Menu, Clear and CP presses leave the result empty, which skips the counter UI, the limit
        // check and the sound.
        if (sReturnValue.Equals(""))
            return sReturnValue;
        BulletNumberUIUpdate();
        CheckUsedUpAllBullet();
        if (show)
            ShootSound(sReturnValue);
        return sReturnValue;
    }

    private void ShootSound(string sType)
    {
        // Hit sounds alternate by hit count: 1 plays HitA1, 2 plays HitA2, 3 plays HitA1 again.
        if (sType.Equals("HitA"))
        {
            // 총알사운드 재생
            SingletonA<AudioPlayer>.Instance.Play("HitA", "HitA" + ((Game06DataPlayer.fHitBullet - 1) % 2 + 1));
        }
        else
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA" + 1);
        }
    }

    private void BulletNumberUIUpdate()
    {
        float fUsedBullet = 0f;
        // Returns early, before the other fields are read, if StartA has not yet found the counter
        // text.
        if (m_textBulletCount == null)
        {
            return;
        }
        // When the setting is on, a bullet counts once it is fired (minus menu presses); when it
        // is off, only hits count. Example: limit 10, 3 shots and 1 menu press show "8   /   10".
        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            fUsedBullet = Game06DataPlayer.fBulletCount - nMenuHitCount;
        }
        else
        {
            fUsedBullet = Game06DataPlayer.fHitBullet;
        }
        m_textBulletCount.text = (SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) - fUsedBullet) + "   /   " + SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex);
    }

    private bool CheckUsedUpAllBullet()
    {
        int nUsedBullet;
        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            nUsedBullet = (int)Game06DataPlayer.fBulletCount - nMenuHitCount;
        }
        else
        {
            nUsedBullet = (int)Game06DataPlayer.fHitBullet;
        }
        // Starts RoundEnd once used bullets reach the limit. After a timeout it does nothing,
        // because RoundEnd is already under way.
        if (SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) <= nUsedBullet && !m_bTimeOut)
        {
            m_sNotifyMessage = "GoodShoot";
            StartCoroutine(RoundEnd());
            return true;
        }
        return false;
    }

    #region 제한시간 체크
    IEnumerator LimitOverCheck()
    {
        // Polls every frame. RoundEnd clears m_bIsRound before its first yield, so an expired
        // timer starts only one RoundEnd.
        while(true)
        {
            yield return null;
            if (m_bIsRound)
            {
                TimeSpan t = new TimeSpan();
                bool isTimeRun = Singleton<MHTime>.Instance.Count(ref t, MHTime.ECountType.Up);
                if (!isTimeRun)
                {
                    m_bTimeOut = true;
                    m_sNotifyMessage = "TimeOut";
                    StartCoroutine(RoundEnd());
                }
            }
        }
    }
    #endregion

    private IEnumerator RoundEnd()
    {
        if(isMenuOn)
        {
            animMenuButton.Play("MenuButton_Default");
            isMenuOn = false;
        }

        // Closing the round here makes Shooting ignore further input at once.
        m_bIsRound = false;

        BulletAnimHide();
        // Waits one frame end so the Hide calls take effect before the time is read.
        yield return new WaitForEndOfFrame();

        float fWatchTime = Singleton<MHTime>.Instance.GetStopWatchElapsed();

        if (m_bTimeOut)
        {
            // On timeout, the full limit is charged in milliseconds, and the index jumps to the
            // last round so no further round follows.
            fWatchTime = SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000f;
            Game06DataPlayer.fTotalTime = fWatchTime;
            m_nRoundIndex = m_nRoundMaxIndex;
        }
        else
        {
            Game06DataPlayer.fTotalTime = fWatchTime;
            // 라운드 전체시간
        }
        // Per-round counters are folded into the game totals. Menu presses are left out of the
        // bullet total.
        Game06DataPlayer.fTotalHitBullet += Game06DataPlayer.fHitBullet;
        Game06DataPlayer.fTotalMissBullet += Game06DataPlayer.fMissBullet;
        Game06DataPlayer.fTotalBulletCount += Game06DataPlayer.fBulletCount - nMenuHitCount;

        DataReset();

        m_nRoundIndex++;

        // A next round exists only while the incremented index is still within m_nRoundMaxIndex.
        if (m_nRoundMaxIndex >= m_nRoundIndex)
        {
            // ★★★★★ 다음레벨 진행
            NextRoundTargetShow();
        }
        else
        {
            m_nRoundIndex = m_nRoundMaxIndex;


            // ★★★★★ Notify - Notification 호출

            // ★★★★★ 포인트 계산



            SingletonA<Game06UINotifyPage>.Instance.SetActive(true);
            SingletonA<Game06UINotifyPage>.Instance.SetNotifyText(m_sNotifyMessage);

            // 라운드 전체시간
            float fTotalTime = Game06DataPlayer.fTotalTime;
            // Score is points minus a penalty per miss. Example: 50 points, 3 misses and nPanelty
            // 5 give 35.
            float fPoint = m_nPoint - Game06DataPlayer.fTotalMissBullet * SingletonA<Setting>.Instance.GetValueInt("nPanelty");
            int nLevel = 30;
            // The level is i + 1 for the first nLevelPoint[i] that the score reaches, or 30 if
            // none is reached. For example, failing index 0 but passing index 1 gives level 2.
            for (int i = 0; i < 30; i++)
            {
                int nLvPnt = SingletonA<Setting>.Instance.GetValueInt("nLevelPoint", i); // 등뒙점수
                if (fPoint >= nLvPnt)
                {
                    nLevel = i + 1; // 등급
                    break;
                }
            }
            m_nPoint = 0; // 포인트 초기화
            // Index 7 holds the same time as index 6. The row is inserted at the front, so the
            // newest result comes first in m_listPushData.
            float[] fInfo = {
                nLevel, //등급
		    	5f, // 최대등급
		    	SingletonA<Setting>.Instance.GetValueInt("nPanelty"), // 감점
		    	Game06DataPlayer.fTotalHitBullet, // 명중수
		    	Game06DataPlayer.fTotalMissBullet, // 오조준수
		    	fPoint, // 득점
		    	Game06DataPlayer.fTotalTime, // 사격시간누계
		    	fTotalTime, // 사격시간[ms]
                SingletonA<Setting>.Instance.GetValueInt("nPanelty")
            };
            Game06DataUtil.m_listPushData.Insert(0, fInfo);
            // ★★★★★ 결과 페이지 보여주기
            Singleton<BoxTimer>.Instance.SetUpView(false);

            // Tells the poller that results are ready.
            m_nRet = 2;
        }
    }

    private void NextRoundTargetShow()
    {
        // Reopens shooting for the next round. It needs m_nRoundIndex of at least 1 and a target
        // child at that index.
        m_bIsRound = true;

        GameObject goLastShow = m_goTarget.transform.GetChild(m_nRoundIndex - 1).gameObject;
        GameObject goNowShow = m_goTarget.transform.GetChild(m_nRoundIndex).gameObject;
        goLastShow.SetActive(false);
        goNowShow.SetActive(true);

        // Adds the bullets used in the round just finished, counted by the same rule as
        // BulletNumberUIUpdate.
        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
        {
            m_nNumberOfBulletFar += (int)Game06DataPlayer.fBulletCount - nMenuHitCount;
        }
        else
        {
            m_nNumberOfBulletFar += (int)Game06DataPlayer.fHitBullet;
        }

        //제한시간 리셋
        Singleton<MHTime>.Instance.CountSet(0, 0, 0, SingletonA<Setting>.Instance.GetValueInt("nLimitTime"));

        SingletonA<Game06UINotifyPage>.Instance.SetActive(false);

        BulletNumberUIUpdate();
    }

    #region 키입력
    // 키입력 받기
    public void OnKeypadBegan(string keys)
    {
        // Keys are ignored while BoxTimer holds its run lock, while the panel is inactive and
        // m_nRet is non-zero, and while the notify page is up during standby or results.
        if (Singleton<BoxTimer>.Instance.GetRunLock())
        {
            return;
        }
        if (!m_goShootPanel.activeInHierarchy && m_nRet != 0)
        {
            return;
        }

        if (SingletonA<Game06UINotifyPage>.Instance.GetActive())
        {
            return;
        }

        // "S" opens the menu with Clear selected. When the menu is already open, it runs the
        // selected entry: Clear ends the game, and CP sets m_nRet = 4.
        if (keys.CompareTo("S") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            if (isMenuOn)
            {
                if (nSelectIndex == 0)
                {
                    ClearButtonAction();
                }
                else if (nSelectIndex == 1)
                {
                    m_nRet = 4;
                }
            }
            else
            {
                animMenuButton.Play("MenuButton_Spread", -1, 0f);
                isMenuOn = !isMenuOn;
                nSelectIndex = 0;
                AllUnSelectImage();
                m_goSelectImages[nSelectIndex].SetActive(true);
            }
        }

        // "M" only folds an open menu.
        if (keys.CompareTo("M") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            if (isMenuOn)
            {
                animMenuButton.Play("MenuButton_Back", -1, 0f);
                isMenuOn = !isMenuOn;
            }

            return;
        }

        // "SM" ends the game directly, stopping both timers.
        if (keys.CompareTo("SM") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            Singleton<BoxTimer>.Instance.StopBoxTimer();
            Singleton<MHTime>.Instance.StopCount();
            m_sNotifyMessage = "End";
            StartCoroutine(RoundEnd());
            return;
        }

        // "L" and "R" move the highlight, but only while the menu is open.
        if (keys.CompareTo("L") == 0)
        {
            SelectButton(false);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
            return;
        }
        if(keys.CompareTo("R") == 0)
        {
            SelectButton(true);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
            return;
        }
       
    }
    #endregion

    public int Proc()
    {
        return m_nRet;
    }

    internal void HideMenuButton()
    {
        // StartGame turns the menu back on for the next game.
        animMenuButton.gameObject.SetActive(false);
    }

    private void ClearButtonAction()
    {
        // isMenuOn is left for RoundEnd to clear. Only the limit count is stopped here, not the
        // BoxTimer.
        animMenuButton.Play("MenuButton_Default");
        Singleton<MHTime>.Instance.StopCount();
        m_sNotifyMessage = "End";
        StartCoroutine(RoundEnd());
    }

    private IEnumerator BackButtonAction()
    {
        animMenuButton.Play("MenuButton_Default");
        isMenuOn = false;
        // Reports status 3 to the poller through Proc.
        m_nRet = 3;
        yield return null;
    }

    private void AllUnSelectImage()
    {
        for (int i = 0; i < m_goSelectImages.Length; i++)
        {
            // Turns off every highlight so exactly one can be lit afterwards.
            m_goSelectImages[i].SetActive(false);
        }
    }

    private void SelectButton(bool up)
    {
        // Does nothing while the menu is closed, so the highlight only moves while it is visible.
        if (!isMenuOn)
            return;

        AllUnSelectImage();
        if (up)
        {
         
            {
                nSelectIndex++;
                // Wraps between the two entries: up from 1 goes to 0, and down from 0 goes to 1.
                if (nSelectIndex > 1)
                {
                    nSelectIndex = 0;
                }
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
