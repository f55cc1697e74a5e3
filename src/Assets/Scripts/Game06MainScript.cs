/*
 * Runs the game's top-level flow. Start sets up settings, audio, the UI page singletons and input
 * callbacks, then launches CoProc. CoProc is a once-per-frame state machine over the static
 * eGAME_STATE: it polls the current page's Proc code and moves between the ready page (SHOOTER),
 * the shooting page (START), the result page (RESULT) and END, which quits. Serial-port touches,
 * and mouse and key input polled in Update, go to whichever page matches the current state. On
 * Windows, when ProcessCheck passes, a play count in HttpHandler decides whether another round may
 * begin.
 */
using System;
using System.Collections;
using UnityEngine;

public class Game06MainScript : MonoBehaviour
{
    /// <summary>
    /// Process name given to MHFileManager.ProcessCheck. When that check passes on Windows, the
    /// play count is read in Start and written when a round starts and at END.
    /// </summary>
    public static readonly string strProcess = "GPCalculate";
    /// <summary>
    /// CoProc tests only PORTOPEN, SHOOTER, START, RESULT and END. WAITING has no branch, so once
    /// END sets it the loop just yields every frame.
    /// </summary>
    public enum GAME_STATE{
		PORTOPEN = 0,
		WARNING,
		RULES,
		START,
		SETTING,
        SHOOTER,
        RESULT,
        WAITING,
        END,        
        TIMER
	}
	public static GAME_STATE eGAME_STATE;
    /// <summary>
    /// Input gate: every input handler returns early while this is false. Start sets it true last,
    /// and FullScreenCheck clears it while its check runs.
    /// </summary>
    private bool bIsInstallBootCheck = false;
    [SerializeField]
    private GameObject cursorObj;
    /// <summary>
    /// Seconds left before the on-screen cursor object is hidden; each mouse movement resets it to
    /// one second.
    /// </summary>
    private float cursorVisibleTime;
    /// <summary>
    /// Mouse position at the last detected movement, compared every frame in Update.
    /// </summary>
    private Vector3 vector3MousePosition;

    private void Awake()
    {        
        // Keeps the display from sleeping and requests a full-screen 1080 by 1920 resolution
        // before Start runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Screen.SetResolution(1080, 1920, true);
    }

    private void Start()
    {
        // Both the system cursor and the cursor object start hidden; Update shows the object only
        // once the mouse moves.
        Cursor.visible = false;
        cursorObj.SetActive(false);

        SingletonA<Setting>.Instance.Load("setting_game6");
        MHLogManager.LoadLog();

        // Pages are initialised with StartA here and then all closed below. Nothing is visible
        // until CoProc's first PORTOPEN pass calls StartShow on the ready page.
        Singleton<Game06UIShootPage>.Instance.StartA();
        Singleton<Game06UIShooterReadyPage>.Instance.StartA();
        Singleton<MHTime>.Instance.StartA();
        SingletonA<MHAlwaysOnTop>.Instance.BringWindowToTop();

        // These bank names are the first argument of later Play calls, such as the Button and
        // MissA1 sounds in the rule page.
        SingletonA<AudioPlayer>.Instance.Load("Etc");
        SingletonA<AudioPlayer>.Instance.Load("HitA");
        SingletonA<AudioPlayer>.Instance.Load("MissA");

        Singleton<MHTouchesEvent>.Instance.SetCallbackTouchBegan(OnTouchesBegan);
        Singleton<MHTouchesEvent>.Instance.SetCallbackTouchMoved(OnTouchesMoved);

        SingletonA<Game06UINotifyPage>.Instance.Close();
        Singleton<Game06UIShootPage>.Instance.Close();
        SingletonA<Game06UIResultPage>.Instance.Close();
        Singleton<Game06UIShooterReadyPage>.Instance.Close();

        Singleton<MHSerialInterface>.Instance.StartA();
        // Touch ends from the serial port pass through OnTouchesEndedPort, which shifts y before
        // the usual routing. Keypad codes go straight to OnKeypadBegan.
        Singleton<MHSerialInterface>.Instance.SetCallbackTouchEnded(OnTouchesEndedPort);
        Singleton<MHSerialInterface>.Instance.SetCallbackKeypadBegan(OnKeypadBegan);

        // The config value is a percentage: an effectvolume of 80 gives an AudioListener.volume of
        // 0.8.
        AudioListener.volume = SingletonA<Config>.Instance.GetValueInt("effectvolume") * 0.01f;

        Singleton<ConnectPanel>.Instance.StartA();

        // The play count and local data are loaded before the first round only on Windows, and
        // only when ProcessCheck passes.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (MHFileManager.ProcessCheck(strProcess) == true)
            {
                Singleton<HttpHandler>.Instance.ReadCount();
                Singleton<HttpHandler>.Instance.ReadLocalData("6emag");
            }
        }

        // The state must be PORTOPEN before the coroutine starts so that its first pass opens the
        // ready page. The input gate opens only after all the setup above.
        eGAME_STATE = GAME_STATE.PORTOPEN;
        StartCoroutine(CoProc());
        bIsInstallBootCheck = true;

    }

    /// <summary>
    /// On Android the native UART is shut down; on every other platform the serial interface is
    /// released.
    /// </summary>
    void OnApplicationQuit()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Singleton<NativeInternaluart>.Instance.AppQuit();
        }
        else
        {
            Singleton<MHSerialInterface>.Instance.Release();
        }
        Application.Quit();
    }

    void OnTouchesMoved(float x, float y)
    {

    }

    void OnTouchesBegan(float x, float y)
    {

    }

    /// <summary>
    /// Each touch first tries to connect the serial port, even while input is gated. It is dropped
    /// while the notify panel is active. Otherwise it goes to the ready page in SHOOTER, the
    /// shooting page in START or the result page in RESULT, and any other state ignores it. This
    /// overload always passes show as true.
    /// </summary>
    void OnTouchesEnded(float x, float y)
    {
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();
        if (!bIsInstallBootCheck) return;

        if (SingletonA<Game06UINotifyPage>.Instance.GetActive())
        {
            return;
        }

        if (eGAME_STATE == GAME_STATE.SHOOTER)
        {
            Singleton<Game06UIShooterReadyPage>.Instance.UIOnClick(x, y, true);
        }
        else if (eGAME_STATE == GAME_STATE.START)
        {
            Singleton<Game06UIShootPage>.Instance.Shooting(x, y, true);
        }
        else if (eGAME_STATE == GAME_STATE.RESULT)
        {
            SingletonA<Game06UIResultPage>.Instance.UIOnClick(x, y,true);
        }
    }

    /// <summary>
    /// Same routing as the two-argument overload, but show is passed through; Update calls this
    /// with false for mouse clicks.
    /// </summary>
    void OnTouchesEnded(float x, float y , bool show)
    {
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();
        if (!bIsInstallBootCheck) return;

        if (SingletonA<Game06UINotifyPage>.Instance.GetActive())
        {
            return;
        }

        if (eGAME_STATE == GAME_STATE.SHOOTER)
        {
            Singleton<Game06UIShooterReadyPage>.Instance.UIOnClick(x, y, show);
        }
        else if (eGAME_STATE == GAME_STATE.START)
        {
            Singleton<Game06UIShootPage>.Instance.Shooting(x, y , show);
        }
        else if (eGAME_STATE == GAME_STATE.RESULT)
        {
            SingletonA<Game06UIResultPage>.Instance.UIOnClick(x, y, show);
        }
    }


    /// <summary>
    /// Serial touch coordinates are shifted by the screen height before routing: on a
    /// 1920-pixel-high screen, a y of -300 becomes 1620. Routing goes through the two-argument
    /// overload, so show is true.
    /// </summary>
    void OnTouchesEndedPort(float x, float y)
    {
        OnTouchesEnded(x, y + Screen.height);
    }

    /// <summary>
    /// UD locks the cursor and LR unlocks it. Both run before the notify check, so they work even
    /// while the notify panel is open. The key string is then routed to the page for the current
    /// state.
    /// </summary>
    void OnKeypadBegan(string keys)
    {
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();
        if (!bIsInstallBootCheck) return;


        if (keys.Equals("UD"))
        {
            Singleton<ConnectPanel>.Instance.LockCursor(true);
        }
        else if (keys.Equals("LR"))
        {
            Singleton<ConnectPanel>.Instance.LockCursor(false);
        }

        if (SingletonA<Game06UINotifyPage>.Instance.GetActive())
        {
            return;
        }

        if (eGAME_STATE == GAME_STATE.SHOOTER)
        {
            Singleton<Game06UIShooterReadyPage>.Instance.OnKeypadBegan(keys);
        }
        else if(eGAME_STATE == GAME_STATE.START )
        {
            Singleton<Game06UIShootPage>.Instance.OnKeypadBegan(keys);
        }
        else if (eGAME_STATE == GAME_STATE.RESULT)
        {
            SingletonA<Game06UIResultPage>.Instance.OnKeypadBegan(keys);
        }
    }

    /// <summary>
    /// The yield at the top of each pass checks the state once per frame. One frame therefore makes
    /// at most one transition, apart from the waits inside the START and END branches.
    /// </summary>
    IEnumerator CoProc()
    {
        while (true)
        {
            yield return null;

            if (eGAME_STATE == GAME_STATE.PORTOPEN)
            {
                Singleton<Game06UIShooterReadyPage>.Instance.StartShow();
                eGAME_STATE = GAME_STATE.SHOOTER;
            }

            else if (eGAME_STATE == GAME_STATE.SHOOTER)
            {
                // Ready page codes: 0 keeps waiting, 1 starts a round, 2 ends the game and 3 opens
                // the result page directly.
                int iRet = Singleton<Game06UIShooterReadyPage>.Instance.Proc();

                if (iRet == 0)
                {
                    // While idle, the timer counts up each frame, and the game ends when Count
                    // returns false.
                    if(Singleton<MHTime>.Instance.Count(MHTime.ECountType.Up) == false)
                    {
                        eGAME_STATE = GAME_STATE.END;
                    }
                }
                else if (iRet == 1)
                {
                    // The ready page closes and the shooting page starts before the play count is
                    // checked. Even when the count runs out, the shooting page has already been
                    // started by the time the state becomes END.
                    Singleton<Game06UIShooterReadyPage>.Instance.Close();
                    Singleton<Game06UIShootPage>.Instance.CoStartA();

                    if (Application.platform == RuntimePlatform.WindowsPlayer ||
                        Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        if (MHFileManager.ProcessCheck(strProcess) == true)
                        {
                            Singleton<HttpHandler>.Instance.WriteCount(1);

                            // Here a negative count after WriteCount ends the game; the RESULT
                            // branch instead ends when the count is exactly zero.
                            if (Singleton<HttpHandler>.Instance.playCount < 0)
                            {
                                eGAME_STATE = GAME_STATE.END;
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
                    else
                    {
                        eGAME_STATE = GAME_STATE.START;
                    }

                }
                else if (iRet == 2)
                {
                    eGAME_STATE = GAME_STATE.END;
                }
                else if (iRet == 3)
                {
                    // 게임 결과가 나옴
                    eGAME_STATE = Game06MainScript.GAME_STATE.RESULT;
                    // The result page is shown and the ready page closed without playing a round,
                    // leaving the state in RESULT.
                    SingletonA<Game06UIResultPage>.Instance.SetActive(true);
                    Singleton<Game06UIShooterReadyPage>.Instance.Close();
                }
            }
            else if (eGAME_STATE == GAME_STATE.START)
            {
                // Shooting page codes: 1 or 2 finish the round, 4 ends the game, and any other
                // value keeps the round running.
                int ret = Singleton<Game06UIShootPage>.Instance.Proc();
                if (ret == 1 || ret == 2)
                {
                    // 결과 창 제국조정 
                    eGAME_STATE = GAME_STATE.RESULT;
                    // The state is already RESULT during this one-second wait, so input in that
                    // second goes to the result page, not the shooting page. The shooting page
                    // closes only after the wait.
                    yield return new WaitForSeconds(1.0f);
                    Singleton<Game06UIShootPage>.Instance.Close();
                    SingletonA<Game06UIResultPage>.Instance.StartA();
                }
                else if (ret == 4)
                {
                    eGAME_STATE = GAME_STATE.END;
                }
            }
            else if (eGAME_STATE == GAME_STATE.RESULT)
            {
                // Result page codes: 0 or 5 idle with the timer, 1 plays again, 2 ends, 3 shows
                // the finished shooting board and 4 returns to the results.
                int ret = SingletonA<Game06UIResultPage>.Instance.Proc();

                if (ret == 0 || ret == 5)
                {
                    if(Singleton<MHTime>.Instance.Count(MHTime.ECountType.Up) == false)
                    {
                        eGAME_STATE = GAME_STATE.END;
                    }
                }
                else if (ret == 1)
                {
                    // Playing again hides both pages, resets the result button and reopens the
                    // ready page. On Windows with the process check passing, a play count of zero
                    // ends the game instead. The count itself is written only when the next round
                    // starts.
                    SingletonA<Game06UIResultPage>.Instance.Close();
                    Singleton<Game06UIShootPage>.Instance.SetActive(false);
                    SingletonA<Game06UIResultPage>.Instance.ChangeButton(false);
                    Singleton<Game06UIShooterReadyPage>.Instance.StartShow();

                    if (Application.platform == RuntimePlatform.WindowsPlayer ||
                        Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        if (MHFileManager.ProcessCheck(strProcess) == true)
                        {
                            if (Singleton<HttpHandler>.Instance.playCount == 0)
                            {
                                eGAME_STATE = GAME_STATE.END;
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
                    else
                    {
                        eGAME_STATE = GAME_STATE.SHOOTER;
                    }
                }
                else if (ret == 2)
                {
                    eGAME_STATE = GAME_STATE.END;
                }
                else if (ret == 3) // Result -> Game
                {
                    // Codes 3 and 4 only switch between the shooting board and the result panel.
                    // ChangeButton is told which one is showing, and the state stays RESULT.
                    SingletonA<Game06UIResultPage>.Instance.Close();
                    Singleton<Game06UIShootPage>.Instance.SetActive(true);
                    SingletonA<Game06UIResultPage>.Instance.ChangeButton(true);
                }
                else if (ret == 4) // Game -> Result
                {
                    Singleton<Game06UIShootPage>.Instance.SetActive(false);
                    SingletonA<Game06UIResultPage>.Instance.SetActive(true);
                    SingletonA<Game06UIResultPage>.Instance.ChangeButton(false);
                }
            }
            else if (eGAME_STATE == GAME_STATE.END)
            {
                // On Windows with the process check passing, a play count of zero gets one more
                // WriteCount(1) before the app quits.
                if (Application.platform == RuntimePlatform.WindowsPlayer ||
                        Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if (MHFileManager.ProcessCheck(strProcess) == true)
                    {
                        if (Singleton<HttpHandler>.Instance.playCount == 0)
                        {
                            Singleton<HttpHandler>.Instance.WriteCount(1);
                        }
                    }
                }

                // Switching to WAITING before the wait stops this branch from running again on
                // later frames.
                eGAME_STATE = GAME_STATE.WAITING;
                yield return new WaitForSeconds(0.3f);
                AppManager.Quit();
            }
        }
    }

    private void Update()
    {
        // Any mouse movement shows the cursor object at the pointer, with its world z set to 0,
        // and restarts its one-second timer. Once the mouse has been still that long, the object
        // is hidden.
        if(Input.mousePosition != vector3MousePosition)
        {
            cursorObj.SetActive(true);
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            cursorObj.transform.position = new Vector3(pos.x, pos.y, 0);
            vector3MousePosition = Input.mousePosition;
            cursorVisibleTime = 1.0f;
        } else if(cursorVisibleTime > 0)
        {
            cursorVisibleTime -= Time.deltaTime;
            if (cursorVisibleTime <= 0)
            {
                cursorObj.SetActive(false);
            }
        }

        if (Input.mousePosition != vector3MousePosition)
        {
            Cursor.visible = true;
            vector3MousePosition = Input.mousePosition;
        }
        else
        {
            Cursor.visible = false;
        }
        
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            // Releasing the left mouse button acts as a touch end at the raw screen position, with
            // show false and no height offset.
            OnTouchesEnded(Input.mousePosition.x, Input.mousePosition.y , false);
        }

        // The else-if chain sends at most one key code per frame, and the first match wins.
        // LeftControl's key-down is tested first, so pressing Ctrl then Alt sends M on that frame
        // and SM on every later frame while both are held.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            OnKeypadBegan("U");
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            OnKeypadBegan("D");
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnKeypadBegan("L");
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnKeypadBegan("R");
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            OnKeypadBegan("S");
        }
        else if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            OnKeypadBegan("M");
        }
        else if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl))
        {
            OnKeypadBegan("SM");
        }
        else if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // LeftShift unlocks the cursor directly, skipping the input gate and notify check that
            // OnKeypadBegan applies.
            Singleton<ConnectPanel>.Instance.LockCursor(false);
        }
    }

    /// <summary>
    /// After three seconds, closes the input gate. Only when MHFileManager.CreateFile is true does
    /// it run the native full-screen check and clear the input display. It then reopens the gate.
    /// </summary>
    IEnumerator FullScreenCheck()
    {
		yield return new WaitForSeconds(3.0f);

        bIsInstallBootCheck = false;
		if (MHFileManager.CreateFile) {
			Singleton<NativeInternaluart>.Instance.FullScreenCheck();
			yield return new WaitForSeconds(0.5f);
			SingletonA<InputDisplay>.Instance.Clear();
		}
        bIsInstallBootCheck = true;
    }
}
