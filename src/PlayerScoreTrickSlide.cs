/*
 * Detects ground "slides", which are continuous spins around Y, and turns each one into a score
 * and a name. While the player is locked, on the ground or taking off, the per-frame Y rotation
 * adds up for as long as it keeps the same direction. A slide ends when the rotation stops,
 * changes direction, the player goes airborne, or the level ends; only then is it scored. Score
 * and Name hold a value only for the update in which a slide ended, because each OnUpdate clears
 * them first.
 */
using System;
using UnityEngine;

public class PlayerScoreTrickSlide : IPlayerScoreTrick
{
    private const float ROT_TOLERANCE = 85f;
    private const float ROT_MIN_VALUE = 180f;
    private const float ROT_SLIDE_MULTIPLIER = 2.5f;
    private PlayerController m_playerCtrl;
    private string m_trickName = String.Empty;
    private float m_rotSlide;
    private float m_trickScore;

    public PlayerScoreTrickSlide(PlayerController p_playerController)
    {
        m_playerCtrl = p_playerController;
    }

    public void OnUpdate()
    {
        m_trickScore = 0;
        m_trickName = String.Empty;

        switch (m_playerCtrl.State)
        {
            case PlayerState.Locked:
            case PlayerState.Ground:
            case PlayerState.TakeOff:
                float addRotY = m_playerCtrl.FrameRotY;

                if (addRotY == 0)
                {
                    countRotSlide(m_rotSlide);
                    m_rotSlide = 0;
                }
                else if (addRotY*m_rotSlide >= 0)
                    m_rotSlide += addRotY;
                else
                {
                    countRotSlide(m_rotSlide);
                    m_rotSlide = 0;
                }
                break;
            case PlayerState.Air:
                countRotSlide(m_rotSlide);
                m_rotSlide = 0;
                break;
            case PlayerState.Dead:
                // A death throws away the slide in progress without scoring it.
                m_rotSlide = 0;
                break;
        }
    }

    public void EndLevel()
    {
        m_trickScore = 0;
        countRotSlide(m_rotSlide);
        m_rotSlide = 0;
    }

    public float Score { get { return m_trickScore; } }
    public string Name { get { return m_trickName; } }
    public string Connective { get { return "to"; } }

    private void countRotSlide(float pRotSlide)
    {
        float absRotSlide = Mathf.Abs(pRotSlide);
        // Spins under 95 degrees score nothing and leave the cleared score and name as they are.
        if (absRotSlide < 95f) return;

        m_trickScore = ROT_SLIDE_MULTIPLIER*absRotSlide;

        // Rounds to the nearest multiple of 180, allowing an 85 degree shortfall. For example, 300
        // gives (300+85)/180 = 2.14, which becomes 2 and then "360 Slide", scored at 750; 95 gives
        // exactly 1, so "180 Slide".
        m_trickName = ((int)((absRotSlide + ROT_TOLERANCE) / ROT_MIN_VALUE) * ROT_MIN_VALUE).ToString() + " Slide";
    }
}
