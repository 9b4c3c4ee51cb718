/*
 * Tracks progress through a four-step tap code, where each step means tapping one screen area a
 * given number of times. The areas are, in order, the fifth-of-screen rects at (0,0), (0.8w,0),
 * (0.8w,0.8h) and (0,0.8h). Check is polled once per frame and advances at most one step per call.
 * It reports success on the call after the final step is met, then resets itself.
 */
using UnityEngine;

public class GUIDebugCode
{
    private int[] m_digits;
    private int m_correctDigits;
    /// <summary>
    /// Taps counted so far in the current step's area; cleared when the step completes or on Reset.
    /// </summary>
    private int m_currTouchCount;

    /// <summary>
    /// Makes a held touch count as one tap. The flag stays set until touches end or a touch lands
    /// outside the current area.
    /// </summary>
    private bool m_isTouchDown;

    public GUIDebugCode(int digit1, int digit2, int digit3, int digit4)
    {
        m_digits = new int[4];

        m_digits[0] = digit1;
        m_digits[1] = digit2;
        m_digits[2] = digit3;
        m_digits[3] = digit4;
    }

    public void Reset()
    {
        m_correctDigits = 0;
        m_currTouchCount = 0;
    }

    public override string ToString()
    {
        return m_digits[0] + "*" + m_digits[1] + "*" + m_digits[2] + "*" + m_digits[3] + "*";
    }

    //returns true when a code entering is finished successfully
    public bool Check()
    {
        // Completion is reported here, one call after checkRect completes the last step. For
        // example, digits 1,1,1,9 need nine taps in the last area and then one more frame.
        if (m_correctDigits == m_digits.Length)
        {
            Reset();

            return true;
        }

        for (int digitIndex = 0; digitIndex < m_digits.Length; ++digitIndex)
        {
            // Only the area of the step currently reached is tested; earlier and later steps are
            // skipped.
            if (m_correctDigits == digitIndex)
            {
                Rect checkArea;

                switch (digitIndex)
                {
                    case 0: checkArea = new Rect(0, 0, Screen.width * 0.2f, Screen.height * 0.2f); break;
                    case 1: checkArea = new Rect(Screen.width * 0.8f, 0, Screen.width * 0.2f, Screen.height * 0.2f); break;
                    case 2: checkArea = new Rect(Screen.width * 0.8f, Screen.height * 0.8f, Screen.width * 0.2f, Screen.height * 0.2f); break;
                    default: checkArea = new Rect(0, Screen.height * 0.8f, Screen.width * 0.2f, Screen.height * 0.2f); break;
                }

                // On a match, progress moves to the next index; after index 3 it becomes 4, the
                // array length, which the next Check treats as done.
                if (checkRect(checkArea, m_digits[digitIndex], digitIndex + 1))
                {
                    return false;
                }
            }
        }

        return false;
    }

    private bool checkRect(Rect rect, int targetDigit, int nextDigitIndexToCheck)
    {
        if (Input.touches.Length > 0 && !m_isTouchDown)
        {
            // Taps outside the area do not clear m_currTouchCount, so partial progress in a step
            // persists until Reset.
            if(PlayerInput.IsTouchInArea(rect))
            {
                ++m_currTouchCount;

                m_isTouchDown = true;

                if (m_currTouchCount == targetDigit)
                {
                    Debug.Log(ToString() + " " + m_correctDigits);

                    m_correctDigits = nextDigitIndexToCheck;
                    m_currTouchCount = 0;

                    return true;
                }
            }
            else
            {
                m_isTouchDown = false;
            }
        }
        else if (Input.touches.Length == 0)
        {
            m_isTouchDown = false;
        }

        return false;
    }
}
