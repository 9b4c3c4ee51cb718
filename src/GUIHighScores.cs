using UnityEngine;

/// <summary>
/// The level-end dialog and the level's ten best scores, kept in PlayerPrefs under
/// "HighScore" + level + "_" + rank (rank 0 is the best).
/// </summary>
public class GUIHighScores
{
    private const int SCORE_COUNT = 10;
    private const float CLOSE_BUTTON_SIZE = 40f;
    private const float LINE_SIZE = 30f;

    private AudioClip m_soundButtonClick;
    private AudioClip m_soundButtonOver;
    private AudioSource m_audioSource;
    /// <summary>
    /// Score shown by the level-end dialog, entered into the list on its first call.
    /// </summary>
    private int m_score;
    private bool m_isScoreEntered = false;
    /// <summary>
    /// Rank of the entered score, -1 when it is not among the ten.
    /// </summary>
    private int m_newRank = -1;

    public GUIHighScores(AudioClip pSoundButtonClick, AudioClip pSoundButtonOver, AudioSource pAudioSource)
    {
        m_soundButtonClick = pSoundButtonClick;
        m_soundButtonOver = pSoundButtonOver;
        m_audioSource = pAudioSource;
    }

    /// <summary>
    /// Returns false on the frame "Continue" is pressed, true while the dialog stays.
    /// </summary>
    public bool ShowLevelEndDialog(Rect pRect, string pScore, string pTimeBonus, string pBestTrick, string pBestTrickScore)
    {
        m_score = int.Parse(pScore);
        bool isClosed = UtilityGUI.ShowWindow(pRect, CLOSE_BUTTON_SIZE, "Continue", m_soundButtonClick, m_soundButtonOver, m_audioSource);
        GUI.Label(lineRect(pRect, 0), "LEVEL FINISHED", "TutorialHeader");
        GUI.Label(lineRect(pRect, 1), "SCORE: " + pScore, "TutorialHeader");
        GUI.Label(lineRect(pRect, 2), "TIME BONUS: " + pTimeBonus, "TutorialHeader");
        if (pBestTrick != string.Empty)
        {
            GUI.Label(lineRect(pRect, 3), "BEST TRICK: " + pBestTrick + " (" + pBestTrickScore + ")", "TutorialHeader");
        }
        return !isClosed;
    }

    /// <summary>
    /// Returns false on the frame "Back" is pressed, true while the list stays.
    /// </summary>
    public bool ShowScoreList(Rect pRect, int pLevel)
    {
        if (!m_isScoreEntered)
        {
            enterScore(pLevel);
            m_isScoreEntered = true;
        }

        bool isClosed = UtilityGUI.ShowWindow(pRect, CLOSE_BUTTON_SIZE, m_soundButtonClick, m_soundButtonOver, m_audioSource);
        GUI.Label(new Rect(pRect.xMin, pRect.yMin, pRect.width, LINE_SIZE), "HIGH SCORES", "TutorialHeader");

        // The ten lines share the space between the header and the close button.
        float lineHeight = (pRect.height - LINE_SIZE - CLOSE_BUTTON_SIZE) / SCORE_COUNT;
        for (int i = 0; i < SCORE_COUNT; i++)
        {
            // -1 marks an empty rank.
            int score = PlayerPrefs.GetInt(scoreKey(pLevel, i), -1);
            string text = (i + 1).ToString() + ". " + (score < 0 ? "-" : score.ToString());
            if (i == m_newRank)
            {
                text += "  <- NEW";
            }
            GUI.Label(new Rect(pRect.xMin, pRect.yMin + LINE_SIZE + i * lineHeight, pRect.width, lineHeight), text, "TutorialHeader");
        }
        return !isClosed;
    }

    /// <summary>
    /// Puts m_score below the scores that beat or equal it and shifts the lower ones down; the
    /// one pushed below the tenth is dropped.
    /// </summary>
    private void enterScore(int pLevel)
    {
        for (int i = 0; i < SCORE_COUNT; i++)
        {
            if (m_score > PlayerPrefs.GetInt(scoreKey(pLevel, i), -1))
            {
                for (int j = SCORE_COUNT - 1; j > i; j--)
                {
                    PlayerPrefs.SetInt(scoreKey(pLevel, j), PlayerPrefs.GetInt(scoreKey(pLevel, j - 1), -1));
                }
                PlayerPrefs.SetInt(scoreKey(pLevel, i), m_score);
                PlayerPrefs.Save();
                m_newRank = i;
                return;
            }
        }
    }

    private static string scoreKey(int pLevel, int pRank)
    {
        return "HighScore" + pLevel + "_" + pRank;
    }

    private static Rect lineRect(Rect pRect, int pLine)
    {
        return new Rect(pRect.xMin, pRect.yMin + pLine * LINE_SIZE, pRect.width, LINE_SIZE);
    }
}
