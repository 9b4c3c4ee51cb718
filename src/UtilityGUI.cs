/*
 * Immediate-mode GUI helpers for testing the mouse against a rectangle, drawing a box with a
 * centred close button, and drawing buttons with sounds. GUISoundButton plays its hover sound once
 * each time the mouse enters a button. It keeps track of this in a static table keyed by the
 * button's Rect, which persists across frames and calls. GUISoundButtonOnLevelWasLoaded empties
 * that table, so callers should call it after a level loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class UtilityGUI
{
    private static Dictionary<Rect, bool> s_overRects = new Dictionary<Rect, bool>();
    
    public static bool IsMouseOverRect(Rect pRect)
    {
        Vector3 mouse = Input.mousePosition;
        // Input measures y from the bottom of the screen, while GUI Rects measure it from the top.
        mouse.y = Screen.height - mouse.y;

        return (mouse.x >= pRect.xMin && mouse.x <= pRect.xMax && mouse.y >= pRect.yMin && mouse.y <= pRect.yMax);
    }

    public static bool ShowWindow(Rect pTargetRect, float pCloseButtonSize, AudioClip pSoundButtonClick, AudioClip pSoundButtonOver, AudioSource pAudioSource)
    {
        return ShowWindow(pTargetRect, pCloseButtonSize, "Back", pSoundButtonClick, pSoundButtonOver, pAudioSource);
    }

    public static bool ShowWindow(Rect pTargetRect, float pCloseButtonSize, string pCloseButtonName, AudioClip pSoundButtonClick, AudioClip pSoundButtonOver, AudioSource pAudioSource)
    {
        GUIStyle titleStyle = new GUIStyle();
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.normal.textColor = Color.green;
        titleStyle.fontStyle = FontStyle.Bold;

        GUI.Box(pTargetRect, string.Empty);

        // The button is at most 250 wide and 10 narrower than the window. A window 200 wide gives
        // a width of 190, placed 5 in from the window's left edge.
        float buttonWidth = Mathf.Min(250, pTargetRect.width-10);
        // The button is placed in the bottom strip of the window, at pCloseButtonSize in height,
        // less 5 to leave a gap.
        Rect buttonRect = new Rect(pTargetRect.xMin + pTargetRect.width * 0.5f - buttonWidth * 0.5f, pTargetRect.yMax - pCloseButtonSize, buttonWidth, pCloseButtonSize- 5);
        return GUISoundButton(buttonRect, pCloseButtonName, pSoundButtonClick, pSoundButtonOver, pAudioSource);
    }

    public static void GUISoundButtonOnLevelWasLoaded()
    {
        s_overRects.Clear();
    }

    public static bool GUISoundButton(Rect pRect, string pText, AudioClip pAudioClick, AudioClip pAudioOver, AudioSource pAudioSource)
    {
        if (pAudioOver != null)
        {
            if (IsMouseOverRect(pRect))
            {
                // Plays on the first hover, or on re-entering after a frame in which the mouse was
                // outside.
                if (!s_overRects.ContainsKey(pRect) || s_overRects[pRect] == false)
                {
                    pAudioSource.PlayOneShot(pAudioOver, 0.15f);
                    s_overRects[pRect] = true;
                }
            }
            else
                s_overRects[pRect] = false;
        }

        if (GUI.Button(pRect, pText))
        {
            pAudioSource.PlayOneShot(pAudioClick);
            return true;
        }

        return false;
    }
}
