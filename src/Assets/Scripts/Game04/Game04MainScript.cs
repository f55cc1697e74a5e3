/*
 * Drives the game's screens as a per-frame state machine. Start loads settings, logs, sounds and
 * the UI page singletons, closes every page, registers the serial touch and keypad callbacks, and
 * then starts CoProc. Each frame CoProc reads the active page's Proc code and moves the static
 * eGAME_STATE through the ready, shooting and result screens until END quits the app. Touches and
 * keys, from the serial interface or from mouse and keyboard in Update, go to whichever page
 * matches eGAME_STATE. They are dropped until Start has finished, or while the notify panel is
 * visible. On Windows, when the strProcess check passes, play counts are read, written and tested
 * through HttpHandler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0618, 0162, 0169, 0219, 0414
public class Game04MainScript : MonoBehaviour
{
    /// <summary>
    /// Only PORTOPEN, SHOOTER, START, RESULT and END have cases in CoProc; while eGAME_STATE holds
    /// any other value, such as WAITING, the loop only yields each frame.
    /// </summary>
    public enum GAME_STATE : int
    {
        PORTOPEN,
        WARNING,
        RULES,
        START,
        SETTING,
        SHOOTER,
        RESULT,
        WAITING,
        END,
        TIMER
    };
    /// <summary>
    /// Process name given to MHFileManager.ProcessCheck; the HttpHandler play-count and score calls
    /// here and in Game04UIResultPage run only when that check passes on Windows.
    /// </summary>
    public static readonly string strProcess = "GPCalculate";
    /// <summary>
    /// Static, so it is the one current state shared by CoProc and every input handler; after
    /// Start, CoProc is the only shown code that changes it.
    /// </summary>
    public static GAME_STATE eGAME_STATE;
    /// <summary>
    /// Stays false until the end of Start, so the input handlers ignore touches and keys that
    /// arrive while pages and callbacks are still being set up.
    /// </summary>
    bool bIsInstallBootCheck = false;

    [SerializeField]
    GameObject cursorObj;
    /// <summary>
    /// Seconds left before cursorObj is hidden; Update sets it to 1 on each mouse move and counts
    /// it down while the mouse is still.
    /// </summary>
    float cursorVisibleTime;
    /// <summary>
    /// Mouse position from the previous frame, compared with Input.mousePosition to detect
    /// movement.
    /// </summary>
    Vector3 vector3MousePosition;


    void Awake()
    {
        // Keeps the display awake and asks for a 1080 by 1920 full-screen window, before any Start
        // method runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Screen.SetResolution(1080, 1920, true);
    }

    void Start()
    {
        // The system cursor is hidden and cursorObj is drawn as the pointer instead; Update shows
        // it only while the mouse moves.
        Cursor.visible = false;
        cursorObj.SetActive(false);
        SingletonA<Setting>.Instance.Load("setting_game4");
        MHLogManager.LoadLog();

        // The pages are set up first and then all closed, so no screen is visible until CoProc's
        // PORTOPEN case opens the ready page.
        Singleton<Game04UIShootPage>.Instance.StartA();
        Singleton<MHTime>.Instance.StartA();
        Singleton<Game04UIShooterReadyPage>.Instance.StartA();

        //윈도우 항상 위에 있기
        SingletonA<MHAlwaysOnTop>.Instance.BringWindowToTop();

        SingletonA<AudioPlayer>.Instance.Load("Etc");
        SingletonA<AudioPlayer>.Instance.Load("HitA");
        SingletonA<AudioPlayer>.Instance.Load("MissA");

        SingletonA<Game04UINotifyPage>.Instance.Close();
        Singleton<Game04UIShootPage>.Instance.Close();

        SingletonA<Game04UIResultPage>.Instance.Close();
        Singleton<Game04UIShooterReadyPage>.Instance.Close();

		// Serial touches arrive through OnTouchesEndedPort and keypad presses through
		// OnKeypadBegan, the same handlers that Update feeds from mouse and keyboard.
		Singleton<MHSerialInterface>.Instance.StartA();
        Singleton<MHSerialInterface>.Instance.SetCallbackTouchEnded(new MHSerialInterface.OnCallbackTouch(OnTouchesEndedPort));
        Singleton<MHSerialInterface>.Instance.SetCallbackKeypadBegan(new MHSerialInterface.OnCallbackKeypad(OnKeypadBegan));
        // The config value is treated as a percentage: for example, 80 gives a listener volume of
        // 0.8.
        AudioListener.volume = SingletonA<Config>.Instance.GetValueInt("effectvolume") * 0.01f;

        Singleton<ConnectPanel>.Instance.StartA();
		// On Windows, when the process check passes, the stored play count and local data are
		// loaded before the first round.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (MHFileManager.ProcessCheck(strProcess))
            {
                Singleton<HttpHandler>.Instance.ReadCount();
                Singleton<HttpHandler>.Instance.ReadLocalData("4emag");
            }
        }

        // PORTOPEN makes CoProc show the ready page on its first pass.
        eGAME_STATE = GAME_STATE.PORTOPEN;
        
        StartCoroutine(CoProc());

		// Set last, so input reaches the pages only once every page, sound and callback above is
		// in place.
		bIsInstallBootCheck = true;
    }

    void OnApplicationQuit()
    {
        // On Android the native UART side is told the app is quitting; on other platforms the
        // serial interface is released.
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

    /// <summary>
    /// Touch path for serial input, which always asks the pages to show the touch marker.
    /// ConnectSerialPort is called before the boot and notify checks, so it runs for every touch,
    /// including touches that are then dropped.
    /// </summary>
    void OnTouchesEnded(float x, float y)
    {
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();

		if (bIsInstallBootCheck == false) return;

        if (SingletonA<Game04UINotifyPage>.Instance.GetActive() == true) return;

        // Dispatch by state: the ready page in SHOOTER, the shooting page in START, the result
        // page in RESULT. In any other state the touch has no effect.
        if (eGAME_STATE == GAME_STATE.SHOOTER)
        {
            Singleton<Game04UIShooterReadyPage>.Instance.UIOnClick(x, y, true);
        }
        else if (eGAME_STATE == GAME_STATE.START)
        {
            Singleton<Game04UIShootPage>.Instance.Shooting(x, y, true);
        }
        else if (eGAME_STATE == GAME_STATE.RESULT)
        {
            SingletonA<Game04UIResultPage>.Instance.UIOnClick(x, y, true);
        }
    }

	/// <summary>
	/// Same routing as the two-argument overload, but with the show flag passed on; Update calls it
	/// with false for mouse clicks.
	/// </summary>
	private void OnTouchesEnded(float x, float y, bool show)
	{
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();

		if (bIsInstallBootCheck == false) return;

        if (SingletonA<Game04UINotifyPage>.Instance.GetActive() == true) return;

        if (eGAME_STATE == GAME_STATE.SHOOTER)
        {
            Singleton<Game04UIShooterReadyPage>.Instance.UIOnClick(x, y, show);
        }
        else if (eGAME_STATE == GAME_STATE.START)
        {
            Singleton<Game04UIShootPage>.Instance.Shooting(x, y, show);
        }
        else if (eGAME_STATE == GAME_STATE.RESULT)
        {
            SingletonA<Game04UIResultPage>.Instance.UIOnClick(x, y, show);
        }
    }

    void OnTouchesEndedPort(float x, float y)
    {
        // Adds Screen.height to y before routing; on a 1920-pixel-high screen, y = -500 becomes
        // 1420.
        OnTouchesEnded(x, y + Screen.height);
    }

    /// <summary>
    /// Keypad codes come from the serial interface or from Update. The cursor-lock codes UD and LR
    /// are handled before the notify check, so they still work while the notify panel is showing.
    /// </summary>
    void OnKeypadBegan(string keys)
    {
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();

		if (bIsInstallBootCheck == false) return;

        if (keys.Equals("UD") == true)
        {
            Singleton<ConnectPanel>.Instance.LockCursor(true);
        }
        else if (keys.Equals("LR") == true)
        {
            Singleton<ConnectPanel>.Instance.LockCursor(false);
        }

        if (SingletonA<Game04UINotifyPage>.Instance.GetActive() == true) return;

        // Every other code goes to the page for the current state, the same mapping as touches.
        if (eGAME_STATE == GAME_STATE.SHOOTER)
        {
            Singleton<Game04UIShooterReadyPage>.Instance.OnKeypadBegan(keys);
        }
        else if (eGAME_STATE == GAME_STATE.START)
        {
            Singleton<Game04UIShootPage>.Instance.OnKeypadBegan(keys);
        }
        else if (eGAME_STATE == GAME_STATE.RESULT)
        {
            SingletonA<Game04UIResultPage>.Instance.OnKeypadBegan(keys);
        }
    }

    /// <summary>
    /// Runs for the life of the scene, one pass per frame. The pages only report codes through
    /// Proc, and each case here turns the current page's code into a state change.
    /// </summary>
    IEnumerator CoProc()
    {
        while (true)
        {
            // Yielding first makes the first switch run one frame after Start.
            yield return null;

            switch (eGAME_STATE)
            {
                case GAME_STATE.PORTOPEN:
                    Singleton<Game04UIShooterReadyPage>.Instance.StartShow();
                    eGAME_STATE = GAME_STATE.SHOOTER;
                    break;
                case GAME_STATE.SHOOTER:
                    // Ready-page codes: 0 waits, 1 starts a round, 2 ends the game, 3 opens the
                    // result page directly.
                    int nRet = Singleton<Game04UIShooterReadyPage>.Instance.Proc();
                    switch (nRet)
                    {
                        case 0:
                            // While waiting, a false result from the MHTime count ends the game.
                            if (Singleton<MHTime>.Instance.Count(MHTime.ECountType.Up) == false)
                            {
                                eGAME_STATE = GAME_STATE.END;
                            }
                            break;
                        case 1:
                            Singleton<Game04UIShooterReadyPage>.Instance.Close();
                            Singleton<Game04UIShootPage>.Instance.CoStartA();
                            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                            {
                                if (MHFileManager.ProcessCheck(strProcess))
                                {
                                    // WriteCount(1) runs before the round begins; if playCount is
                                    // then below zero, the game ends instead of entering START.
                                    Singleton<HttpHandler>.Instance.WriteCount(1);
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
                            break;
                        case 2:
                            eGAME_STATE = GAME_STATE.END;
                            break;
                        case 3:
                            // The result page is made visible with SetActive rather than StartA,
                            // so ResultShow does not run and no score is filled in or sent.
                            eGAME_STATE = GAME_STATE.RESULT;
                            Singleton<Game04UIShooterReadyPage>.Instance.Close();
                            SingletonA<Game04UIResultPage>.Instance.SetActive(true);
                            break;
                    }
                    break;
                case GAME_STATE.START:
                    int nRet2 = Singleton<Game04UIShootPage>.Instance.Proc();
                    // Shooting-page codes 1 and 2 both lead to the result page and 4 ends the
                    // game; any other code keeps the round going.
                    if (nRet2 == 1 || nRet2 == 2)
                    {
                        // The state changes before the one-second wait. During the wait, touches
                        // and keys therefore go to the result page, which ignores them while it is
                        // still inactive, and not to the shooting page.
                        eGAME_STATE = GAME_STATE.RESULT;
                        yield return new WaitForSeconds(1f);
                        Singleton<Game04UIShootPage>.Instance.Close();
                        // StartA shows the page, fills in the score from entry 0 of
                        // Game04DataUtil.m_listPushData and sends it when the process check
                        // passes.
                        SingletonA<Game04UIResultPage>.Instance.StartA();
                    }
                    else if (nRet2 == 4)
                    {
                        eGAME_STATE = GAME_STATE.END;
                    }
                    break;
                case GAME_STATE.RESULT:
                    int nRet3 = SingletonA<Game04UIResultPage>.Instance.Proc();
                    // Codes 0 and 5 are the idle codes of the result view and of the shooting-page
                    // view; while idle, a false MHTime count ends the game.
                    if(nRet3 == 0 || nRet3 == 5)
                    {
                        if (Singleton<MHTime>.Instance.Count(MHTime.ECountType.Up) == false)
                        {
                            eGAME_STATE = GAME_STATE.END;
                        }
                    }
                    switch(nRet3)
                    {
                        // Replay: Close resets the page's code to 0, so this case runs only once,
                        // and ChangeButton(false) puts the buttons back before the ready page
                        // opens. When the process check passes, a playCount of exactly 0 ends the
                        // game instead.
                        case 1:
                            SingletonA<Game04UIResultPage>.Instance.Close();
                            SingletonA<Game04UIResultPage>.Instance.ChangeButton(false);

                            Singleton<Game04UIShootPage>.Instance.SetActive(false);
                            Singleton<Game04UIShooterReadyPage>.Instance.StartShow();
                            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                            {
                                if (MHFileManager.ProcessCheck(strProcess))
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
                            break;
                        case 2:
                            eGAME_STATE = GAME_STATE.END;
                            break;
                        // Back from the result view. Close hides the page and zeroes its code,
                        // then ChangeButton(true) moves the buttons onto the shooting page and
                        // sets code 5. In the other order, Close would overwrite that 5 with 0.
                        case 3:
                            SingletonA<Game04UIResultPage>.Instance.Close();
                            SingletonA<Game04UIResultPage>.Instance.ChangeButton(true);

                            Singleton<Game04UIShootPage>.Instance.SetActive(true);
                            break;
                        // Back from the shooting-page view: the result page is shown again,
                        // restarting its count, and ChangeButton(false) sets the code to 0 so this
                        // case does not repeat on the next frame.
                        case 4:
                            SingletonA<Game04UIResultPage>.Instance.SetActive(true);
                            SingletonA<Game04UIResultPage>.Instance.ChangeButton(false);

                            Singleton<Game04UIShootPage>.Instance.SetActive(false);
                            break;
                    }
                    break;
                case GAME_STATE.END:
                    // When the process check passes and playCount is 0 at the end, WriteCount(1)
                    // is still called.
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        if (MHFileManager.ProcessCheck(strProcess))
                        {
                            if (Singleton<HttpHandler>.Instance.playCount == 0)
                            {
                                Singleton<HttpHandler>.Instance.WriteCount(1);
                            }
                        }
                    }
                    // WAITING has no case, so the loop idles through the short delay and does not
                    // re-enter END before AppManager.Quit runs.
                    eGAME_STATE = GAME_STATE.WAITING;
                    yield return new WaitForSeconds(0.3f);
                    AppManager.Quit();
                    break;
            }
        }
    }

    void Update()
    {
        // Each mouse move shows cursorObj at the pointer's world position, with z forced to 0, and
        // restarts a one-second timer; after a second without movement the object is hidden.
        if (Input.mousePosition != vector3MousePosition)
        {
            cursorObj.SetActive(true);

            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            cursorObj.transform.position = new Vector3(mousePosition.x, mousePosition.y, 0);

            vector3MousePosition = Input.mousePosition;
            cursorVisibleTime = 1f;
        }
        else
        {
            if (cursorVisibleTime > 0)
            {
                cursorVisibleTime -= Time.deltaTime;

                if (cursorVisibleTime <= 0)
                {
                    cursorObj.SetActive(false);
                }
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

        if (Input.GetKeyUp(KeyCode.Mouse0) == true)
        {
            // A released left mouse button acts as a touch at the pointer position, without the
            // touch marker.
            OnTouchesEnded(Input.mousePosition.x, Input.mousePosition.y, false);
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) == true)
        {
            OnKeypadBegan("U");
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow) == true)
        {
            OnKeypadBegan("D");
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow) == true)
        {
            OnKeypadBegan("L");
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) == true)
        {
            OnKeypadBegan("R");
        }
        else if (Input.GetKeyDown(KeyCode.Return) == true)
        {
            OnKeypadBegan("S");
        }
        else if (Input.GetKeyDown(KeyCode.LeftControl) == true)
        {
            OnKeypadBegan("M");
        }
        else if (Input.GetKey(KeyCode.LeftAlt) == true && Input.GetKey(KeyCode.LeftControl) == true)
        {
            // Uses GetKey, so SM is sent on every frame that both keys are held, except the frame
            // Left Control goes down, which sends M instead.
            OnKeypadBegan("SM");
        }
        else if (Input.GetKeyDown(KeyCode.LeftShift) == true)
        {
            // Left Shift unlocks the cursor directly, without going through OnKeypadBegan.
            Singleton<ConnectPanel>.Instance.LockCursor(false);
        }
    }

	private IEnumerator FullScreenCheck()
	{
		yield return new WaitForSeconds(3f);

        bIsInstallBootCheck = false;

		if (MHFileManager.CreateFile)
		{
			Singleton<NativeInternaluart>.Instance.FullScreenCheck();

			yield return new WaitForSeconds(0.5f);
			SingletonA<InputDisplay>.Instance.Clear();
		}

		bIsInstallBootCheck = true;
	}
}
