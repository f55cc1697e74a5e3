/*
 * Drives the game-setting panel: it caches the panel's labels, input fields and toggle, fills them
 * from the shared Setting store, and writes them back on save. Clicks arrive through UIOnClick and
 * keypad codes through OnKeypadBegan. Both routes set the shared cursor nSelectIndex, then move it
 * with SelectEffect or change the selected value with OnValuesChange. StartA must run once before
 * any other member, because every other method reads the object references it caches. Page
 * switching, title highlighting and the save action are passed to GameUISettingPage and
 * LevelSettingPage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

/// <summary>
/// One instance is reached through Singleton&lt;GameSettingPage&gt;.Instance. Its fields stay null
/// until StartA runs, so calling StartShow, UIOnClick or OnKeypadBegan before StartA throws a
/// NullReferenceException.
/// </summary>
public class GameSettingPage : Singleton<GameSettingPage>
{
    /// <summary>
    /// Child names directly under GameSettingPanel, one per settings section. IndexCheck matches a
    /// clicked object's grandparent name against these to tell which section was hit.
    /// </summary>
    readonly string[] parents = { "Play Time", "Miss Penalty", "Score Control", "Activity Control", "Count Control", "Loop Control", "Bonus Control", "Hit Effect" };
    /// <summary>
    /// Child names inside a section. Entries 0 and 1 are the increase and decrease images, 2 and 3
    /// are the two page titles, 4 is the hit-effect toggle, and 5 to 7 are the per-part containers
    /// that IndexCheck matches against a clicked object's parent.
    /// </summary>
    readonly string[] subParents = { "Up Image", "Down Image", "Game Title Text", "Level Title Text", "Toggle", "Part1 Content", "Part2 Content", "Part3 Content" };
    private GameObject _objGameSettingPanel;
    private GameObject _objPlayTime;
    private GameObject _objMissPenalty;
    private GameObject _objScore;
    private GameObject _objActivity;
    private GameObject _objCount;
    private GameObject _objLoop;
    private GameObject _objBonus;
    private GameObject _objHitEffect;
    /// <summary>
    /// Entries 0 to 7 are the eight section labels in the order of parents. Entries 8 to 21 are the
    /// per-part labels, laid out so that cursor position n from 3 to 16 lights label 5+n.
    /// </summary>
    private Text[] texts;
    /// <summary>
    /// Holds the 16 editable values. Cursor position n from 3 to 16 edits inputFields[n-1], and
    /// positions 1 and 2 edit entries 0 and 1.
    /// </summary>
    private InputField[] inputFields;
    private Toggle toggle;
    /// <summary>
    /// The cursor runs from 0 to 18. 0 is the game title, 1 is play time, 2 is miss penalty, 3-5
    /// are score parts, 6-8 activity parts, 9-11 count parts, 12-13 loop parts, 14-16 bonus parts,
    /// 17 is the hit-effect toggle and 18 is the save button.
    /// </summary>
    private int nSelectIndex;
    
    public void StartA()
    {
        nSelectIndex = 0;

        // GameObject.Find returns only active objects. The panel must therefore be active when
        // StartA runs, and it is hidden only afterwards by Close.
        _objGameSettingPanel = GameObject.Find("GameSettingPanel");
        _objPlayTime = _objGameSettingPanel.transform.Find(parents[0]).gameObject;
        _objMissPenalty = _objGameSettingPanel.transform.Find(parents[1]).gameObject;
        _objScore = _objGameSettingPanel.transform.Find(parents[2]).gameObject;
        _objActivity = _objGameSettingPanel.transform.Find(parents[3]).gameObject;
        _objCount = _objGameSettingPanel.transform.Find(parents[4]).gameObject;
        _objLoop = _objGameSettingPanel.transform.Find(parents[5]).gameObject;
        _objBonus = _objGameSettingPanel.transform.Find(parents[6]).gameObject;
        _objHitEffect = _objGameSettingPanel.transform.Find(parents[7]).gameObject;

        // Must come after the eight section lookups above, because every path in SetSelectObjs
        // starts from those cached sections.
        SetSelectObjs();
        // Hides the panel straight after caching, so it stays hidden until StartShow or SetActive
        // turns it on again.
        Close();
    }
    private void SetSelectObjs()
    {
        // The child indices depend on the panel's hierarchy. In score, activity, count and bonus
        // the section label sits at child 3, in loop at child 2, and in the other three sections
        // at child 1. The part labels are the first child of each part container.
        texts = new Text[22];
        texts[0] = _objPlayTime.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        texts[1] = _objMissPenalty.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        texts[2] = _objScore.transform.GetChild(3).GetChild(0).GetComponent<Text>();
        texts[3] = _objActivity.transform.GetChild(3).GetChild(0).GetComponent<Text>();
        texts[4] = _objCount.transform.GetChild(3).GetChild(0).GetComponent<Text>();
        texts[5] = _objLoop.transform.GetChild(2).GetChild(0).GetComponent<Text>();
        texts[6] = _objBonus.transform.GetChild(3).GetChild(0).GetComponent<Text>();
        texts[7] = _objHitEffect.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        texts[8] = _objScore.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        texts[9] = _objScore.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        texts[10] = _objScore.transform.GetChild(2).GetChild(0).GetComponent<Text>();
        texts[11] = _objActivity.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        texts[12] = _objActivity.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        texts[13] = _objActivity.transform.GetChild(2).GetChild(0).GetComponent<Text>();
        texts[14] = _objCount.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        texts[15] = _objCount.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        texts[16] = _objCount.transform.GetChild(2).GetChild(0).GetComponent<Text>();
        texts[17] = _objLoop.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        texts[18] = _objLoop.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        texts[19] = _objBonus.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        texts[20] = _objBonus.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        texts[21] = _objBonus.transform.GetChild(2).GetChild(0).GetComponent<Text>();

        // In each part container the input field is child 1 and its label is child 0. Play time
        // and miss penalty instead hold their field under child 0.
        inputFields = new InputField[16];
        inputFields[0] = _objPlayTime.transform.GetChild(0).GetChild(0).GetComponent<InputField>();
        inputFields[1] = _objMissPenalty.transform.GetChild(0).GetChild(0).GetComponent<InputField>();
        inputFields[2] = _objScore.transform.GetChild(0).GetChild(1).GetComponent<InputField>();
        inputFields[3] = _objScore.transform.GetChild(1).GetChild(1).GetComponent<InputField>();
        inputFields[4] = _objScore.transform.GetChild(2).GetChild(1).GetComponent<InputField>();
        inputFields[5] = _objActivity.transform.GetChild(0).GetChild(1).GetComponent<InputField>();
        inputFields[6] = _objActivity.transform.GetChild(1).GetChild(1).GetComponent<InputField>();
        inputFields[7] = _objActivity.transform.GetChild(2).GetChild(1).GetComponent<InputField>();
        inputFields[8] = _objCount.transform.GetChild(0).GetChild(1).GetComponent<InputField>();
        inputFields[9] = _objCount.transform.GetChild(1).GetChild(1).GetComponent<InputField>();
        inputFields[10] = _objCount.transform.GetChild(2).GetChild(1).GetComponent<InputField>();
        inputFields[11] = _objLoop.transform.GetChild(0).GetChild(1).GetComponent<InputField>();
        inputFields[12] = _objLoop.transform.GetChild(1).GetChild(1).GetComponent<InputField>();
        inputFields[13] = _objBonus.transform.GetChild(0).GetChild(1).GetComponent<InputField>();
        inputFields[14] = _objBonus.transform.GetChild(1).GetChild(1).GetComponent<InputField>();
        inputFields[15] = _objBonus.transform.GetChild(2).GetChild(1).GetComponent<InputField>();

        // Looked up by name under the hit-effect section's first child, not by position like the
        // other controls.
        toggle = _objHitEffect.transform.GetChild(0).Find("Toggle").GetComponent<Toggle>();
    }

    private void OnAllUnselect()
    {
        // Clears every highlight so that SelectEffect can light exactly one row afterwards.
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].color = Color.white;
        }

        // Title 0 and the save button are highlighted by GameUISettingPage, not by this page's
        // labels, so they are cleared there.
        Singleton<GameUISettingPage>.Instance.SelectTitle(0, false);
        Singleton<GameUISettingPage>.Instance.SelectSaveButton(false);
    }

    public void StartShow()
    {
        // Each showing starts with the cursor on the game title.
        nSelectIndex = 0;

        OnAllUnselect();
        // Reloads every field from Setting, so edits that were never saved are thrown away each
        // time the page is shown.
        SetConfig();

        Singleton<GameUISettingPage>.Instance.SelectTitle(0, true);
        Singleton<GameUISettingPage>.Instance.SelectSaveButton(false);
        // Page 0 is this page. IndexCheck and OnValuesChange use page 1 together with
        // LevelSettingPage.
        Singleton<GameUISettingPage>.Instance.ChangePage(0);

        SetActive(true);
    }

    /// <summary>
    /// Overload with no arguments that always shows the panel.
    /// </summary>
    public void SetActive()
    {
        SetActive(true);
    }

    public void SetActive(bool bIsActive)
    {
        _objGameSettingPanel.SetActive(bIsActive);
    }

    public void Close()
    {
        // Hiding the panel also makes UIOnClick and OnKeypadBegan return early, because both check
        // activeInHierarchy.
        SetActive(false);

        Singleton<GameUISettingPage>.Instance.SelectTitle(0, false);
        // Clears what InputDisplay.Display drew for earlier clicks.
        SingletonA<InputDisplay>.Instance.Clear();
    }

    public bool GetActive()
    {
        // Reports only the panel's own flag. It can be true while a parent is inactive, and in
        // that case the input handlers still ignore input because they check activeInHierarchy.
        return _objGameSettingPanel.activeSelf;
    }

    //-- Config --
    private void SetConfig()
    {
        // Fills inputFields with the same index layout that SaveGameConfig parses back, so the two
        // methods must change together.
        inputFields[0].text = SingletonA<Setting>.Instance.GetValueInt("nLimitTime").ToString();
        // The penalty is shown with one decimal place. For example, a stored 2.25 shows as "2.3".
        inputFields[1].text = String.Format("{0:F1}", SingletonA<Setting>.Instance.GetValueFloat("nPanelty"));

        // Each array setting has three entries, one per part. The loop index i lands in fields
        // 2-4, 5-7, 8-10 and 13-15.
        for (int i = 0; i < 3; i++)
        {
            inputFields[(i + 2)].text = SingletonA<Setting>.Instance.GetValueInt("nTargetPoint", i).ToString();
            inputFields[(i + 5)].text = SingletonA<Setting>.Instance.GetValueInt("nTargetTime", i).ToString();
            inputFields[(i + 8)].text = SingletonA<Setting>.Instance.GetValueInt("nTargetCount", i).ToString();
            inputFields[(i + 13)].text = SingletonA<Setting>.Instance.GetValueInt("nBonus", i).ToString();
        }

        // Only two round counts exist, so they are set one by one and not inside the three-part
        // loop.
        inputFields[11].text = SingletonA<Setting>.Instance.GetValueInt("nRoundCount", 0).ToString();
        inputFields[12].text = SingletonA<Setting>.Instance.GetValueInt("nRoundCount", 1).ToString();

        toggle.isOn = SingletonA<Setting>.Instance.GetValueBool("bIsHitEffect");
    }

    public void SaveGameConfig()
    {
        // Int32.Parse and float.Parse throw FormatException on text that is not a number. If a
        // later field fails, the values written before it are already stored in Setting.
        SingletonA<Setting>.Instance.SetObjectValue("nLimitTime", Int32.Parse(inputFields[0].text));
        SingletonA<Setting>.Instance.SetObjectValue("nPanelty", float.Parse(inputFields[1].text));

        for (int i = 0; i < 3; i++)
        {
            SingletonA<Setting>.Instance.SetArrayValue("nTargetPoint", i, Int32.Parse(inputFields[(i + 2)].text));
            SingletonA<Setting>.Instance.SetArrayValue("nTargetTime", i, Int32.Parse(inputFields[(i + 5)].text));
            SingletonA<Setting>.Instance.SetArrayValue("nTargetCount", i, Int32.Parse(inputFields[(i + 8)].text));
            SingletonA<Setting>.Instance.SetArrayValue("nBonus", i, Int32.Parse(inputFields[(i + 13)].text));
        }

        SingletonA<Setting>.Instance.SetArrayValue("nRoundCount", 0, Int32.Parse(inputFields[11].text));
        SingletonA<Setting>.Instance.SetArrayValue("nRoundCount", 1, Int32.Parse(inputFields[12].text));

        // The toggle state is written directly, with no parsing step.
        SingletonA<Setting>.Instance.SetObjectValue("bIsHitEffect", toggle.isOn);
    }

    //-- Utility --
    public bool UIOnClick(float x, float y)
    {
        // When the panel or any parent is hidden, the click is left for other pages and false is
        // returned.
        if (!_objGameSettingPanel.activeInHierarchy)
        {
            return false;
        }

        // Picks the 2D object under the given screen point using the main camera.
        GameObject objectAtMousePosition = GameObjectManager.GetClickedObject2D(new Vector2(x, y), Camera.main);

        // The input marker is drawn for every click on the active panel, whether or not it hits
        // anything.
        SingletonA<InputDisplay>.Instance.Display(x, y);

        // When nothing is hit, the miss sound plays and false is returned, so the caller sees the
        // click as not handled.
        if (objectAtMousePosition == null)
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
            return false;
        }

        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

        // A hit on the object named "Start" saves at once, without touching the cursor.
        if (objectAtMousePosition.name.Equals("Start"))
        {
            //save
            Singleton<GameUISettingPage>.Instance.Save();
            return true;
        }

        // Every other hit is counted as handled, even when IndexCheck matches none of its
        // branches.
        IndexCheck(objectAtMousePosition);
        return true;
    }

    public void OnKeypadBegan(string keys)
    {
        // Keypad codes are ignored while the panel is not shown in the hierarchy.
        if (!_objGameSettingPanel.activeInHierarchy)
        {
            return;
        }

        // The button sound plays for any code, including codes that match no branch below.
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

        if (keys.Equals("U"))
        {
            // "U" moves the cursor toward 0 and "D" moves it toward 18, wrapping at both ends.
            SelectEffect(true);
            return;
        }
        else if (keys.Equals("D"))
        {
            SelectEffect(false);
            return;
        }
        else if (keys.Equals("L"))
        {
            // "L" lowers the selected value and "R" raises it. On the game title either key opens
            // the level page.
            OnValuesChange(false);
            return;
        }
        else if (keys.Equals("R"))
        {
            OnValuesChange(true);
            return;
        }
        else if (keys.Equals("S"))
        {
            // "S" flips the toggle at cursor 17 or saves at cursor 18, and does nothing elsewhere.
            OnValuesChange();
            return;
        }
        else if (keys.Equals("M"))
        {
            //menu
            Singleton<GameUISettingPage>.Instance.SetProc(1);
            // "M" and "SM" pass process codes 1 and 2 to GameUISettingPage.
            return;
        }
        else if (keys.Equals("SM"))
        {
            //shutdown
            Singleton<GameUISettingPage>.Instance.SetProc(2);
            // Any other code falls through, having done nothing beyond the sound.
            return;
        }
    }

    private void IndexCheck(GameObject gameObject)
    {
        // The clicked object must have a parent and a grandparent. The grandparent names the
        // section, and for part rows the parent names the part. The cursor is set before
        // OnValuesChange runs, because that method acts on the current cursor.
        if (gameObject.transform.parent.parent.name.Equals(parents[0]))
        {
            // A click anywhere in the play-time section selects it. Only the up and down images
            // also change the value.
            nSelectIndex = 1;

            if (gameObject.name.Equals(subParents[0]))
            {
                //up
                OnValuesChange(true);
            }
            else if (gameObject.name.Equals(subParents[1]))
            {
                //down
                OnValuesChange(false);
            }

        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[1]))
        {
            nSelectIndex = 2;

            if (gameObject.name.Equals(subParents[0]))
            {
                //up
                OnValuesChange(true);
            }
            else if (gameObject.name.Equals(subParents[1]))
            {
                //down
                OnValuesChange(false);
            }

        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[2]))
        {
            // Part containers 1, 2 and 3 map to cursor positions 3, 4 and 5. If the parent is none
            // of them, the previous cursor position is kept.
            if (gameObject.transform.parent.name.Equals(subParents[5]))
            {
                nSelectIndex = 3;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }

            }
            else if (gameObject.transform.parent.name.Equals(subParents[6]))
            {
                nSelectIndex = 4;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
            else if (gameObject.transform.parent.name.Equals(subParents[7]))
            {
                nSelectIndex = 5;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[3]))
        {
            if (gameObject.transform.parent.name.Equals(subParents[5]))
            {
                nSelectIndex = 6;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
            else if (gameObject.transform.parent.name.Equals(subParents[6]))
            {
                nSelectIndex = 7;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
            else if (gameObject.transform.parent.name.Equals(subParents[7]))
            {
                nSelectIndex = 8;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[4]))
        {
            if (gameObject.transform.parent.name.Equals(subParents[5]))
            {
                nSelectIndex = 9;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
            else if (gameObject.transform.parent.name.Equals(subParents[6]))
            {
                nSelectIndex = 10;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
            else if (gameObject.transform.parent.name.Equals(subParents[7]))
            {
                nSelectIndex = 11;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[5]))
        {
            if (gameObject.transform.parent.name.Equals(subParents[5]))
            {
                nSelectIndex = 12;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
            else if (gameObject.transform.parent.name.Equals(subParents[6]))
            {
                nSelectIndex = 13;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[6]))
        {
            if (gameObject.transform.parent.name.Equals(subParents[5]))
            {
                nSelectIndex = 14;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
            else if (gameObject.transform.parent.name.Equals(subParents[6]))
            {
                nSelectIndex = 15;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
            else if (gameObject.transform.parent.name.Equals(subParents[7]))
            {
                nSelectIndex = 16;

                if (gameObject.name.Equals(subParents[0]))
                {
                    //up
                    OnValuesChange(true);
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    //down
                    OnValuesChange(false);
                }
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[7]))
        {
            // In this section only the object named "Toggle" flips the value. Other hits in the
            // section just select row 17.
            nSelectIndex = 17;

            if (gameObject.name.Equals(subParents[4]))
            {
                //toggle
                OnValuesChange();
            }
        }
        else if (gameObject.name.Equals(subParents[2]))
        {
            // A click on the game title moves the cursor to 0. The increment and decrement at the
            // end keep it at 0 and highlight the title.
            nSelectIndex = 0;
        }
        else if (gameObject.name.Equals(subParents[3]))
        {
            // A click on the level title leaves this page at once. The early return skips
            // highlighting on the page that has just closed.
            nSelectIndex = 0;

            Close();
            Singleton<GameUISettingPage>.Instance.ChangePage(1);
            Singleton<LevelSettingPage>.Instance.StartShow();

            return;
        }

        // The increment here cancels the decrement in SelectEffect(true). The net effect is that
        // the row chosen above gets highlighted. For example, 7 becomes 8, then 7 again.
        nSelectIndex++;
        SelectEffect(true);
    }

    private void SelectEffect(bool isUP)
    {
        if (isUP)
        {
            // Wraps downward: 0 minus 1 gives -1, which becomes 18 (the save button).
            nSelectIndex--;

            if (nSelectIndex < 0)
            {
                nSelectIndex = 18;
            }
        }
        else
        {
            // Wraps upward: 18 plus 1 gives 19, which becomes 0 (the game title).
            nSelectIndex++;

            if (nSelectIndex > 18)
            {
                nSelectIndex = 0;
            }
        }

        // All highlights are cleared before the new one is applied, so at most one row is lit.
        OnAllUnselect();

        // Only cursor positions 1, 2 and 17 use a single label. Part rows light both the section
        // label and the part label.
        if (nSelectIndex == 0)
        {
            Singleton<GameUISettingPage>.Instance.SelectTitle(0, true);
        }
        else if (nSelectIndex == 1)
        {
            texts[0].color = GameDataUtil.HexToColor("175F04FF");
        }
        else if (nSelectIndex == 2)
        {
            texts[1].color = GameDataUtil.HexToColor("175F04FF");
        }
        else if (nSelectIndex == 17)
        {
            texts[7].color = GameDataUtil.HexToColor("175F04FF");
        }
        else if (nSelectIndex == 18)
        {
            Singleton<GameUISettingPage>.Instance.SelectSaveButton(true);
        }
        else if (2 < nSelectIndex && nSelectIndex < 6)
        {
            texts[2].color = GameDataUtil.HexToColor("175F04FF");
            // Lights the part label for the cursor. For example, cursor 4 lights texts[9], the
            // label of score part 2.
            texts[5+nSelectIndex].color = GameDataUtil.HexToColor("175F04FF");
        }
        else if (5 < nSelectIndex && nSelectIndex < 9)
        {
            texts[3].color = GameDataUtil.HexToColor("175F04FF");
            texts[5+nSelectIndex].color = GameDataUtil.HexToColor("175F04FF");
        }
        else if (8 < nSelectIndex && nSelectIndex < 12)
        {
            texts[4].color = GameDataUtil.HexToColor("175F04FF");
            texts[5+nSelectIndex].color = GameDataUtil.HexToColor("175F04FF");
        }
        else if (11 < nSelectIndex && nSelectIndex < 14)
        {
            texts[5].color = GameDataUtil.HexToColor("175F04FF");
            texts[5+nSelectIndex].color = GameDataUtil.HexToColor("175F04FF");
        }
        else if (13 < nSelectIndex && nSelectIndex < 17)
        {
            texts[6].color = GameDataUtil.HexToColor("175F04FF");
            texts[5+nSelectIndex].color = GameDataUtil.HexToColor("175F04FF");
        }
    }

    private void OnValuesChange(bool isUP)
    {
        // Both temporaries start at zero. Each branch fills only the one it needs.
        int tmpVal = 0;
        float tmpValF = 0;

        // With the cursor on the game title, either direction switches to the level-setting page.
        if (nSelectIndex == 0)
        {
            Close();
            Singleton<GameUISettingPage>.Instance.ChangePage(1);
            Singleton<LevelSettingPage>.Instance.StartShow();
        }
        else if (nSelectIndex == 1)
        {
            //Play_Time
            tmpVal = Int32.Parse(inputFields[0].text);

            if (isUP)
            {
                // Play time moves in steps of 5 and stays within 10 to 1000. For example, 998
                // becomes 1000 because 1003 is capped, and 12 becomes 10 because 7 is raised.
                tmpVal += 5;

                if (tmpVal > 1000)
                {
                    tmpVal = 1000;
                }
            }
            else
            {
                tmpVal -= 5;

                if (tmpVal < 10)
                {
                    tmpVal = 10;
                }
            }

            inputFields[0].text = tmpVal.ToString();
        }
        else if (nSelectIndex == 2)
        {
            //Miss_Penalty
            tmpValF = float.Parse(inputFields[1].text);

            if (isUP)
            {
                // The penalty moves in steps of 0.1 within 0 to 100. Rounding to one decimal hides
                // float drift, so 0.3 plus 0.1 shows as "0.4".
                tmpValF += 0.1f;

                if (tmpValF > 100)
                {
                    tmpValF = 100;
                }
            }
            else
            {
                tmpValF -= 0.1f;

                if (tmpValF < 0)
                {
                    tmpValF = 0;
                }
            }

            inputFields[1].text = String.Format("{0:F1}", tmpValF);
        }
        else if (2 < nSelectIndex && nSelectIndex < 6)
        {
            // Score parts use inputFields[n-1] and stay within 1 to 100. For example, cursor 5
            // edits inputFields[4].
            tmpVal = Int32.Parse(inputFields[nSelectIndex-1].text);

            if (isUP)
            {
                tmpVal += 1;

                if (tmpVal > 100)
                {
                    tmpVal = 100;
                }
            }
            else
            {
                tmpVal -= 1;

                if (tmpVal < 1)
                {
                    tmpVal = 1;
                }
            }

            inputFields[nSelectIndex-1].text = tmpVal.ToString();

        }
        else if (5 < nSelectIndex && nSelectIndex < 9)
        {
            // Activity parts whose field is not interactable are left unchanged. The others stay
            // within 1 to 10.
            if(!inputFields[(nSelectIndex - 1)].interactable)
            {
                return;
            }

            tmpVal = Int32.Parse(inputFields[(nSelectIndex - 1)].text);

            if (isUP)
            {
                tmpVal += 1;

                if (tmpVal > 10)
                {
                    tmpVal = 10;
                }
            }
            else
            {
                tmpVal -= 1;

                if (tmpVal < 1)
                {
                    tmpVal = 1;
                }
            }

            inputFields[(nSelectIndex - 1)].text = tmpVal.ToString();

        }
        else if (8 < nSelectIndex && nSelectIndex < 12)
        {
            // Count parts stay within 1 to 12.
            tmpVal = Int32.Parse(inputFields[(nSelectIndex - 1)].text);

            if (isUP)
            {
                tmpVal += 1;

                if (tmpVal > 12)
                {
                    tmpVal = 12;
                }
            }
            else
            {
                tmpVal -= 1;

                if (tmpVal < 1)
                {
                    tmpVal = 1;
                }
            }

            inputFields[(nSelectIndex - 1)].text = tmpVal.ToString();

        }
        else if (11 < nSelectIndex && nSelectIndex < 14)
        {
            // Loop rows 12 and 13 edit inputFields[11] and [12] and stay within 1 to 100.
            tmpVal = Int32.Parse(inputFields[(nSelectIndex - 1)].text);

            if (isUP)
            {
                tmpVal += 1;

                if (tmpVal > 100)
                {
                    tmpVal = 100;
                }
            }
            else
            {
                tmpVal -= 1;

                if (tmpVal < 1)
                {
                    tmpVal = 1;
                }
            }

            inputFields[(nSelectIndex - 1)].text = tmpVal.ToString();
        }
        else if (13 < nSelectIndex && nSelectIndex < 17)
        {
            // Bonus rows 14 to 16 edit inputFields[13] to [15] and stay within 1 to 100. Cursor
            // positions 17 and 18 fall through every branch and are left unchanged.
            tmpVal = Int32.Parse(inputFields[(nSelectIndex - 1)].text);

            if (isUP)
            {
                tmpVal += 1;

                if (tmpVal > 100)
                {
                    tmpVal = 100;
                }
            }
            else
            {
                tmpVal -= 1;

                if (tmpVal < 1)
                {
                    tmpVal = 1;
                }
            }

            inputFields[(nSelectIndex - 1)].text = tmpVal.ToString();

        }

    }

    private void OnValuesChange()
    {
        // Overload for the select action. It acts only on the toggle row and the save row.
        if (nSelectIndex == 17)
        {
            //toggle
            if(toggle.isOn)
            {
                // Flips the toggle. The new state reaches Setting only when SaveGameConfig runs.
                toggle.isOn = false;
            }
            else
            {
                // Turns the toggle on when it was off.
                toggle.isOn = true;
            }
        }
        else if (nSelectIndex == 18)
        {
            //save
            Singleton<GameUISettingPage>.Instance.Save();
        }
    }

}
