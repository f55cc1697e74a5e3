/*
 * Runs the screen for a shooting round. StartA caches the panel's UI objects and starts a loop
 * that watches the countdown. CoStartA places the target and plays the start sequence. Shooting
 * turns each screen point into a bullet marker, a score, or a menu action. RoundEnd captures the
 * screen, adds up the stats, and either shows the next plate or computes the grade and pushes a
 * result row. m_bIsRound gates both shots and the timeout check, and m_nRet is the result code
 * callers read through Proc. StartA must run before the other public methods, since they use the
 * fields it fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// StartCoroutine is called unqualified, so the base chain supplies Unity coroutine support and
/// this object must stay alive for the coroutines to run.
/// </summary>
public class Game04UIShootPage : Singleton<Game04UIShootPage>
{
    private GameObject  m_goBulletList;
    private GameObject  m_goTarget;

    private GameObject  m_goBulletPrefab;

    private RectTransform m_tfCanvas;
    private Text        m_textBulletCount;
  

    /// <summary>
    /// Root of the shooting UI, found in StartA; GetActive and SetActive act on it.
    /// </summary>
    public GameObject m_goShootPanel { get; private set; }

    /// <summary>
    /// True while shots count and the countdown is watched. Shooting returns "" while it is false.
    /// StartGame and NextRoundTargetShow set it, and RoundEnd clears it.
    /// </summary>
    public bool     m_bIsRound;
    /// <summary>
    /// Running sum of plate values parsed from hit names across rounds; it is reset to 0 only after
    /// the final result is computed.
    /// </summary>
    private int     m_nPoint;
    private string  m_sNotifyMessage = "";

    /// <summary>
    /// Set by LimitOverCheck and cleared by DataReset. While it is set, CheckUsedUpAllBullet does
    /// not start a second RoundEnd.
    /// </summary>
    private bool    m_bTimeOut;

    /// <summary>
    /// Adds up the bullets counted in each finished round when NextRoundTargetShow runs.
    /// </summary>
    private int m_nNumberOfBulletFar;

    /// <summary>
    /// Selects both the target plate child and the per-round settings index.
    /// </summary>
    private int m_nRoundIndex;
    /// <summary>
    /// RoundEnd compares against this after incrementing the round index; at its default 0, the
    /// first round's increment to 1 ends the game.
    /// </summary>
    private int m_nRoundMaxIndex;

    /// <summary>
    /// Result code returned by Proc: 0 during play, 2 after the final round, 4 when CP is chosen,
    /// and 3 from BackButtonAction.
    /// </summary>
    private int m_nRet = 0;
    /// <summary>
    /// Makes only the first Target_pos_Change call pick a random position; later calls follow the
    /// fixed cycle.
    /// </summary>
    private bool is_firstgame = true;

    private MovedHitEFF movedText;
    private TextMeshProUGUI scoreBoardTotal;
    private TextMeshProUGUI scoreBoardHitNumber;
    private TextMeshProUGUI scoreBoardHitNumberPre1;
    private TextMeshProUGUI scoreBoardHitNumberPre2;
    private int totalScore;
    private Color pointColor;
    private bool isMenuOn;
    private Animator animMenuButton;
    private Transform transformMenuButton;

    /// <summary>
    /// Index 0 is the Clear highlight and index 1 is the CP highlight, matching nSelectIndex.
    /// </summary>
    private GameObject[] m_goSelectImages;
    private int nSelectIndex;

    /// <summary>
    /// Counts shots that landed on the Menu Button. These are subtracted from shot counts so
    /// opening the menu does not use up bullets. Clear and CP hits are not counted here.
    /// </summary>
    private int nMenuHitCount;

    private GameObject target;
    /// <summary>
    /// The case Target_pos_Change will apply next.
    /// </summary>
    private int target_pos;

    /// <summary>
    /// Looks up objects by fixed hierarchy paths, so renaming any of them breaks this lookup. It
    /// must run once before CoStartA, Shooting or OnKeypadBegan.
    /// </summary>
    public void StartA()
    {
        m_goShootPanel = GameObject.Find("PlayerUI").transform.Find("ShootPanel").gameObject;

        Transform transform = m_goShootPanel.transform;


        m_goBulletList = transform.Find("BulletList").gameObject;
        m_goTarget = transform.Find("Target").gameObject;
        // The inner Target child is the object Target_pos_Change moves.
        target = m_goTarget.transform.Find("Target").gameObject;

        m_textBulletCount = transform.Find("BulletCountUI").GetComponentInChildren<Text>();

        

        // ReSize scales this loaded prefab itself, so every marker created from it later inherits
        // the scale.
        m_goBulletPrefab = Resources.Load<GameObject>("Prefab/Bullet");

        m_tfCanvas = GameObject.Find("Canvas").GetComponent<RectTransform>();

        // ScoreCountUI children are read by position: 0 is the total, 1 the hit number, and 2 and
        // 3 the two most recent hit values.
        scoreBoardTotal = transform.Find("ScoreCountUI").GetChild(0).GetComponent<TextMeshProUGUI>();
        scoreBoardHitNumber = transform.Find("ScoreCountUI").GetChild(1).GetComponent<TextMeshProUGUI>();
        scoreBoardHitNumberPre1 = transform.Find("ScoreCountUI").GetChild(2).GetComponent<TextMeshProUGUI>();
        scoreBoardHitNumberPre2 = transform.Find("ScoreCountUI").GetChild(3).GetComponent<TextMeshProUGUI>();

        movedText = transform.Find("HIT").GetComponent<MovedHitEFF>();
        movedText.StartA();

        ReSize();

        // The watcher runs every frame for the object's lifetime and does nothing while m_bIsRound
        // is false.
        StartCoroutine(LimitOverCheck());

        animMenuButton = m_goShootPanel.transform.Find("Buttons").GetComponent<Animator>();
        transformMenuButton = m_goShootPanel.transform.Find("Buttons/Menu Button");

        m_goSelectImages = new GameObject[2];
        m_goSelectImages[0] = transformMenuButton.Find("Clear Button/Clear Select Image").gameObject;
        m_goSelectImages[1] = transformMenuButton.Find("CP Button/CP Select Image").gameObject;

    }

    /// <summary>
    /// Each case moves the target and stores the case to use next, giving the cycle 0→4→1→3→2→0.
    /// For example, a first random pick of 2 puts the target at y 0, then successive calls give
    /// 100, -100, 50, -50, and back to 0.
    /// </summary>
    void Target_pos_Change() {
        if (is_firstgame) { 
            // Random.Range with ints excludes the upper bound, so this yields 0 to 4.
            target_pos = Random.Range(0, 5);
        }
        switch (target_pos) { 
            case 0:
                target_pos = 4;
                target.transform.localPosition = new Vector2(0, 100);
                break;
            case 1:
                target_pos = 3;
                target.transform.localPosition = new Vector2(0, 50);
                break;
            case 2:
                target_pos = 0;
                target.transform.localPosition = new Vector2(0, 00);
                break;
            case 3:
                target_pos = 2;
                target.transform.localPosition = new Vector2(0, -50);
                break;
            case 4:
                target_pos = 1;
                target.transform.localPosition = new Vector2(0, -100);
                break;
        }
        is_firstgame = false;
    }


    /// <summary>
    /// Scales the marker to the config: size ratio 32/nMoSize times shotpointsize×0.02. For
    /// example, nMoSize 64 and shotpointsize 50 give 0.5 × 1.0 = 0.5 on all axes.
    /// </summary>
    private void ReSize()
    {
        int nMoSize = SingletonA<Config>.Instance.GetValueInt("nMoSize");

        float fSizeRatio = 32f / nMoSize;
        float fShotPointSize = SingletonA<Config>.Instance.GetValueInt("shotpointsize") * 0.02f;


        float fPointSize = fShotPointSize * fSizeRatio;

        m_goBulletPrefab.transform.localScale = new Vector3(fPointSize, fPointSize, fPointSize);
    }

    /// <summary>
    /// Walks the markers from last to first and calls Hide on each one that has a PrefabBulletAnim.
    /// When the list holds one child or none, it returns without hiding anything.
    /// </summary>
    private void BulletAnimHide()
    {
        Transform tfBulletList = m_goBulletList.transform;

        for (int i = tfBulletList.childCount - 1; i >= 0; i--)
        {
            if (tfBulletList.childCount - 1 > 0)
            {
               
                if (tfBulletList.GetChild(i).GetComponentInChildren<PrefabBulletAnim>())
                    tfBulletList.GetChild(i).GetComponentInChildren<PrefabBulletAnim>().Hide();
            }
            else
                return;
        }
    }
    
    /// <summary>
    /// Removes all markers from a previous game. StartGame starts it before showing the panel.
    /// </summary>
    private IEnumerator BulletDestroy()
    {
        if (m_goBulletList.transform.childCount > 0)
            GameObjectManager.AllChildDestroy(m_goBulletList);

        yield return null;
    }

    /// <summary>
    /// After the delay, hides the marker for the given 1-based shot number. The number is clamped
    /// to the current shot count, and the marker at child index number-1 is disabled.
    /// </summary>
    public IEnumerator DisableBulletByTime(float time, float fNowBulletNumber)
    {
        yield return new WaitForSeconds(time);

        if (fNowBulletNumber > Game04DataPlayer.fBulletCount)
            fNowBulletNumber = Game04DataPlayer.fBulletCount;
        
        if (m_goBulletList.transform.childCount > 0)
            m_goBulletList.transform.GetChild((int) fNowBulletNumber - 1).gameObject.SetActive(false);

        yield return null;
    }

    private void DataReset()
    {
        m_bTimeOut = false;
    }

    /// <summary>
    /// Gets the plate value from its name, for example "TargetPlate_7Point" → "7" → 7. A name that
    /// does not parse adds 0, because TryParse sets the out value to 0 on failure.
    /// </summary>
    private void GetTargetPoint(string sTargetName)
    {
        string sPoint = sTargetName.Replace("TargetPlate_", "").Replace("Point", "");

        int nPoint = 0;

        int.TryParse(sPoint, out nPoint);

        m_nPoint += nPoint;
    }

    /// <summary>
    /// Alternates two hit clips by hit count: hit 1 gives (0%2)+1 = "HitA1", and hit 2 gives
    /// "HitA2". Any other type, including "", plays MissA1.
    /// </summary>
    private void ShootSound(string sType)
    {
        if (sType.Equals("HitA"))
            SingletonA<AudioPlayer>.Instance.Play("HitA", "HitA" + ((Game04DataPlayer.fHitBullet - 1 ) % 2 + 1), false);
        else
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
    }

    public bool GetActive()
    {
        return m_goShootPanel.activeSelf;
    }

    public void SetActive(bool bIsActive)
    {
        m_goShootPanel.SetActive(bIsActive);
    }

    /// <summary>
    /// Hides the notify page together with the panel.
    /// </summary>
    public void Close()
    {
        SingletonA<Game04UINotifyPage>.Instance.SetActive(false);
        SetActive(false);
    }


    /// <summary>
    /// Moves the target before the start sequence, so each game begins at the next position in the
    /// cycle.
    /// </summary>
    public void CoStartA()
    {
        Target_pos_Change();
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Resets per-game state and the shared player data, shows only the first round's plate, and
    /// plays Ready. After a further 1.5 s it sets the countdown and opens the round.
    /// </summary>
    private IEnumerator StartGame()
    {
        m_nRet = 0;

        m_nNumberOfBulletFar = 0;

        m_nRoundIndex = 0;

        totalScore = 0;
        scoreBoardTotal.text = "";
        scoreBoardHitNumberPre1.text = "";
        scoreBoardHitNumberPre2.text = "";

        m_bTimeOut = false;
        pointColor = Color.red;
        isMenuOn = false;
        animMenuButton.gameObject.SetActive(true);

        nMenuHitCount = 0;

        Game04DataPlayer.ResetTotalData();
        Game04DataUtil.DataReset();

        Game04DataPlayer.ResetNowData();

        StartCoroutine(BulletDestroy());

        GameObject goUIPlate = m_goTarget.transform.GetChild(m_nRoundIndex).gameObject;
        GameObjectManager.ChildDisable(m_goTarget, goUIPlate.name);

        SetActive(true);
        BulletNumberUIUpdate();

        SingletonA<Game04UINotifyPage>.Instance.SetActive(true);
        SingletonA<Game04UINotifyPage>.Instance.SetNotifyText("StandBy");

        Singleton<BoxTimer>.Instance.StartBoxTimer(false);
        yield return new WaitForSeconds(0.5f);
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Ready", false);

        // Polls every frame until the Ready clip stops; the do form always yields at least one
        // frame.
        do
        {
            yield return null;
        } while (SingletonA<AudioPlayer>.Instance.IsPlaying("Etc", "Ready"));

        yield return new WaitForSeconds(1.5f);

        Singleton<BoxTimer>.Instance.StopBoxTimer();
        SingletonA<Game04UINotifyPage>.Instance.SetActive(false);
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Beep", false);

        // nLimitTime in seconds is converted to milliseconds and split by MHTime.ChangeTimeArray
        // into the three values CountSet receives.
        int[] aLimitTime = MHTime.ChangeTimeArray(SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000);

        Singleton<MHTime>.Instance.CountSet(0, aLimitTime[0], aLimitTime[1], aLimitTime[2]);
        // Opened only after the countdown is set, so LimitOverCheck does not read a timer from an
        // earlier game.
        m_bIsRound = true;
    }

    /// <summary>
    /// Screen-pixel point in, hit type out: "HitA", "MissA", or "" for menu buttons, animals and
    /// shots outside a round. When show is false, no marker, text, effect or sound is produced, but
    /// the shot is still counted.
    /// </summary>
    public string Shooting(float fPointX, float fPointY, bool show)
    {
        // 점타격 사격시 토글 끄기
        if (m_bIsRound)
        {
            if (Singleton<BoxTimer>.Instance.IsUpView())
            {
                Singleton<BoxTimer>.Instance.SetUpView(false);
            }
        }
        else
            return "";

        GameObject goOriginObj = GameObjectManager.GetClickedObject2D(new Vector2(fPointX, fPointY), Camera.main);

        // Canvas units per screen pixel. Markers are placed relative to the screen centre: on a
        // 960×540 screen with a 1920-wide canvas, ratio 2 turns (720, 270) into (480, 0).
        float fRatio = m_tfCanvas.rect.width / Screen.width;

        Text textBullet = null;

        // Every shot in a round counts here, including menu hits; nMenuHitCount is subtracted
        // later where needed.
        Game04DataPlayer.fBulletCount++;

        // Child index of this shot's marker, since markers exist only for shown shots. After 3
        // shots with 1 not shown, the third shot's marker is at index 3-1-1 = 1.
        int nIndex = (int)Game04DataPlayer.fBulletCount - 1 - (int)Game04DataPlayer.fMouseBulletCount;
        if (show)
        {
            GameObjectManager.CreateGameObject(m_goBulletList, m_goBulletPrefab,new Vector2((fPointX - Screen.width / 2) * fRatio, (fPointY - Screen.height / 2) * fRatio));

            // With the per-round soon-bullet setting on, the marker is hidden after
            // fSoonBulletTime seconds.
            if (SingletonA<Setting>.Instance.GetValueBool("bIsSoonBullet", m_nRoundIndex))
                StartCoroutine(DisableBulletByTime(SingletonA<Setting>.Instance.GetValueFloat("fSoonBulletTime"), Game04DataPlayer.fBulletCount));

            textBullet = m_goBulletList.transform.GetChild(nIndex).transform.Find("Count Text").GetComponent<Text>();
        }
        else
            Game04DataPlayer.fMouseBulletCount++;

        string sHitType = "";

        // Any shot first folds an open menu. A Menu Button hit then spreads it again, so hitting
        // that button always leaves the menu open.
        if (isMenuOn)
        {
            animMenuButton.Play("MenuButton_Back", -1, 0f);
            isMenuOn = !isMenuOn;
        }

        // Nothing hit counts as a miss. The marker here shows the raw shot count, without
        // subtracting menu hits.
        if (goOriginObj == null)
        {
            Game04DataPlayer.fMissBullet++;
            if (show)
            {
                textBullet.color = Game04DataUtil.HexToColor(Game04DataUtil.TextColor[7]);

                textBullet.text = Game04DataPlayer.fBulletCount.ToString();

                if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                {
                    movedText.StartMovingText(fPointX, fPointY, false, m_bIsRound);
                }
            }
            sHitType = "MissA";
        }
        else
        {
            // Names are matched by substring in this order, and the first match wins.
            if (goOriginObj.name.Contains("Menu Button"))
            {
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                nMenuHitCount++;
                if (!isMenuOn)
                {
                    animMenuButton.Play("MenuButton_Spread", -1, 0f);
                }
                isMenuOn = !isMenuOn;

                AllUnSelectImage();
                nSelectIndex = 0;
                m_goSelectImages[nSelectIndex].SetActive(true);
                return sHitType;
            }
            else if (goOriginObj.name.Contains("Clear"))
            {
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                AllUnSelectImage();
                nSelectIndex = 0;
                m_goSelectImages[nSelectIndex].SetActive(true);
                ClearButtonAction();
                return sHitType;
            }
            else if (goOriginObj.name.Contains("CP"))
            {
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                AllUnSelectImage();
                nSelectIndex = 1;
                m_goSelectImages[nSelectIndex].SetActive(true);
                // CP only sets the result code; the caller polling Proc acts on 4.
                m_nRet = 4;
                return sHitType;

            }
            else if (goOriginObj.name.Contains("TargetPlate"))
            {
                // fHitBullet drives the hit-sound alternation, and the bullet limit when
                // bIsToBulletUsed is off.
                Game04DataPlayer.fHitBullet++; 
                GetTargetPoint(goOriginObj.name);
                sHitType = "HitA";

                int point = 0;

                // Chooses the displayed value and effect colour only; the score sum was already
                // added by GetTargetPoint. Names outside 1 to 11 leave point at 0 and keep the
                // previous colour.
                switch (goOriginObj.name)
                {
                    case "TargetPlate_1Point":
                        point = 1;
                        pointColor = new Color(0.17f,1f,0.17f,1f);
                        break;
                    case "TargetPlate_2Point":
                        point = 2;
                        pointColor = new Color(0.17f, 1f, 0.17f, 1f);
                        break;
                    case "TargetPlate_3Point":
                        point = 3;
                        pointColor = new Color(1f, 1f, 1f, 1f);
                        break;
                    case "TargetPlate_4Point":
                        point = 4;
                        pointColor = new Color(1f, 1f, 1f, 1f);
                        break;
                    case "TargetPlate_5Point":
                        point = 5;
                        pointColor = new Color(0f, 0.6f, 0.88f, 1f);
                        break;
                    case "TargetPlate_6Point":
                        point = 6;
                        pointColor = new Color(0f, 0.6f, 0.88f, 1f);
                        break;
                    case "TargetPlate_7Point":
                        point = 7;
                        pointColor = new Color(0.88f, 0.02f, 0.07f, 1f);
                        break;
                    case "TargetPlate_8Point":
                        point = 8;
                        pointColor = new Color(0.88f, 0.02f, 0.07f, 1f);
                        break;
                    case "TargetPlate_9Point":
                        point = 9;
                        pointColor = new Color(1f, 0.9f, 0f, 1f);
                        break;
                    case "TargetPlate_10Point":
                        point = 10;
                        pointColor = new Color(1f, 0.9f, 0f, 1f);
                        break;
                    case "TargetPlate_11Point":
                        point = 11;
                        pointColor = new Color(0.4f, 0f, 1f, 1f);
                        break;

                }

                if (show)
                {
                    // The marker shows the shot number excluding menu hits.
                    textBullet.text = (Game04DataPlayer.fBulletCount - nMenuHitCount).ToString();

                    if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                    {
                        movedText.StartMovingText(fPointX, fPointY, pointColor, point, m_bIsRound);
                    }
                }
                SubScore(point);
            }
            else if (goOriginObj.name.Contains("Boar"))
            {
                // Animal hits blink the hit object and count as neither hit nor miss. Their ""
                // type still reaches ShootSound, which plays the miss clip.
                StartCoroutine(target_blink(goOriginObj));
            }
            else if (goOriginObj.name.Contains("deer"))
            {
                StartCoroutine(target_blink(goOriginObj));
            }
            else if (goOriginObj.name.Contains("duck"))
            {
                StartCoroutine(target_blink(goOriginObj));
            }
            else if (goOriginObj.name.Contains("pheasant"))
            {
                StartCoroutine(target_blink(goOriginObj));
            }
            else
            {
                // Any other named object counts as a miss.
                Game04DataPlayer.fMissBullet++;
                if (show)
                {
                    textBullet.color = Game04DataUtil.HexToColor(Game04DataUtil.TextColor[7]);

                    textBullet.text = (Game04DataPlayer.fBulletCount - nMenuHitCount).ToString();


                    if (SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect"))
                    {
                        movedText.StartMovingText(fPointX, fPointY, false, m_bIsRound);

                    }
                }
                sHitType = "MissA";
            }
        }
        // The limit check after each counted shot can end the round right here.
        BulletNumberUIUpdate();

        CheckUsedUpAllBullet();

        if (show)
            ShootSound(sHitType);

        return sHitType;
    }

    /// <summary>
    /// Blinks the first child Image five times, 0.1 s off and 0.1 s on, for 1 s of real time
    /// regardless of timeScale.
    /// </summary>
    private IEnumerator target_blink(GameObject target) {
        int blink_length = 0;

        while (blink_length < 5) {
            target.GetComponentInChildren<Image>().color = Color.clear;
            yield return new WaitForSecondsRealtime(0.1f);
            target.GetComponentInChildren<Image>().color = Color.white;
            yield return new WaitForSecondsRealtime(0.1f);
            blink_length++;
        }

    }

    /// <summary>
    /// Adds to the total and keeps a two-slot history. The first hit fills only the newer slot, and
    /// later hits shift it into the older one. Hits 5, 7, 9 show total 21, older "7", newer "9".
    /// </summary>
    private void SubScore(int hitPoint) {

        totalScore += hitPoint;
        scoreBoardTotal.text = totalScore.ToString();

        

        if(scoreBoardHitNumberPre2.text.Equals(""))
        {
            scoreBoardHitNumberPre2.text = hitPoint.ToString();
            return;
        }

        scoreBoardHitNumberPre1.text = scoreBoardHitNumberPre2.text;
        scoreBoardHitNumberPre2.text = hitPoint.ToString();

    }

    /// <summary>
    /// Shows remaining / limit. With a limit of 10 and 3 shots including 1 menu hit, bullets-used
    /// mode shows "8   /   10". Otherwise it counts hits instead of shots.
    /// </summary>
    private void BulletNumberUIUpdate()
    {
        float fResult = 0;

        if (m_textBulletCount == null)
            return;

        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
            fResult = Game04DataPlayer.fBulletCount - nMenuHitCount;
        else
            fResult = Game04DataPlayer.fHitBullet;

        m_textBulletCount.text = SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) - fResult + "   /   " + SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex);
    }

    /// <summary>
    /// Uses the same count as BulletNumberUIUpdate. Reaching the limit ends the round with
    /// "GoodShoot", unless a timeout has already ended it.
    /// </summary>
    private bool CheckUsedUpAllBullet()
    {
        int nResult;

        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
            nResult = (int) Game04DataPlayer.fBulletCount - nMenuHitCount;
        else
            nResult = (int) Game04DataPlayer.fHitBullet;


        if (SingletonA<Setting>.Instance.GetValueInt("nLimitBulletCount", m_nRoundIndex) <= nResult)
        {
            if (!m_bTimeOut)
            {
                m_sNotifyMessage = "GoodShoot";
                StartCoroutine(RoundEnd());
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each frame in a round, Count returning false means the countdown ran out. RoundEnd clears
    /// m_bIsRound before its first yield, so it is started only once per timeout.
    /// </summary>
    private IEnumerator LimitOverCheck()
    {
        while (true)
        {
            yield return null;

            if (m_bIsRound == true)
            {
                System.TimeSpan elapsed = new System.TimeSpan();
                if (!Singleton<MHTime>.Instance.Count(ref elapsed, MHTime.ECountType.Up))
                {
                    m_bTimeOut = true;
                    m_sNotifyMessage = "TimeOut";
                    StartCoroutine(RoundEnd());
                }
            }
        }
    }

    /// <summary>
    /// The round closes at once, before any yield, so further shots and timeout checks stop. The
    /// screen is read after WaitForEndOfFrame because ReadPixels needs the finished frame.
    /// </summary>
    private IEnumerator RoundEnd()
    {
        if (isMenuOn)
        {
            animMenuButton.Play("MenuButton_Default");
            isMenuOn = false;
        }
        m_bIsRound = false;

        BulletAnimHide();

        yield return new WaitForEndOfFrame();

        // Captures a centred 9:16 strip. At 1920×1080 the width is 1080/1.7777778 = 607.5, giving
        // a 607-pixel texture read from x = 960 - 303.75 = 656.25. One texture is stored per round
        // index.
        Game04DataUtil.m_ttTexture2Ds[m_nRoundIndex] = new Texture2D((int)(Screen.height / 1.7777778f), Screen.height, TextureFormat.RGB24, false);
        Game04DataUtil.m_ttTexture2Ds[m_nRoundIndex].ReadPixels(new Rect(Screen.width / 2 - Screen.height / 1.7777778f / 2, 0, Screen.height / 1.7777778f, Screen.height), 0, 0);
        Game04DataUtil.m_ttTexture2Ds[m_nRoundIndex].Apply();


        float fTotalTime = Singleton<MHTime>.Instance.GetStopWatchElapsed();

        // A timeout records the full limit in milliseconds and jumps to the last round, so the
        // increment below ends the game.
        if (m_bTimeOut)
        {
            fTotalTime = (SingletonA<Setting>.Instance.GetValueInt("nLimitTime") * 1000f);

            Game04DataPlayer.fTotalTime = fTotalTime;

            m_nRoundIndex = m_nRoundMaxIndex;
        }
        else
            Game04DataPlayer.fTotalTime = fTotalTime;
        
        Game04DataPlayer.fTotalHitBullet += Game04DataPlayer.fHitBullet;
        Game04DataPlayer.fTotalMissBullet += Game04DataPlayer.fMissBullet;
        // Menu hits are excluded from the total bullet count.
        Game04DataPlayer.fTotalBulletCount += Game04DataPlayer.fBulletCount - nMenuHitCount;

        DataReset();

        m_nRoundIndex++;

        // Moves to the next plate while the index is within the max; otherwise it finalises.
        if (m_nRoundMaxIndex >= m_nRoundIndex)
            NextRoundTargetShow();
        else
        {
            m_nRoundIndex = m_nRoundMaxIndex;
            SingletonA<Game04UINotifyPage>.Instance.SetNotifyText(m_sNotifyMessage);
            SingletonA<Game04UINotifyPage>.Instance.SetActive(true);

            float fShootTime = Game04DataPlayer.fTotalTime;
            // Score is the plate sum minus misses × penalty: 40 points, 3 misses and penalty 2
            // give 34.
            float fPoint = m_nPoint - (Game04DataPlayer.fTotalMissBullet * SingletonA<Setting>.Instance.GetValueInt("nPanelty"));

            int nGrade = 30;

            // The grade is 1 + the first level index whose threshold is ≤ the score, or 30 if none
            // is. With thresholds 50, 40, 30, a score of 34 gives grade 3.
            for (int i = 0; i < 30; i++)
            {
                int score = SingletonA<Setting>.Instance.GetValueInt("nLevelPoint", i);
                if (fPoint >= score)
                {
                    nGrade = i + 1;
                    break;
                }
            }
            
            m_nPoint = 0;

            // Row layout: grade, 3, penalty, total hits, total misses, score, total time, shoot
            // time, penalty.
            float[] fInfo = new float[] { nGrade, 3f,
            SingletonA<Setting>.Instance.GetValueInt("nPanelty"),
            Game04DataPlayer.fTotalHitBullet,
            Game04DataPlayer.fTotalMissBullet, 
            fPoint, 
            Game04DataPlayer.fTotalTime,
            fShootTime,
            SingletonA<Setting>.Instance.GetValueInt("nPanelty")};

            // Inserted at the front, so the newest result comes first.
            Game04DataUtil.m_listPushData.Insert(0, fInfo);
             
            Singleton<BoxTimer>.Instance.SetUpView(false);
            // Signals completion to the caller polling Proc.
            m_nRet = 2;
        }
    }

    /// <summary>
    /// Hides the previous plate, shows this round's plate, reopens the round, and resets the
    /// countdown. Here nLimitTime is passed directly as CountSet's last argument.
    /// </summary>
    private void NextRoundTargetShow()
    {
        m_bIsRound = true;
        GameObject goBeforePlate = m_goTarget.transform.GetChild(m_nRoundIndex - 1).gameObject;
        GameObject goUIPlate = m_goTarget.transform.GetChild(m_nRoundIndex).gameObject;
        goBeforePlate.SetActive(false);
        goUIPlate.SetActive(true);

        if (SingletonA<Setting>.Instance.GetValueBool("bIsToBulletUsed", m_nRoundIndex))
            m_nNumberOfBulletFar += (int) Game04DataPlayer.fBulletCount - nMenuHitCount;
        else
            m_nNumberOfBulletFar += (int)Game04DataPlayer.fHitBullet;
        
        Singleton<MHTime>.Instance.CountSet(0, 0, 0, SingletonA<Setting>.Instance.GetValueInt("nLimitTime"));

        SingletonA<Game04UINotifyPage>.Instance.SetActive(false);

        BulletNumberUIUpdate();
    }

    /// <summary>
    /// Keys act only when the box timer is not locked and no notify page is shown. With the panel
    /// inactive, keys are ignored unless m_nRet is still 0. S spreads the menu or activates the
    /// highlighted item, M folds it, SM ends the round, and L/R move the highlight.
    /// </summary>
    public void OnKeypadBegan(string keys)
    {
        if (Singleton<BoxTimer>.Instance.GetRunLock())
            return;

        if (!m_goShootPanel.activeInHierarchy && m_nRet != 0)
            return;

        if (SingletonA<Game04UINotifyPage>.Instance.GetActive())
            return;

        if (keys.CompareTo("S") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            if (isMenuOn == true)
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

        if (keys.CompareTo("M") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            if (isMenuOn == true)
            {
                animMenuButton.Play("MenuButton_Back", -1, 0f);

                isMenuOn = !isMenuOn;
            }
            return;
        }

        if (keys.CompareTo("SM")== 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            // Stops both timers, then ends the round with "End".
            Singleton<BoxTimer>.Instance.StopBoxTimer();
            Singleton<MHTime>.Instance.StopCount();
            m_sNotifyMessage = "End";
            StartCoroutine(RoundEnd());
            return;
        }

        if (keys.CompareTo("L")== 0)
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

    /// <summary>
    /// StartGame shows the button again at the next game.
    /// </summary>
    internal void HideMenuButton()
    {
        animMenuButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Polled by the caller for the result code described at m_nRet.
    /// </summary>
    public int Proc()
    {
        return m_nRet;
    }

    /// <summary>
    /// Resets the menu animation and stops the countdown, then ends the round with "End". RoundEnd
    /// clears isMenuOn if it is still set.
    /// </summary>
    private void ClearButtonAction()
    {
        animMenuButton.Play("MenuButton_Default");
        Singleton<MHTime>.Instance.StopCount();
        m_sNotifyMessage = "End";
        StartCoroutine(RoundEnd());
    }

    /// <summary>
    /// Sets result code 3 after folding the menu.
    /// </summary>
    IEnumerator BackButtonAction()
    {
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

    /// <summary>
    /// Moves the highlight between the two menu items with wraparound, only while the menu is open.
    /// From index 1, moving up gives 2, which wraps to 0.
    /// </summary>
    private void SelectButton(bool up)
    {
        if (isMenuOn == false) return;

        AllUnSelectImage();

        if (up)
        {
            nSelectIndex++;
            if (nSelectIndex > 1)
                nSelectIndex = 0;
        }
        else
        {
            nSelectIndex--;
            if (nSelectIndex < 0)
                nSelectIndex = 1;
        }
        m_goSelectImages[nSelectIndex].SetActive(true);

    }

}
