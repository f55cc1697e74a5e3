/*
 * Runs one aiming game as a frame-polled state machine held in the static eGAME_STATE. Start wires
 * touch, serial and keypad callbacks, loads sounds, pages and settings, and closes every page. It
 * then sets PORTOPEN and launches CoProc, which each frame calls Proc() on the page that matches
 * the state and moves to a new state by the returned code. Touch, serial, mouse and keyboard input
 * all funnel into OnTouchesEnded or OnKeypadBegan. Those route to the same page chosen by state,
 * but drop input before boot finishes or while the notify panel is showing. END settles the play
 * count and quits the application.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 첨부 07-1 ~ 07-6 Game, Game07(Calibration7-1)
/// 조준 맞추기
/// </summary>

public class Game07MainScript : MonoBehaviour
{
    /// <summary>
    /// Values run in order from PORTOPEN = 0. CoProc has branches for PORTOPEN, SHOOTER, START,
    /// RESULT, END and SELECTCOUNT. WAITING has no branch, so once END sets it the loop idles.
    /// </summary>
    public enum GAME_STATE
    {
        PORTOPEN = 0,
        WARNING,
        RULES,
        START,
        SETTING,
        RESULT,
        SHOOTER,
        WAITING,
        END,
        TIMER,
        SELECTCOUNT,
    }
    
	/// <summary>
	/// Runs before any Start, so pages are built on a fullscreen 1080x1920 portrait screen that
	/// never dims.
	/// </summary>
	void Awake()
	{
        Screen.SetResolution(1080,1920, true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;		//화면 켜짐 유지
	}

    /// <summary>
    /// Process name passed to MHFileManager.ProcessCheck. On Windows, a positive check turns on
    /// play-count reads and writes through HttpHandler in Start, CoProc's SHOOTER and RESULT
    /// branches, and END.
    /// </summary>
    public static readonly string strProcess = "GPCalculate";
    /// <summary>
    /// Static, so other scripts see the same state this class's input routing and CoProc use.
    /// </summary>
    public static GAME_STATE eGAME_STATE;	//게임 상태

    /// <summary>
    /// Every input handler returns early while this is false. It becomes true only at the end of
    /// Start, and FullScreenCheck clears it for the length of its check.
    /// </summary>
    private bool bIsInstallBootCheck;	//강좌 시작 여부

    [SerializeField]
    private GameObject cursorObj;

    /// <summary>
    /// Seconds left before cursorObj is hidden. Update resets it to 1.0 on each mouse move and
    /// counts it down while the mouse is still.
    /// </summary>
    private float cursorVisibleTime;
    /// <summary>
    /// Last mouse position seen by Update, compared each frame to detect movement.
    /// </summary>
    private Vector3 vector3MousePosition;

	/// <summary>
	/// Every page runs StartA before any Close call, so each page is built and then hidden. The
	/// serial callbacks are registered only after all pages exist.
	/// </summary>
	void Start()
	{
        Cursor.visible = false;
        cursorObj.SetActive(false);

		// Both editor touch handlers registered here are empty. Clicks instead reach
		// OnTouchesEnded through Update and the serial callbacks.
		Singleton<MHTouchesEvent>.Instance.SetCallbackTouchBegan(OnTouchesBegan);
		Singleton<MHTouchesEvent>.Instance.SetCallbackTouchMoved(OnTouchesMoved);
		
		SingletonA<AudioPlayer>.Instance.Load("Etc");
		SingletonA<AudioPlayer>.Instance.Load("HitB");
        SingletonA<AudioPlayer>.Instance.Load("MissA");
        SingletonA<AudioPlayer>.Instance.Load("MissB");
        SingletonA<AudioPlayer>.Instance.Load("standby");

		SingletonA<MHScrollViewController>.Instance.StartA("ScrollView");
		SingletonA<MHScrollViewController>.Instance.SetIsScrollToPage(true);

        Singleton<Game07UIShootPage>.Instance.StartA();
		Singleton<Game07UIShooterReadyPage>.Instance.StartA();
		Singleton<MHTime>.Instance.StartA();
		
		Singleton<Game07UIResultPage>.Instance.StartA();
		
		SingletonA<MHAlwaysOnTop>.Instance.BringWindowToTop();

		SingletonA<Setting>.Instance.Load("setting_game7");
		//--로그 파일 읽기 
		MHLogManager.LoadLog();
		//게임 시작할 때 통계 팝업 종료
		SingletonA<Game07UINotifyPage>.Instance.Close();
		
		//게임창 종료
        Singleton<Game07UIShootPage>.Instance.Close();
        //준비창 종료
        Singleton<Game07UIShooterReadyPage>.Instance.Close();
        //결과창 종료
        Singleton<Game07UIResultPage>.Instance.Close();

        // 시리얼 포트 시작
		Singleton<MHSerialInterface>.Instance.StartA();
		// Serial touches go through OnTouchesEndedPort, which shifts y before routing.
		Singleton<MHSerialInterface>.Instance.SetCallbackTouchEnded(OnTouchesEndedPort);
        Singleton<MHSerialInterface>.Instance.SetCallbackKeypadBegan(OnKeypadBegan);

        //게임 볼륨조절(Option.ini 참조)
        AudioListener.volume = SingletonA<Config>.Instance.GetValueInt("effectvolume") * 0.01f;
		
		Singleton<ConnectPanel>.Instance.StartA();
        // On Windows, when the process is found, the remaining play count and local data are read
        // before the first round starts.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (MHFileManager.ProcessCheck(strProcess))
            {
                Singleton<HttpHandler>.Instance.ReadCount();
                Singleton<HttpHandler>.Instance.ReadLocalData("7emag");
            }
        }
        // The state is set before the coroutine starts, so CoProc's first frame shows the ready
        // page. The boot flag is raised last, so any input arriving earlier is dropped.
        eGAME_STATE = GAME_STATE.PORTOPEN;
		StartCoroutine(CoProc());
		bIsInstallBootCheck = true;
	}
	
    /// <summary>
    /// Android shuts down through NativeInternaluart. Every other platform releases the serial
    /// interface instead.
    /// </summary>
    void OnApplicationQuit()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Singleton<NativeInternaluart>.Instance.AppQuit();
        }
        else
            Singleton<MHSerialInterface>.Instance.Release();
        Application.Quit();
    }

	void OnTouchesMoved(float x, float y)
	{
	}
	
	/// <summary>
	/// 에디터에서 마우스로 터치 시작
	/// </summary>
	void OnTouchesBegan(float x, float y)
	{
	}
	//x는 0 ~ 1080, y는 0 ~ 1920 의 범위에서 사용
    void OnTouchesEnded(float x, float y)
    {
        // ConnectSerialPort runs on every touch, before either guard. This overload passes show =
        // true.
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();
        if (!bIsInstallBootCheck)
        {
			return;
        }
        // While the notify panel is active, touches are swallowed for every state.
        if (SingletonA<Game07UINotifyPage>.Instance.GetActive())
        {
            return;
        }

        // Only SHOOTER, START, RESULT and SELECTCOUNT route touches. Any other state ignores them.
        if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.SHOOTER)
        {
            Singleton<Game07UIShooterReadyPage>.Instance.UIOnClick(x, y, true);
        }
        else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.START)
        {
            Singleton<Game07UIShootPage>.Instance.Shooting(x, y, true);
        }
        else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.RESULT)
        {
            Singleton<Game07UIResultPage>.Instance.UIOnClick(x, y, true);
        }
        else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.SELECTCOUNT)
        {
            Singleton<Game07UISelectPage>.Instance.UIOnClick(x, y, true);
        }
    }
	/// <summary>
	/// 에디터에서 마우스로 터치 종료
	/// </summary>
    void OnTouchesEnded(float x, float y,bool show)
    {
		// Same routing as the two-argument overload, but the caller chooses show. Update passes
		// false for mouse clicks.
		Singleton<ConnectPanel>.Instance.ConnectSerialPort();

		if (!bIsInstallBootCheck)
		{
			return;
		}
		if (SingletonA<Game07UINotifyPage>.Instance.GetActive())
		{
            return;
		}
		
		if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.SHOOTER)
		{
            Singleton<Game07UIShooterReadyPage>.Instance.UIOnClick(x, y, show);
		}
		else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.START)
		{
			Singleton<Game07UIShootPage>.Instance.Shooting(x, y, show);
		}
		else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.RESULT)
		{
            Singleton<Game07UIResultPage>.Instance.UIOnClick(x, y, show);
		}
        else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.SELECTCOUNT)
        {
            Singleton<Game07UISelectPage>.Instance.UIOnClick(x,y,show);
        }
	}

    //x와 y가 시리얼통신으로 받은 값일 때는 0~655, 0~1535의 범위에서 사용된다.
    void OnTouchesEndedPort(float x, float y)
    {
        // Port y is shifted by the screen height. For example, on a 1920-high screen a port y of
        // 100 becomes 2020. The call goes to the two-argument overload, so show is true.
        OnTouchesEnded((x), (y+ Screen.height));
    }

  
    /// <summary>
    /// "UD" locks and "LR" unlocks the cursor before the notify check, so those two work even while
    /// the panel shows. Every key string is then routed to the page for the current state.
    /// </summary>
    void OnKeypadBegan(string keys)
    {
        Singleton<ConnectPanel>.Instance.ConnectSerialPort();

        if (!bIsInstallBootCheck)
        {
            return;
        }
        if (keys.Equals("UD")==true)
        {
            Singleton<ConnectPanel>.Instance.LockCursor(true);
        }
        else if(keys.Equals("LR") == true)
        {
            Singleton<ConnectPanel>.Instance.LockCursor(false);
        }

        if (SingletonA<Game07UINotifyPage>.Instance.GetActive())
        {
            return;
        }

        if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.SHOOTER)
        {
            Singleton<Game07UIShooterReadyPage>.Instance.OnKeypadBegan(keys);
        }
        else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.START)
        {
            Singleton<Game07UIShootPage>.Instance.OnKeypadBegan(keys);
        }
        else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.RESULT)
        {
            Singleton<Game07UIResultPage>.Instance.OnKeypadBegan(keys);
        }
        else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.SELECTCOUNT)
        {
            Singleton<Game07UISelectPage>.Instance.OnKeypadBegan(keys);
        }
    }

	/// <summary>
	/// The loop yields at the top, so at most one state step runs per frame, and a state set in one
	/// frame is acted on the next.
	/// </summary>
	IEnumerator CoProc()
	{
		while (true)
		{
			yield return null;
			
			if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.PORTOPEN)
			{
				Singleton<Game07UIShooterReadyPage>.Instance.StartShow();
				Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.SHOOTER;
			}
			else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.SHOOTER)
			{
				// Ready-page codes: 0 keeps waiting until MHTime's count returns false, then ends;
				// 1 starts a round; 2 ends; 3 jumps to results; 11 opens count selection. Any
				// other code leaves the state unchanged.
				int nResult = Singleton<Game07UIShooterReadyPage>.Instance.Proc();
				if (nResult == 0)        // 누른시간이 5초 이상 or 15초내로 준비 누르지 않음
				{
					if (Singleton<MHTime>.Instance.Count(MHTime.ECountType.Up) == false)
					{
						Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.END;
					}
				}
				else if (nResult == 1)
				{
					Singleton<Game07UIShooterReadyPage>.Instance.Close();
					// The shoot page starts before the play count is written. A negative count
					// after WriteCount(1) therefore ends the game even though the page has
					// started.
					Singleton<Game07UIShootPage>.Instance.CoStartA();
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        if (MHFileManager.ProcessCheck(strProcess))
                        {
                            Singleton<HttpHandler>.Instance.WriteCount(1);
                            if (Singleton<HttpHandler>.Instance.playCount < 0)
                            {
                                Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.END;
                            }
                            else
                            {
                                Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.START;
                            }
                        }
                        else
                        {
                            Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.START;
                        }
                    }
                    else
                    {
                        Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.START;
                    }					
				}
				else if (nResult == 2)
				{
					Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.END;
				}
				else if (nResult == 3)
				{
					Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.RESULT;
					Singleton<Game07UIResultPage>.Instance.SetActive(true);
					Singleton<Game07UIShooterReadyPage>.Instance.Close();
				}
                else if (nResult == 11)//select game count
                {
                    Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.SELECTCOUNT;
                    Singleton<Game07UIShooterReadyPage>.Instance.Close();
                    Singleton<Game07UISelectPage>.Instance.StartShow();
                }
            }
			else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.START)
			{
				// Codes 1 and 2 both lead to results, and code 4 ends the game. The state becomes
				// RESULT before the one-second wait, so touches during that wait already go to the
				// result page.
				int nResult = Singleton<Game07UIShootPage>.Instance.Proc();
				if (nResult == 1 || nResult == 2)
				{
					Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.RESULT;
					yield return new WaitForSeconds(1.0f);
					Singleton<Game07UIShootPage>.Instance.Close();
					Singleton<Game07UIResultPage>.Instance.StartShow(0);
				}
                else if (nResult==4)
                {
                    Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.END;
                }
			}
			else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.RESULT)
			{
				// Result-page codes: 0 or 5 waits on MHTime's count; 1 replays; 2 ends; 3 shows
				// the shoot page again in place of the result page; 4 switches back. Codes 3 and 4
				// leave the state at RESULT.
				int nResult = Singleton<Game07UIResultPage>.Instance.Proc();
				if (nResult == 0 || nResult == 5)
				{
					if (Singleton<MHTime>.Instance.Count(MHTime.ECountType.Up) == false)
					{
						Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.END;
					}
				}
				else if (nResult == 1)
				{
					Singleton<Game07UIResultPage>.Instance.Close();
					Singleton<Game07UIShootPage>.Instance.SetActive(false);
					Singleton<Game07UIResultPage>.Instance.ChangeButton(false);
					Singleton<Game07UIShooterReadyPage>.Instance.StartShow();
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                    {//calibration 인터넷일때
                        if (MHFileManager.ProcessCheck(strProcess))
                        {
                            // Only a count of exactly zero ends the game here, while the SHOOTER
                            // branch ends on a negative count. Either way the ready page has
                            // already been shown above.
                            if (Singleton<HttpHandler>.Instance.playCount == 0)
                            {
                                Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.END;
                            }
                            else
                            {
                                Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.SHOOTER;
                            }
                        }
                        else
                        {
                            Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.SHOOTER;
                        }
                    }
                    else//calibration 아케이드일때
                    {
                        Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.SHOOTER;
                    }
                }
				else if (nResult == 2)
				{
					Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.END;
				}
				else if (nResult == 3)
				{
					Singleton<Game07UIResultPage>.Instance.Close();
					Singleton<Game07UIShootPage>.Instance.SetActive(true);
					Singleton<Game07UIResultPage>.Instance.ChangeButton(true);
				}
				else if (nResult == 4)
				{
					Singleton<Game07UIShootPage>.Instance.SetActive(false);
					Singleton<Game07UIResultPage>.Instance.SetActive(true);
					Singleton<Game07UIResultPage>.Instance.ChangeButton(false);
				}
			}
			else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.END)
			{
                
                // Outside Windows, or when the process is absent, END writes nothing and goes
                // straight to quitting.
                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                {//calibration 인터넷일때
                    if (MHFileManager.ProcessCheck(strProcess))
                    { 
                        //calibration 인터넷일때 게임이 끝났는데 count가 0이라면 강사가 했던 것이기 때문에 그 시간만큼 정산해준다. 
                        if (Singleton<HttpHandler>.Instance.playCount == 0)
                        {
                            Singleton<HttpHandler>.Instance.WriteCount(1);
                        }
                    }
                }
                // Setting WAITING first means that if the loop resumes after AppManager.Quit, no
                // branch matches, so END's count write cannot repeat.
                Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.WAITING;
				yield return new WaitForSeconds(0.3f);
				AppManager.Quit();
			}
            else if (Game07MainScript.eGAME_STATE == Game07MainScript.GAME_STATE.SELECTCOUNT)
            {
                // Only code 1 leaves selection, returning to the ready page in SHOOTER. Any other
                // code keeps polling the select page.
                int nResult = Singleton<Game07UISelectPage>.Instance.Proc();
                if (nResult == 1)
                {//start해야
                    Game07MainScript.eGAME_STATE = Game07MainScript.GAME_STATE.SHOOTER;
                    Singleton<Game07UISelectPage>.Instance.Close();
                    Singleton<Game07UIShooterReadyPage>.Instance.StartShow();
                }
            }
            
        }
	}

	/// <summary>
	/// Each movement shows and moves cursorObj to the mouse's world position. It hides again once a
	/// full second passes with no movement.
	/// </summary>
	void Update()
	{
        if (Input.mousePosition != vector3MousePosition)
        {
            cursorObj.SetActive(true);
            //마우스 위치 가져오기.
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            //커서 위치에 넣기.
            cursorObj.transform.position = new Vector3(mousePosition.x, mousePosition.y, 0);
            vector3MousePosition = Input.mousePosition;
            // One second of visibility after the last movement.
            cursorVisibleTime = 1.0f;
        }
        else if (cursorVisibleTime > 0)
        {
            cursorVisibleTime -= Time.deltaTime;
            // The countdown runs only while the time is positive, so the object is hidden once per
            // idle stretch and not on every frame.
            if (cursorVisibleTime <= 0)
            {
                cursorObj.SetActive(false);
            }
        }

        if (Input.mousePosition != vector3MousePosition)//mouse event가 발생중일때는 보인다
        {
            Cursor.visible = true;
            vector3MousePosition = Input.mousePosition;
        }
        else
        {
            Cursor.visible = false; //기본 커서 숨김
        }

        //마우스 클릭시 SerialManager의 TouchEnded()가  호출되지 않으면 여기에 넣어서 실행.
        if (Input.GetKeyUp(KeyCode.Mouse0))
            OnTouchesEnded(Input.mousePosition.x, Input.mousePosition.y, false);
        // Arrow keys map to U, D, L and R, Return to S, and LeftControl to M. Each returns, so at
        // most one key is handled per frame in this priority order. The mouse-click check above
        // runs before these and is never skipped.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            OnKeypadBegan("U");
            return;
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            OnKeypadBegan("D");
            return;
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnKeypadBegan("L");
            return;
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnKeypadBegan("R");
            return;
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            OnKeypadBegan("S");
            return;
        }
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            OnKeypadBegan("M");
            return;
        }else if(Input.GetKey(KeyCode.LeftAlt)&& Input.GetKey(KeyCode.LeftControl))
        {
            OnKeypadBegan("SM");
            return;
        }
        // Reached only when no key above returned. It unlocks the cursor directly, bypassing
        // OnKeypadBegan's boot and notify guards.
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            Singleton<ConnectPanel>.Instance.LockCursor(false);
        }
    }

	/// <summary>
	/// Blocks input during a three-second delay and, when MHFileManager.CreateFile is true, through
	/// the native full-screen check. It clears InputDisplay half a second later, then re-enables
	/// input.
	/// </summary>
	IEnumerator FullScreenCheck()
	{
		yield return new WaitForSeconds(3.0f);
		bIsInstallBootCheck = false;
		if (MHFileManager.CreateFile == true)
		{
			Singleton<NativeInternaluart>.Instance.FullScreenCheck();
			yield return new WaitForSeconds(0.5f);
			SingletonA<InputDisplay>.Instance.Clear();
		}
		bIsInstallBootCheck = true;
	}
}
