/*
 * Shows the short hit feedback over the canvas at a screen point. One variant shows text, either
 * "HIT" or a penalty drawn from Setting; the other shows a score icon. StartA must run first to
 * cache the transform, the scale and the five icon children, and it parks the object off-screen.
 * Both coroutines share the flag isMovingText and the timer t, so a call made while an animation
 * runs restarts that run's timer instead of starting a second loop. The point-based overload stops
 * any earlier coroutine it started before starting its own.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MovedHitEFF : MonoBehaviour
{
    RectTransform objHIT;
    TextMeshProUGUI textMeshProUGUI;
    GameObject bonusImage, greenImage, blueImage, redImage, missImage;
    float fMag;

    bool m_bIsRound;
    bool isMovingText;
    float t;
    Coroutine coMovingText;

    public void StartA()
    {
        m_bIsRound = false;
        isMovingText = false;
        t = 0;

        objHIT = (RectTransform)transform;

        RectTransform rect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        fMag = rect.rect.width / Screen.width;

        textMeshProUGUI = GetComponent<TextMeshProUGUI>();

        bonusImage = transform.Find("Bonus Icon").gameObject;
        greenImage = transform.Find("Green Icon").gameObject;
        blueImage = transform.Find("Blue Icon").gameObject;
        redImage = transform.Find("Red Icon").gameObject;
        missImage = transform.Find("Miss Icon").gameObject;

        // Screen point (-100, -100) lies outside the screen, so the effect starts out of view.
        MoveHitPos(-100f, -100f);
    }

    /// <summary>
    /// Does not stop an earlier run. If one is active, the new coroutine only resets t, and the
    /// running loop carries on with the new text.
    /// </summary>
    public void StartMovingText(float fPointX, float fPointY, bool isHIT, bool bIsRound)
    {
        this.m_bIsRound = bIsRound;
        MoveHitPos(fPointX, fPointY);
        StartCoroutine(MovingText(isHIT));
    }

    public void StartMovingText(float fPointX, float fPointY, Color color, int nPoint, bool bIsRound, bool bonus = false)
    {
        this.m_bIsRound = bIsRound;

        // With bonus true nothing is moved or shown, and the coroutine is never started.
        if (bonus)
        {
            return;
        }
        // Places the icon 105 screen pixels above the given point before scaling.
        MoveHitPos(fPointX, fPointY + 35f + 70);

        // Stopping mid-run skips that run's cleanup. The flag and the timer are reset here so the
        // new run starts its own loop, and the new run hides all icons before showing one.
        if (coMovingText != null)
        {
            StopCoroutine(coMovingText);
            t = 0;
            isMovingText = false;
        }
             
        coMovingText = StartCoroutine(MovingText(color, nPoint, bonus));
    }

    /// <summary>
    /// Same mapping as InputDisplay.Display: the origin moves to the screen centre, then canvas
    /// scale applies. z is -1.
    /// </summary>
    public void MoveHitPos(float fPointX, float fPointY)
    {
        objHIT.transform.localPosition =
            new Vector3((fPointX - (Screen.width / 2)) * fMag, (fPointY - (Screen.height / 2)) * fMag, -1);
    }

    IEnumerator MovingText(bool isHIT)
    {
        textMeshProUGUI.enabled = true;
        bonusImage.SetActive(false);

        if (isHIT)
        {
            textMeshProUGUI.color = new Color(1f, 0f, 0f, 1f);
            textMeshProUGUI.text = @"HIT";
        }
        else
        {
            textMeshProUGUI.color = new Color(0f, 0.27f, 1f, 1f);
            // With a penalty of 1.5 the text reads "-1.5", using one decimal.
            textMeshProUGUI.text = $"-{SingletonA<Setting>.Instance.GetValueFloat("nPanelty"):F1}";
        }

        if (textMeshProUGUI.color.a < 1)
        {
            textMeshProUGUI.color += new Color(0, 0, 0, 1f);
        }
        if (isMovingText)
        {
            t = 0;
        }
        else
        {
            if (!isMovingText)
            {
                isMovingText = true;

                // Two 0.1 s steps of 60 units each, so the text rises 120 units. When m_bIsRound
                // is false the loop is skipped and the text fades at once.
                while (t < 0.2f && m_bIsRound)
                {
                    objHIT.transform.localPosition += new Vector3(0f, 60f, 0f);
                    yield return new WaitForSeconds(0.1f);
                    
                    t += 0.1f;
                }

                t = 0;
                // Subtracting full alpha makes the text invisible without disabling it.
                textMeshProUGUI.color -= new Color(0, 0, 0, 1f);
                isMovingText = false;
            }     
        }
    }

    IEnumerator MovingText(Color color, int nPoint, bool isBonus)
    {
        textMeshProUGUI.enabled = true;

        bonusImage.SetActive(false);
        greenImage.SetActive(false);
        blueImage.SetActive(false);
        redImage.SetActive(false);
        missImage.SetActive(false);

        if (isBonus)
        {
            textMeshProUGUI.enabled = false;
            bonusImage.SetActive(true);
        }
        // Above 2 shows green, exactly 2 blue, exactly 1 red, and 0 or less the miss icon. The
        // same test at the end hides the icon that was shown.
        if (nPoint > 2)
        {
            greenImage.SetActive(true);
        }
        else if (nPoint > 1)
        {
            blueImage.SetActive(true);
        }
        else if (nPoint > 0)
        {
            redImage.SetActive(true);
        }
        else
        {
            missImage.SetActive(true);
        }

        if (isMovingText)
        {
            t = 0;
        }
        else
        {
            if (!isMovingText)
            {
                isMovingText = true;

                // About five 0.1 s waits, roughly half a second, when m_bIsRound is true.
                // Otherwise the icon is hidden again straight away.
                while (t < 0.5f && m_bIsRound)
                {
                    yield return new WaitForSeconds(0.1f);

                    t += 0.1f;
                }
                t = 0;
                isMovingText = false;
            }
        }

        bonusImage.SetActive(false);
        if (nPoint > 2)
        {
            greenImage.SetActive(false);
        }
        else if (nPoint > 1)
        {
            blueImage.SetActive(false);
        }
        else if (nPoint > 0)
        {
            redImage.SetActive(false);
        }
        else
        {
            missImage.SetActive(false);
        }
    }
}
