/*
 * Runs a name-entry screen with three focus groups: a cube that fills in a random call-sign name,
 * a 12-key phone-style dial pad where repeated presses cycle a key's letters, and a row of two or
 * three buttons. Input comes in two ways: screen taps through UIOnClick, and the key codes S, M,
 * U, D, L and R through OnKeypadBegan. Both move focus between the groups and edit a shared
 * StringBuilder that mirrors the input field. Text written to the field comes back through
 * OnInputChange, which redraws a display text with the last character colored. StartA must run
 * once to find the scene objects, then StartShow each time the page opens. The caller reads the
 * outcome by polling Proc.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameUIShooterReadyPage : Singleton<GameUIShooterReadyPage>
{
    private GameObject m_goShooterReadyPanel;

    /// <summary>
    /// Containers for the two-button and three-button layouts; StartShow shows one of them, chosen
    /// by bIsThree.
    /// </summary>
    private GameObject m_goTwoBtn;
    private GameObject m_goThreeBtn;
    
    // 리턴
    private int m_nRet;

    /// <summary>
    /// Starts false; Close sets it true, so showings after the first close use the three-button
    /// layout.
    /// </summary>
    private bool bIsThree;
    /// <summary>
    /// Focused button in the button group, kept in 0..1 or 0..2 depending on bIsThree.
    /// </summary>
    private int nSelectIndex;
    /// <summary>
    /// Highlight image per button, built by SetGameObjectSelectImage; GroupUnSelect loops over it,
    /// so it must be set before any focus change.
    /// </summary>
    private GameObject [] m_goSelectImages;

    // 키보드 위치
    private float[] x;
    /// <summary>
    /// Local x per column and y per row for the dial highlight, filled by SelectKeyPosition; three
    /// columns by four rows cover the 12 dial keys.
    /// </summary>
    private float[] y;
    
    private GameObject m_goSelectDialKey;
    private RectTransform m_rectTransSelectDialKey;

    // 큐브
    private GameObject m_goCubeImage;
    private Animator m_aniCube;

    // 키보드
    private bool bIsDialKeyPosition;

    private Text verText;
    /// <summary>
    /// Display text that shows the name with its last character colored while the user is typing.
    /// </summary>
    private Text InputUserText;

    // 키보드 입력 글자 3개씩 돌아가입.
    private int nClickCharIndex;
    /// <summary>
    /// Focused dial key 0..11 in row-major order on a 3-wide grid; 9 deletes, 10 cycles '.' and
    /// '0', 11 appends a space. nClickCharIndex above counts repeat presses on one key.
    /// </summary>
    private int nDialKeyIndex;

    // 몇번 그룹을 선택했는지
    // 0 = Cube
    // 1 = Dial Key
    // 2 = Button
    private int nGroupIndex;
    /// <summary>
    /// Key of the previous press; a press on that same key replaces the last character, so setting
    /// this to -1 forces the next press to start a new character.
    /// </summary>
    private int nLastDialKeyIndex;

    private InputField m_inputfieldUserName;
    
    // 모든 번호 이미지.(반짝임 하는것 처리할려고,,,)
    public Image[] m_transKeys;

    /// <summary>
    /// Set by RandomUserName and not cleared anywhere in this class.
    /// </summary>
    public bool bIsRandom { get; private set; }
    private Vector3 scales;
    
    /// <summary>
    /// Each key's letters followed by its digit, so each key's cycle is a contiguous run that
    /// ChangeKeyIndex locates by arithmetic; index 37 is the space used by key 11.
    /// </summary>
    string[] chars =
    {
        "1",
        "A", "B","C",
        "2",
        "D", "E", "F",
        "3",
        "G", "H", "I",
        "4",
        "J", "K", "L",
        "5",
        "M", "N", "O",
        "6",
        "P", "Q", "R", "S",
        "7",
        "T", "U", "V",
        "8",
        "W", "X", "Y", "Z",
        "9",
        ".", "0", " "
    }; // chars end
    
    /// <summary>
    /// 26 entries, matching the exclusive upper bound of Random.Range(0, 26).
    /// </summary>
    private string[] randomName =
    {
        "ALPHA", "BRAVO", "CHARLIE", "DELTA", "ECHO", "FOXTROT", "GOLF", "HOTEL", "INDIA", "JULIET",
        "KILO", "LIMA", "MIKE", "NOVEMBER", "OSCAR", "PAPA", "QUEBEC", "ROMEO", "SIERRA", "TANGO",
        "UNIFORM", "VICTOR", "WHISKEY", "X-RAY", "YANKEE", "ZULU"
    };// name end

    /// <summary>
    /// Rich-text tags wrapped around the last character for display; OnSetUserName strips them
    /// before storing the name.
    /// </summary>
    private string[] lastTextColor = { "<color=#BFFF55>", "</color>" };
    
    /// <summary>
    /// Working copy of the name; OnInputChange reloads it from the field on every change.
    /// </summary>
    StringBuilder stringBuilder = new StringBuilder();
    
    private void ChangeKeyIndex(bool isChangeChar)
    {
        int index = 0;

        // With isChangeChar true, the previous character is removed first so a repeat press swaps
        // it; otherwise the new character is appended.
        switch (nDialKeyIndex)
        {
            case 0:
                if (isChangeChar && stringBuilder.Length > 0)
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);

                index = 0;
                stringBuilder.Append(chars[index]);
                break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                if (isChangeChar && stringBuilder.Length > 0)
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);

                // Runs start at 1, 5, 9, 13, 17, 21: for example, key 2 with nClickCharIndex 1
                // gives 5 + 1 = 6, which is 'E'.
                index = (nDialKeyIndex - 1) * 4 + 1 + nClickCharIndex;
                stringBuilder.Append(chars[index]);
                break;
            case 7:
            case 8:
                if (isChangeChar && stringBuilder.Length > 0)
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);

                // Key 6 has five entries (P, Q, R, S, '7'), hence the extra +1. Key 7 gives 26 + c
                // (T, U, V, '8') and key 8 gives 30 + c (W, X, Y, Z, '9').
                index = (nDialKeyIndex - 1) * 4 + 2 + nClickCharIndex;
                stringBuilder.Append(chars[index]);
                break;
            // Backspace: removes the last character on every press, repeat or not.
            case 9:
                if (stringBuilder.Length > 0)
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                break;
            case 10:
                if (isChangeChar && stringBuilder.Length > 0)
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);

                // (10 - 2) * 4 + 3 = 35, so c values 0 and 1 give '.' and '0'.
                index = (nDialKeyIndex - 2) * 4 + 3 + nClickCharIndex;
                stringBuilder.Append(chars[index]);
                break;
            case 11:
                // A space is always appended, never swapped, and never as the first character.
                if (stringBuilder.Length > 0)
                    stringBuilder.Append(chars[37]);
                break;
        }

        // Caps the name at 8 characters: a 9th appended character is removed at once.
        if (stringBuilder.Length > 8)
            stringBuilder.Remove(8, 1);

        // In Unity, setting the text raises onValueChanged, so OnInputChange reloads stringBuilder
        // and redraws the display.
        m_inputfieldUserName.text = stringBuilder.ToString();
    }

    // 키보드 글자 위치
    private void SelectKeyPosition()
    {
        x = new float[] { -245.5f, 4.536f, 246.564f };
        y = new float[] { 252.084f, 12.0f, -228.084f, -468.168f };

        // 1.1 enlargement for the focused key; _v3InputKeyName is where the display text sits
        // while the last character is highlighted.
        scales = new Vector3(1.1f, 1.1f, 1.1f);

        _v3InputKeyName = new Vector3(90f, 0f, 0f);
    }

    /// <summary>
    /// 키보드 반짝임 위치로 이동
    /// </summary>
    private void SelectDialKey()
    {
        m_goSelectDialKey.SetActive(false);

        // Row-major mapping: for example, key 10 gives row 3, column 1, which is (4.536,
        // -468.168).
        int yPos = nDialKeyIndex / 3;
        int xPos = nDialKeyIndex % 3;

        m_goSelectDialKey.transform.localPosition = new Vector3(x[xPos], y[yPos], 0f);
        // m_transKeys is indexed like the dial keys: the focused key is enlarged and every other
        // key is reset to normal size.
        for (int i = 0; i < m_transKeys.Length; i++)
        {
            if (i == nDialKeyIndex)
            {
                m_transKeys[i].transform.localScale = scales;
            }
            else
            {
                m_transKeys[i].transform.localScale = Vector3.one;
            }
        }

        m_goSelectDialKey.SetActive(true);
    }

    private Vector3 _v3InputKeyName;

    private bool bIsSKeyChange;
    
    /// <summary>
    /// Handles a press on the focused dial key. A press on a different key starts a new character
    /// at cycle position 0 and moves the highlight; the same key advances the position and replaces
    /// the last character. The switch wraps the position to the key's cycle length before
    /// ChangeKeyIndex edits the name. For example, three presses on key 1 give A, then B, then C.
    /// </summary>
    private void ClickKeyNumber()
    {
        bool bIsChangeChar = false;
        

        if (nLastDialKeyIndex != nDialKeyIndex)
        {
            nLastDialKeyIndex = nDialKeyIndex;
            nClickCharIndex = 0;
            bIsChangeChar = false;
            // 선택 위치 옮기기
            SelectDialKey();
        }
        else
        {
            nClickCharIndex++;
            bIsChangeChar = true;
        }

        switch (nDialKeyIndex)
        {
            // Key 0 holds only '1', so a repeat press replaces '1' with '1'.
            case 0:
                if (nClickCharIndex > 0)
                    nClickCharIndex = 0;

                ChangeKeyIndex(bIsChangeChar);
                break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 7:
                // Four-entry keys: three letters plus the digit.
                if (nClickCharIndex > 3)
                    nClickCharIndex = 0;

                ChangeKeyIndex(bIsChangeChar);
                break;
            case 6:
            case 8:
                // Five-entry keys: four letters plus the digit.
                if (nClickCharIndex > 4)
                    nClickCharIndex = 0;

                ChangeKeyIndex(bIsChangeChar);
                break;
            case 9:
                ChangeKeyIndex(bIsChangeChar);
                break;
            case 10:
                // Key 10 has two entries, '.' and '0'.
                if (nClickCharIndex > 1)
                    nClickCharIndex = 0;

                ChangeKeyIndex(bIsChangeChar);
                break;
            case 11:
                ChangeKeyIndex(bIsChangeChar);
                break;
        }
    }

    /// <summary>
    /// Steps focus through group 0 (cube), 1 (dial) and 2 (buttons), wrapping at both ends; up=true
    /// is the direction used by the 'D' key.
    /// </summary>
    private void GroupIndexSelect(bool up)
    {
        if (up)
        {
            nGroupIndex++;
            if (nGroupIndex > 2)
                nGroupIndex = 0;

            if (nGroupIndex == 1)
            {
                nDialKeyIndex = 0;
                SelectDialKey();
            }
            else if (nGroupIndex == 2)
            {
                // Bottom-row keys 9, 10 and 11 map to buttons 0, 1 and 2 so focus keeps its
                // column; with two buttons, column 2 falls to button 1.
                nSelectIndex = nDialKeyIndex - 9;
                if(!bIsThree && nSelectIndex > 0)
                    nSelectIndex = 1;
            }
        }
        else
        {
            nGroupIndex--;
            if (nGroupIndex < 0)
                nGroupIndex = 2;

            if (nGroupIndex == 1)
            {
                // Reverse of the mapping above: for example, button 1 puts focus on key 10.
                nDialKeyIndex = 9 + nSelectIndex;
                SelectDialKey();
            }

        }

        GroupIndexSelect();
    }

    /// <summary>
    /// Hides every highlight, then shows only the one for the current group.
    /// </summary>
    private void GroupIndexSelect()
    {
        GroupUnSelect();

        if (nGroupIndex == 0)
        {
            m_goCubeImage.SetActive(true);
            return;
        }

        if (nGroupIndex == 1)
        {
            m_goSelectDialKey.SetActive(true);
            return;
        }

        if (nGroupIndex == 2)
        {
            m_goSelectImages[nSelectIndex].SetActive(true);
            return;
        }
    }

    private void GroupUnSelect()
    {
        m_goCubeImage.SetActive(false);
        m_goSelectDialKey.SetActive(false);

        AllUnSelectImage();
    }

    private void RandomUserName()
    {
        m_aniCube.Play("CubeAction", 0);

        // Int overload of Random.Range, upper bound excluded, so the index is 0..25.
        int nNameIndex = UnityEngine.Random.Range(0, 26);
        stringBuilder.Clear();
        stringBuilder.Append(randomName[nNameIndex]);
        bIsRandom = true;
        // Setting the field raises OnInputChange, which reloads stringBuilder with the same name.
        m_inputfieldUserName.text = stringBuilder.ToString();
    }

    /// <summary>
    /// Must run before any other call; each lookup expects the named object or child to exist in
    /// the scene.
    /// </summary>
    public void StartA()
    {
        m_goShooterReadyPanel = GameObject.Find("ShooterPanel");
        m_goTwoBtn = m_goShooterReadyPanel.transform.Find("TwoBtn").gameObject;
        m_goThreeBtn = m_goShooterReadyPanel.transform.Find("ThreeBtn").gameObject;

        // 셀렉트 키
        m_goSelectDialKey = m_goShooterReadyPanel.transform.Find("Select Key Image").gameObject;
        m_rectTransSelectDialKey = m_goSelectDialKey.transform as RectTransform;

        m_aniCube = m_goShooterReadyPanel.transform.Find("Cube Image").GetComponent<Animator>();
        m_goCubeImage = m_aniCube.transform.Find("Cube Select Image").gameObject;

        m_inputfieldUserName = m_goShooterReadyPanel.transform.Find("User InputField").GetComponent<InputField>();

        // Key images in hierarchy order; SelectDialKey indexes them by dial key number.
        m_transKeys = m_goShooterReadyPanel.transform.Find("Key GameObject").GetComponentsInChildren<Image>();

        verText = GameObject.Find("Ver Text").GetComponent<Text>();
        InputUserText = m_inputfieldUserName.transform.Find("Dummy Text").GetComponent<Text>();

        verText.text = string.Format("VER : {0}",Application.version);
        
        m_nRet = 0;

        m_goSelectDialKey.SetActive(false);
        SelectKeyPosition();
        
        m_inputfieldUserName.onValueChanged.AddListener(OnInputChange);
        // On Android, ending an edit also commits the name through OnInputEnd.
        if(Application.platform == RuntimePlatform.Android)
            m_inputfieldUserName.onEndEdit.AddListener(OnInputEnd);
    }

    /// <summary>
    /// Runs on every field change, whether from typing or from code writing the text. It reloads
    /// stringBuilder so dial edits continue from what the field holds, then rebuilds the display
    /// with the last character tagged: for example, "ABC" shows as "AB" plus a colored "C".
    /// </summary>
    private void OnInputChange(string name)
    {
        stringBuilder.Clear();
        stringBuilder.Append(name);
        if (stringBuilder.Length > 0)
        {
            int index = stringBuilder.Length - 1;

            var coloredLastChar = string.Format("{0}{1}{2}", lastTextColor[0], stringBuilder[index].ToString(), lastTextColor[1]);
            InputUserText.text = string.Format("{0}{1}", stringBuilder.ToString().Substring(0, index), coloredLastChar);
            InputUserText.transform.localPosition = _v3InputKeyName;
        }
        else
        {
            InputUserText.text = "";
        }
        // A typed newline ends entry, with the newline removed.
        if (name.Contains("\n"))
        {
            name = name.Replace("\n", "");
            OnInputEnd(name);
        }
    }
    
    private void OnInputName(string name)
    {
        name = name.Replace("\n", "");
        OnInputEnd(name);
    }

    private void OnInputEnd(string name)
    {
        // Once Home or Back has set 2, a later submit cannot overwrite it.
        if (m_nRet == 2)
            return;

        name = name.Replace("\n", "");
        
        OnSetUserName(name);

        // 1 tells Proc's caller that the name is set.
        m_nRet = 1;
    }
    
    private void OnSetUserName(string name)
    {
        // Stores the name only while the panel is visible; an empty name becomes "GUEST", and any
        // color tags are removed first.
        if (m_goShooterReadyPanel.activeInHierarchy)
        {
            if (name != null && !name.Equals("") && name.Length > 0)
            {
                name = name.Replace(lastTextColor[0], "");
                name = name.Replace(lastTextColor[1], "");
                GameDataPlayer.strName = name;
            }
            else
            {
                GameDataPlayer.strName = "GUEST";
            }
            
            Debug.Log(GameDataPlayer.strName);
        }
    }
    
    /// <summary>
    /// Shows or hides the panel, starting MHTime's count with it or stopping it.
    /// </summary>
    public void SetActive(bool bIsActive)
    {
        if (bIsActive)
            MHTime.Instance.CountSet(0, 0, 5,0);
        else
            MHTime.Instance.StopCount();

        m_goShooterReadyPanel.SetActive(bIsActive);
    }

    public void StartShow()
    {
        // Clears the previous outcome so Proc reads 0 until the user acts again.
        m_nRet = 0;

        if (!bIsThree)
        {
            m_goTwoBtn.SetActive(true);
            m_goThreeBtn.SetActive(false);

            // The two-button layout also seeds a random name.
            SetGameObjectSelectImage(2);
            RandomUserName();

        }
        else
        {
            m_goThreeBtn.SetActive(true);
            m_goTwoBtn.SetActive(false);

            m_goSelectImages = null;

            SetGameObjectSelectImage(3);
        }

        // With GameDataPlayer.bIsPlay set, focus starts on button 1, which submits in both
        // layouts; otherwise it starts on dial key 4 (J, K, L, '5'). nLastDialKeyIndex 0 differs
        // from the focused key, so the first press starts a new character.
        if (GameDataPlayer.bIsPlay)
        {
            nSelectIndex = 1;
            nGroupIndex = 2;
            nClickCharIndex = 0;
            nDialKeyIndex = 1;
            nLastDialKeyIndex = 0;

            GroupIndexSelect();
        }
        else
        {
            nSelectIndex = 0;
            nGroupIndex = 1;
            nClickCharIndex = 0;
            nDialKeyIndex = 4;
            nLastDialKeyIndex = 0;

            GroupIndexSelect();
            SelectDialKey();
        }
        
        SetActive(true);

        bIsSKeyChange = false;
    }
    #region Event

    private WaitForSeconds waitForSeconds = new WaitForSeconds(0.2f);
    /// <summary>
    /// Hides the button highlights and, the first time, sets bIsThree so that later StartShow calls
    /// build the three-button layout.
    /// </summary>
    public void Close()
    {
        SingletonA<InputDisplay>.Instance.Clear();
        if (m_goSelectImages != null)
        {
            AllUnSelectImage();
            if (!bIsThree)
            {
                bIsThree = true;
            }
        }
        SetActive(false);
    }

    public bool GetActive()
    {
        return m_goShooterReadyPanel.activeSelf;
    }

    /// <summary>
    /// Hit-tests a screen tap and returns true when a control handled it; name checks run in order,
    /// so the first matching substring wins.
    /// </summary>
    public bool UIOnClick(float x, float y, bool show)
    {
		GameObject obj = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);

        if (!m_goShooterReadyPanel.activeInHierarchy)
            return false;

        if (show)
        {
            // When show is set, the touch marker appears and is hidden after the 0.2 s in
            // waitForSeconds.
            SingletonA<InputDisplay>.Instance.Display(x, y);
            StartCoroutine(SingletonA<InputDisplay>.Instance.HideObject(waitForSeconds));
        }

        if (obj == null)
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1");
            // A miss ends the current character, so the next key tap appends instead of cycling.
            nLastDialKeyIndex = -1;
            return false;
        }

        if (obj.name.Contains("Cube"))
        {
            nGroupIndex = 0;
            GroupIndexSelect();
            RandomUserName();
            StartCoroutine(SingletonA<InputDisplay>.Instance.HideObject(null));
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            return true;
        }
        if (obj.name.Contains("Select Key"))
        {
            nGroupIndex = 1;
            GroupIndexSelect();
            // Key objects carry their 1-based number as the third space-separated word: a name
            // whose third word is "5" gives dial index 4.
            nDialKeyIndex = Int32.Parse(obj.name.Split(' ')[2]) - 1;
            ClickKeyNumber();
            StartCoroutine(SingletonA<InputDisplay>.Instance.HideObject(null));
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            return true;
        }
        if (obj.name.Contains("Back"))
        {
            nGroupIndex = 2;

            // Back gives the same outcome as S on button 0: 3 in the three-button layout, 2 in the
            // two-button layout.
            if (bIsThree)
                m_nRet = 3;
            else
                m_nRet = 2;

            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            return true;
        }
        if (obj.name.Contains("Agree"))
        {
            OnInputName(m_inputfieldUserName.text);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            return true;
        }
        if (obj.name.Contains("Home"))
        {
            m_nRet = 2;
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            return true;
        }
        return false;
    }

    // 키 패드 이벤트
    public void OnKeypadBegan(string keys)
    {
        // S confirms the focused item, M presses the focused character key, U/D move by row or
        // group, and L/R move by column or button.
        if (!m_goShooterReadyPanel.activeInHierarchy)
            return;

        if (keys.CompareTo("S") == 0)
        {
            if (nGroupIndex == 0)
            {
                RandomUserName();
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                return;
            }
            else if (nGroupIndex == 1)
            {
                // Keys 9 and 11 act on S; on any other key, S commits the current character.
                if (nDialKeyIndex == 9 || nDialKeyIndex == 11)
                    ClickKeyNumber();
                else
                {
                    // -1 makes the next M start a new character; the display is redrawn at the
                    // origin without the colored last character.
                    nLastDialKeyIndex = -1;
                    bIsSKeyChange = true;
                    m_inputfieldUserName.text = stringBuilder.ToString();

                    InputUserText.text = stringBuilder.ToString();
                    InputUserText.transform.localPosition = Vector3.zero;

                    bIsSKeyChange = false;
                }
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                return;
            }
            else if (nGroupIndex == 2)
            {
                // Three-button layout: 0 is Back (3), 1 submits, 2 is Home (2). Two-button layout:
                // 0 gives 2 and 1 submits.
                if (bIsThree)
                {
                    if (nSelectIndex == 0)
                        m_nRet = 3;
                    else if (nSelectIndex == 1)
                        OnInputName(m_inputfieldUserName.text);
                    else if (nSelectIndex == 2)
                        m_nRet = 2;
                }
                else
                {
                    if (nSelectIndex == 0)
                        m_nRet = 2;
                    else if (nSelectIndex == 1)
                        OnInputName(m_inputfieldUserName.text);
                }
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                return;
            }
        }

        if (keys.CompareTo("M") == 0)
        {
            if (nGroupIndex == 1)
            {
                // M presses only the character keys 0..8 and 10; backspace and space are handled
                // by S.
                if (nDialKeyIndex < 9 || nDialKeyIndex == 10)
                {
                    ClickKeyNumber();
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
                }
            }
            return;
        }

        if (keys.CompareTo("U") == 0)
        {
            if (nGroupIndex == 1)
            {
                // From the top row, Up leaves the dial for the cube group.
                if (nDialKeyIndex == 0 ||
                    nDialKeyIndex == 1 ||
                    nDialKeyIndex == 2)
                {
                    GroupIndexSelect(false);
                }
                else
                {
                    nDialKeyIndex -= 3;
                    nLastDialKeyIndex = -1;
                    SelectDialKey();
                }
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
                return;
            }
            else
            {
                GroupIndexSelect(false);
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
                return;
            }
        }

        if (keys.CompareTo("D") == 0)
        {
            if (nGroupIndex == 1)
            {
                // From the bottom row, Down moves to the button group.
                if (nDialKeyIndex == 9 ||
                    nDialKeyIndex == 10 ||
                    nDialKeyIndex == 11)
                {
                    GroupIndexSelect(true);
                }
                else
                {
                    nDialKeyIndex += 3;
                    nLastDialKeyIndex = -1;
                    SelectDialKey();
                }
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
                return;
            }
            else
            {
                GroupIndexSelect(true);
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
                return;
            }
        }

        if (keys.CompareTo("L") == 0)
        {
            if (nGroupIndex == 1)
            {
                // Left wraps within the row: key 3 (column 0) drops to 2 (column 2), then +3 gives
                // 5. Key 0 drops to -1 and becomes 2, with nNewX left 0, so no extra shift
                // applies.
                int nOldX = nDialKeyIndex % 3;

                --nDialKeyIndex;
                int nNewX = 0;
                
                if (nDialKeyIndex < 0)
                {
                    nDialKeyIndex = 2;
                }
                else
                {
                    nNewX = nDialKeyIndex % 3;
                }
                if (nOldX == 0 && nNewX == 2)
                {
                    nDialKeyIndex += 3;
                }
                nLastDialKeyIndex = -1;
                SelectDialKey();

                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
            }
            else if (nGroupIndex == 2)
            {
                SelectButton(false);
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
                return;
            }
        }

        if (keys.CompareTo("R") == 0)
        {
            if (nGroupIndex == 1)
            {
                // Right wraps within the row: key 2 becomes 3, moving from column 2 to column 0,
                // so -3 gives 0; key 11 becomes 12 and then 9.
                int nOldX = nDialKeyIndex % 3;
                nDialKeyIndex += 1;

                int nNewX = 0;
                nNewX = nDialKeyIndex % 3;

                if (nOldX == 2 && nNewX == 0)
                {
                    nDialKeyIndex -= 3;
                }
                nLastDialKeyIndex = -1;

                SelectDialKey();
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
                return;
            }
            else if (nGroupIndex == 2)
            {
                SelectButton(true);
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move");
                return;
            }
        }
    }

    private void AllUnSelectImage()
    {
        for (int i = 0; i < m_goSelectImages.Length; i++)
        {
            m_goSelectImages[i].SetActive(false);
        }
    }

    /// <summary>
    /// Takes the first child of each of the first count children of the layout container; any count
    /// other than 2 or 3 leaves the array unchanged.
    /// </summary>
    private void SetGameObjectSelectImage(int count)
    {
        if (count == 2)
        {
            m_goSelectImages = new GameObject[count];

            for (int i = 0; i < count; i++)
            {
                m_goSelectImages[i] = m_goTwoBtn.transform.GetChild(i).GetChild(0).gameObject;
            }
            return;
        }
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
    /// Moves the button highlight one step, wrapping within 0..1 or 0..2.
    /// </summary>
    private void SelectButton(bool up)
    {
        AllUnSelectImage();
        if (up)
        {
            nSelectIndex++;

            if (bIsThree)
            {
                if (nSelectIndex > 2)
                    nSelectIndex = 0;
            }
            else
            {
                if (nSelectIndex > 1)
                    nSelectIndex = 0;
            }
        }
        else
        {
            nSelectIndex--;

            if (bIsThree)
            {
                if (nSelectIndex < 0)
                    nSelectIndex = 2;
            }
            else
            {
                if (nSelectIndex < 0)
                    nSelectIndex = 1;
            }
        }
        m_goSelectImages[nSelectIndex].SetActive(true);
    }
    #endregion

    /// <summary>
    /// Outcome polled by the caller: 0 still open, 1 name submitted, 2 Home or two-button Back, 3
    /// three-button Back.
    /// </summary>
    public int Proc()
    {
        return m_nRet;
    }
}
