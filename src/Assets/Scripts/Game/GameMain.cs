/*
 * Boots the game and runs it as a state machine held in the static eGAME_STATE. Start loads
 * settings, ranks, pages and audio, registers the touch, serial and keypad callbacks, then sets
 * PORTOPEN and launches CoProc. Each frame CoProc polls the Proc code of the page for the current
 * state and moves between SHOOTER, START, RESULT, NOTICE and END; END quits through AppManager.
 * The input handlers send touches and keys to whichever page matches the current state. They drop
 * input while the notify page is open or while bIsInstallBootCheck is false. On Windows, when the
 * named process is running, HttpHandler play counts decide whether a game may start or continue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMainScript : MonoBehaviour
{
    //게임 실행프로세스 이름(윈도우는 대문자로 표시, 리눅스는 소문자로 표시됨)
    public static readonly String strProcess = "GPCalculate";  

    /// <summary>
    /// Static so other code can read the phase; CoProc writes it, and the input handlers only read
    /// it to pick the target page.
    /// </summary>
    public static GAME_STATE eGAME_STATE;
    /// <summary>
    /// Gates page dispatch for touch and keypad input: false until Start finishes, and cleared for
    /// the length of FullScreenCheck.
    /// </summary>
    private bool bIsInstallBootCheck = false;
    
    [SerializeField]
    private GameObject cursorObj;
    /// <summary>
    /// Seconds left before cursorObj is hidden; it is reset to 1 on every mouse move.
    /// </summary>
    private float cursorVisibleTime;
    /// <summary>
    /// Last mouse position seen by Update, used to detect movement between frames.
    /// </summary>
    private Vector3 vector3MousePosition;

    /// <summary>
    /// Runs before Start, so the screen settings are in place before any page is started.
    /// </summary>
    void Awake()
    {
        // 화면 대기 시간 없음..
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // 32비트 안드로이드는 FullScreenMode 변경 안되므로 해상도로 대체
        Screen.SetResolution(1080, 1920, true);
    }

    /// <summary>
    /// Loads data first, then starts each page and closes them all so every page begins hidden;
    /// CoProc, launched near the end, reopens the ready page on its first frame.
    /// </summary>
    void Start()
    {
        // 커서를 숨김
        Cursor.visible = false;
        cursorObj.SetActive(false);

        /// 셋팅 값 읽기
        SingletonA<Setting>.Instance.Load("setting_game103"); // 공통셋팅 오버 라이딩

        // 로그 파일
        MHLogManager.LoadLog();

        /// 플레이어 랭킹 정보 읽기
        Singleton<GameRankManager>.Instance.LoadRankData();

        Singleton<GameUIShootPage>.Instance.StartA();
        Singleton<MHTime>.Instance.StartA();
        Singleton<GameUIShooterReadyPage>.Instance.StartA();
        Singleton<GameUIResultPage>.Instance.StartA();
        Singleton<GameUINoticePage>.Instance.StartA();

        SingletonA<MHAlwaysOnTop>.Instance.BringWindowToTop();
                
        /// Audio 로딩
        SingletonA<AudioPlayer>.Instance.Load("Etc");
        SingletonA<AudioPlayer>.Instance.Load("Hit");
        SingletonA<AudioPlayer>.Instance.Load("MissA");
        SingletonA<AudioPlayer>.Instance.Load("MissB");
        
        /// 터치 이벤트
        Singleton<MHTouchesEvent>.Instance.SetCallbackTouchBegan(OnTouchesBegan);
        Singleton<MHTouchesEvent>.Instance.SetCallbackTouchMoved(OnTouchesMoved);

        // Every page is closed here; the PORTOPEN step in CoProc reopens the ready page and the
        // boot rank view.
        SingletonA<GameUINotifyPage>.Instance.Close();
        Singleton<GameUIShootPage>.Instance.Close();
        Singleton<GameUIResultPage>.Instance.Close();
        Singleton<GameUIShooterReadyPage>.Instance.Close();
        Singleton<GameUINoticePage>.Instance.Close();

        Singleton<MHSerialInterface>.Instance.StartA();  // 따로인터페이스 입력되는 값 Y+1440 시키지 말고 함수 포인터 사용.
        // Serial touch-ended events go through OnTouchesEndedPort, which shifts Y by the screen
        // height before the usual dispatch.
        Singleton<MHSerialInterface>.Instance.SetCallbackTouchEnded(OnTouchesEndedPort);
        
        Singleton<MHSerialInterface>.Instance.SetCallbackKeypadBegan(OnKeypadBegan);

        int nEffectVolume = SingletonA<Config>.Instance.GetValueInt("effectvolume");
        // The config value is a percentage, so 80 sets the global listener volume to 0.8.
        AudioListener.volume = nEffectVolume * 0.01F;

        Singleton<ConnectPanel>.Instance.StartA(); //시리얼포트

        // Play counts are read only on Windows, and only when the named process is running.
        if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)          //서버 연결
        {
            if (MHFileManager.ProcessCheck(strProcess))
            {
                Singleton<HttpHandler>.Instance.ReadCount();
                Singleton<HttpHandler>.Instance.ReadLocalData("9emag");
            }
        }

        // On its first frame, CoProc sees PORTOPEN, shows the ready page and the boot rank list,
        // and moves to SHOOTER.
        eGAME_STATE = GAME_STATE.PORTOPEN;

        StartCoroutine(CoProc());

        // Only from this point do the touch and keypad handlers pass input on to the pages.
        bIsInstallBootCheck = true;
    }

    /// <summary>
    /// Releases the serial link by platform: NativeInternaluart on Android, MHSerialInterface
    /// elsewhere, the same branch used by AppManager.Quit.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
            Singleton<NativeInternaluart>.Instance.AppQuit();
        else
            Singleton<MHSerialInterface>.Instance.Release();

        Application.Quit();
    }

    /// <summary>
    /// 메뉴 영역 밖을 눌렀나 확인하고 싶을 경우
    /// </summary>
    /// <param name="x">Bullet.DataX</param>
    /// <param name="y">Bullet.DataY</param>
    void OnTouchesMoved(float x, float y)
    {
    }

    /// <summary>
    /// Registered in Start as the touch-began callback but has an empty body, so only touch-ended
    /// events reach the pages.
    /// </summary>
    void OnTouchesBegan(float x, float y)
    {
    }

    /// <summary>
    /// Passes a finished touch to the page for the current state with the last flag true.
    /// ConnectSerialPort runs before any check, so it is called even when the touch is then
    /// dropped.
    /// </summary>
    void OnTouchesEnded(float x, float y)
    {
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();

        // While the notify page is open, every touch is swallowed here.
        if (SingletonA<GameUINotifyPage>.Instance.GetActive())
        {
            return;
        }

        if (bIsInstallBootCheck == false)
            return;

        // PORTOPEN, END and WAITING have no branch, so touches in those states do nothing.
        if (eGAME_STATE == GAME_STATE.SHOOTER)
        {
            Singleton<GameUIShooterReadyPage>.Instance.UIOnClick(x, y, true);
        }
        else if (eGAME_STATE == GAME_STATE.RESULT)
        {
            Singleton<GameUIResultPage>.Instance.UIOnClick(x, y, true);
        }
        else if (eGAME_STATE == GAME_STATE.START)
        {
            Singleton<GameUIShootPage>.Instance.Shooting(x, y, true);
        }
        else if (eGAME_STATE == GAME_STATE.NOTICE)
        {
            Singleton<GameUINoticePage>.Instance.UIOnClick(x, y, true);
        }
    }
    /// <summary>
    /// Same dispatch as the two-argument overload, but the caller supplies the flag; Update passes
    /// false for mouse clicks.
    /// </summary>
    void OnTouchesEnded(float x, float y, bool show)
    {
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();

        if (SingletonA<GameUINotifyPage>.Instance.GetActive())
        {
            return;
        }

        if (bIsInstallBootCheck == false)
            return;

        if (eGAME_STATE == GAME_STATE.SHOOTER)
        {
            Singleton<GameUIShooterReadyPage>.Instance.UIOnClick(x, y, show);
        }
        else if (eGAME_STATE == GAME_STATE.RESULT)
        {
            Singleton<GameUIResultPage>.Instance.UIOnClick(x, y, show);
        }
        else if (eGAME_STATE == GAME_STATE.START)
        {
            Singleton<GameUIShootPage>.Instance.Shooting(x, y, show);
        }
        else if (eGAME_STATE == GAME_STATE.NOTICE)
        {
            Singleton<GameUINoticePage>.Instance.UIOnClick(x, y, show);
        }
    }

    /// <summary>
    /// Serial coordinates are offset by Screen.height before dispatch; with a 1920-high screen, y
    /// 100 from the port becomes 2020.
    /// </summary>
    void OnTouchesEndedPort(float x, float y)
    {
        OnTouchesEnded(x, y + Screen.height);
    }

    /// <summary>
    /// UD and LR set the cursor lock before the notify and boot gates, so they work even while page
    /// input is blocked. Every code, including those two, is then forwarded to the current state's
    /// page.
    /// </summary>
    void OnKeypadBegan(String keys)
    {
        Singleton<ConnectPanel>.Instance.ConnectSerialPort(); 

        if (keys.Equals("UD"))
        {
            Singleton<ConnectPanel>.Instance.LockCursor(true);
        }
        else if (keys.Equals("LR"))
        {
            Singleton<ConnectPanel>.Instance.LockCursor(false);
        }

        if (SingletonA<GameUINotifyPage>.Instance.GetActive())
        {
            return;
        }

        if (bIsInstallBootCheck == false)
            return;

        if (eGAME_STATE == GAME_STATE.SHOOTER)
        {
            Singleton<GameUIShooterReadyPage>.Instance.OnKeypadBegan(keys);
        }
        else if (eGAME_STATE == GAME_STATE.RESULT)
        {
            Singleton<GameUIResultPage>.Instance.OnKeypadBegan(keys);
        }
        else if (eGAME_STATE == GAME_STATE.START)
        {
            Singleton<GameUIShootPage>.Instance.OnKeypadBegan(keys);
        }
        else if (eGAME_STATE == GAME_STATE.NOTICE)
        {
            Singleton<GameUINoticePage>.Instance.OnKeypadBegan(keys);
        }
    }

    /// <summary>
    /// Runs for the app's lifetime and yields one frame at the top of each pass, so a state set in
    /// one pass is handled on the next frame. Page Proc codes drive the transitions, and any code
    /// not listed leaves the state unchanged.
    /// </summary>
    IEnumerator CoProc()
    {
        while (true)
        {
            yield return null;

            if (eGAME_STATE == GAME_STATE.PORTOPEN)
            {
                Singleton<GameUIShooterReadyPage>.Instance.StartShow();
                Singleton<GameUIResultPage>.Instance.BootRankShow();

                eGAME_STATE = GAME_STATE.SHOOTER;
            }
            else if (eGAME_STATE == GAME_STATE.SHOOTER)
            {
                // Ready page codes: 0 keeps the idle timer counting, 1 starts a game, 2 quits, and
                // 3 opens the result page.
                int res = Singleton<GameUIShooterReadyPage>.Instance.Proc();

                if (res == 0)
                {
                    // A false return from MHTime.Count ends the app from the ready page.
                    if (!Singleton<MHTime>.Instance.Count(MHTime.ECountType.Up))
                        eGAME_STATE = GAME_STATE.END;
                }
                else if (res == 1)
                {
                    Singleton<GameUIShooterReadyPage>.Instance.Close();
                    // The shoot page is started before the play-count check, so a negative count
                    // still leads to END after the page was started.
                    Singleton<GameUIShootPage>.Instance.CoStartA();

                    if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)          //서버 연결
                    {
                        if (MHFileManager.ProcessCheck(strProcess))
                        {
                            // WriteCount(1) is made before each game; if playCount is below zero
                            // afterwards, the app goes to END instead of START.
                            Singleton<HttpHandler>.Instance.WriteCount(1);

                            if (Singleton<HttpHandler>.Instance.playCount < 0)
                                eGAME_STATE = GAME_STATE.END;
                            else
                                eGAME_STATE = GAME_STATE.START;
                        }
                        else
                        {
                            eGAME_STATE = GAME_STATE.START;
                        }
                    }
                    else
                    {
                        eGAME_STATE = GAME_STATE.START;
                    }
                }
                else if (res == 2)
                {
                    eGAME_STATE = GAME_STATE.END;
                }
                else if (res == 3)
                {
                    eGAME_STATE = GAME_STATE.RESULT;
                    Singleton<GameUIShooterReadyPage>.Instance.Close();
                    Singleton<GameUIResultPage>.Instance.SetActive(true, false);
                }
            }
            else if (eGAME_STATE == GAME_STATE.START)
            {
                // Shoot page codes: 1 or 2 finish the round, 3 is ignored, and 4 quits.
                int res = Singleton<GameUIShootPage>.Instance.Proc();

                if (res == 1 || res == 2)
                {
                    // The state becomes RESULT before the wait, so input during the 2 or 5 second
                    // delay goes to the result page while the shoot page is still on screen.
                    eGAME_STATE = GAME_STATE.RESULT;

                    Singleton<GameUIResultPage>.Instance.PushRankData();

                    // A failed round holds the shoot screen for 2 seconds and any other round for
                    // 5; CoProc does nothing else during this wait.
                    if (GameDataPlayer.bIsFail)
                    {
                        yield return new WaitForSeconds(2.0F);
                    }
                    else
                    {
                        yield return new WaitForSeconds(5.0F);
                    }

                    Singleton<GameUIShootPage>.Instance.Close();
                    Singleton<GameUIResultPage>.Instance.StartShow(0);
                }
                else if (res == 3)
                {
                }
                else if (res == 4)
                {
                    eGAME_STATE = GAME_STATE.END;
                }
            }
            else if (eGAME_STATE == GAME_STATE.RESULT)
            {
                // Result page codes: 0 keeps the idle timer counting, 1 plays again, 2 quits, and
                // 4 opens the notice; other codes are ignored.
                int res = Singleton<GameUIResultPage>.Instance.Proc();

                // 오래 동안 미 사용이면 끄기, 오래 동안 사용 안하면 끄기 전에 리스트를 보여 준다.
                if (res == 0)
                {
                    if (!Singleton<MHTime>.Instance.Count(MHTime.ECountType.Up))
                    {
                        eGAME_STATE = GAME_STATE.END;
                    }
                }
                else if (res == 1)
                {
                    // The ready page is shown before the play-count check, so it appears even when
                    // playCount is zero and the next step is END.
                    Singleton<GameUIResultPage>.Instance.Close();
                    Singleton<GameUIShooterReadyPage>.Instance.StartShow();

                    if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)          //서버 연결
                    {
                        if (MHFileManager.ProcessCheck(strProcess))
                        {
                            // Unlike the below-zero test made before a game, only a count of
                            // exactly zero ends the app here.
                            if (Singleton<HttpHandler>.Instance.playCount == 0)
                                eGAME_STATE = GAME_STATE.END;
                            else
                                eGAME_STATE = GAME_STATE.SHOOTER;
                        }
                        else
                        {
                            eGAME_STATE = GAME_STATE.SHOOTER;
                        }
                    }
                    else
                    {
                        eGAME_STATE = GAME_STATE.SHOOTER;
                    }
                }
                // 종료 하기를 누르면..
                else if (res == 2)
                {
                    eGAME_STATE = GAME_STATE.END;
                }
                else if (res == 4)
                {
                    // CoProc has no NOTICE branch, so it only yields each frame while that state
                    // lasts; touches and keys still reach the notice page.
                    eGAME_STATE = GAME_STATE.NOTICE;
                }
            }
            else if (eGAME_STATE == GAME_STATE.END)
            {

                // When playCount is zero, one more WriteCount(1) is made before quitting.
                if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)          //서버 연결
                {
                    if (MHFileManager.ProcessCheck(strProcess))
                    {
                        if (Singleton<HttpHandler>.Instance.playCount == 0)
                            Singleton<HttpHandler>.Instance.WriteCount(1);
                    }
                }
                // WAITING has no branch, so the END step does not repeat on frames that run after
                // AppManager.Quit returns.
                eGAME_STATE = GAME_STATE.WAITING;
                yield return new WaitForSeconds(0.3F);

                AppManager.Quit();
            }
        }
    }

    /// <summary>
    /// Moves the custom cursor and turns mouse releases and keyboard keys into the same handlers
    /// that serial input uses.
    /// </summary>
    private void Update()
    {           
        //마우스 커서 위치 
        if (Input.mousePosition != vector3MousePosition)
        {
            // On movement, the sprite follows the mouse at z 0 and gets 1 second of visibility; at
            // 60 fps it hides after about 60 still frames.
            cursorObj.SetActive(true);
            Vector3 vector3WorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            cursorObj.transform.position = new Vector3(vector3WorldPosition.x, vector3WorldPosition.y, 0);
            vector3MousePosition = Input.mousePosition;

            cursorVisibleTime = 1;
        }
        else
        {
            if(cursorVisibleTime > 0)
            {
                cursorVisibleTime -= Time.deltaTime;
                if(cursorVisibleTime <= 0)
                {
                    cursorObj.SetActive(false);
                }
            }
        }
        // 마우스 커서 위치
        if (Input.mousePosition != vector3MousePosition)
        {
            Cursor.visible = true;      //커서 보임
            vector3MousePosition = Input.mousePosition;
        }
        else
        {
            Cursor.visible = false;     //커서 숨김
        }
        
        // A mouse release uses the three-argument overload with false and no Y offset, unlike
        // serial touches.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            OnTouchesEnded(Input.mousePosition.x, Input.mousePosition.y, false);
        }
        // Keys are tested in order and only the first match in a frame is sent; pressing Up and
        // Down together sends only U.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            OnKeypadBegan("U");
            return;
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            OnKeypadBegan("D");
            return;
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnKeypadBegan("L");
            return;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnKeypadBegan("R");
            return;
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            OnKeypadBegan("S");
            return;
        }
        else if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl))
        {
            OnKeypadBegan("SM");
            return;
        }
        else if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            OnKeypadBegan("M");
            return;
        }
        else if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // Left Shift makes the same unlock call as the LR code, but directly rather than
            // through OnKeypadBegan.
            Singleton<ConnectPanel>.Instance.LockCursor(false);
        }
    }

    /// <summary>
    /// After 3 seconds it blocks page input. If MHFileManager.CreateFile is true, it runs
    /// NativeInternaluart.FullScreenCheck, waits 0.5 s and clears InputDisplay. Input is reopened
    /// at the end either way.
    /// </summary>
    IEnumerator FullScreenCheck()
    {
        yield return new WaitForSeconds(3f);
        bIsInstallBootCheck = false;

        if (MHFileManager.CreateFile)
        {
            Singleton<NativeInternaluart>.Instance.FullScreenCheck();
            yield return new WaitForSeconds(0.5F);

            SingletonA<InputDisplay>.Instance.Clear();
        }

        bIsInstallBootCheck = true;
    }
}
