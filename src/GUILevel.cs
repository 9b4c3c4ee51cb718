using UnityEngine;

/// <summary>
/// Script that will be attached as a compoment to 
/// the main camera during gameplay
/// </summary>
public class GUILevel : MonoBehaviour {
        
    /**************************************************************************/
    /* PUBLIC PROPERTIES                                                      */
    /**************************************************************************/
    public static bool s_isAds;
    public AudioClip SoundButtonClick;
    public AudioClip SoundButtonOver;
    public AudioClip SoundScore;
    public AudioClip SoundScoreHard;
    /// <summary>
    /// Plays the additional count-up sound for big scores.
    /// </summary>
    public AudioSource SoundSourceScoreHard;


    /**************************************************************************/
    /* PRIVATE PROPERTIES                                                     */
    /**************************************************************************/
    #region Private properties

    /// <summary>
    /// How long does it take to load a new level?
    /// </summary>
    private const float LOAD_LEVEL_FADE_TIME        = 0.2f;
    /// <summary>
    /// Slow down controls for epic look.
    /// </summary>
    private const float MAX_TIME_MULTIPLYER         = 5;
    /// <summary>
    /// How long does a GUI element need to blink?
    /// </summary>
    private const float BLINK_TIME                  = 0.25f;

    /// <summary>
    /// How much bigger will a font be when blinks?
    /// </summary>
    private const float BLINK_FONT_INC              = 25;

    /// <summary>
    /// How fast the score counts up.
    /// </summary>
    private const float SCORE_COUNTER_SPEED         = 2500;
    
    /// <summary>
    /// If below min FPS for > MIN_FPS_TIME_BEFORE_MESSAGE
    /// display the message that we have low FPS.
    /// </summary>
    private const int MIN_FPS                       = 23;
    private const float MIN_FPS_TIME_BEFORE_MESSAGE = 5;

    /// <summary>
    /// When score is reported player probably wants to see it.
    /// Blink for some time so he notices.
    /// </summary>
    private static float s_lastScoreReportTime      = -100;
    /// <summary>
    /// Displayed score. It can differ from a real score.
    /// </summary>
    private static string s_score                   = "0";
    private static int s_lastScore;
    private static string s_latestTrick = null;
    private static int s_latestTrickScore;
    /// <summary>
    /// Player did one trick during which he scored a max points.
    /// </summary>
    private static int s_bestTrickScore = 0;
    /// <summary>
    /// The trick which gave player most points modifiers.
    /// </summary>
    private static string s_bestTrick = string.Empty;

    private static bool s_isLevelFinished = false;
    private static bool s_isTimeOut = false;

    private bool m_lastScoreReportFramePassed;
    private float m_lastScoreReportTime;
    /// <summary>
    /// If level is over because of time out
    /// not because player won the level.
    /// </summary>
    private bool m_isTimeOut = false;
    private string m_latestTrick;
    /// <summary>
    /// Latest real time that was counted
    /// for calculating m_realDeltaTime.
    /// </summary>
    private float m_lastRealTime;
    /// <summary>
    /// Real delta time in seconds. It's use may be to display
    /// some GUI element for some fixed time no matter time scale is.
    /// m_realDeltaTime = 0.02 for 50 FPS.
    /// </summary>
    private float m_realDeltaTime;
    /// <summary>
     /// Listener volume is set to 0 on level start to fix 
     /// a garbage sound bug on iOS. 0.5s after level start
     /// volume is set to object's Volume value.
     /// </summary>
     private float m_listenerRealTime;
    private float m_lastScoreCountSoundTime;

    /// <summary>
    /// If true player sees a score list.
    /// This bool changes when player finishes or times out.
    /// </summary>
    private static bool s_openScores;
    /// <summary>
    /// Player has closed the high scores list.
    /// </summary>
	private bool m_scoresClosed;
    private bool m_isInTop10;
    private GUIHighScores m_highScoreGUI;
    /// <summary>
    /// If level just started with GUI High Scores delay
    /// displaying a High Scores list for N frames.
    /// That way GUI skin switching doesn't make List Boxes blink.
    /// N Value = 60.
    /// </summary>
    private int m_stableFramesCount = 0;

    private GameObject m_player;
    /// <summary>
    /// When level restart button is pressed, load the 
    /// current level after LOAD_LEVEL_FADE_TIME time (for fadeout effect).
    /// </summary>
    private float m_levelLoadStartTime;
    #endregion Private properties


    #region Private properties - main menu sceen dimmesnions dependent
    /// <summary>
    /// Container of GUI elements showing
    /// how many goals are left to reach.
    /// </summary>
    private Rect m_menuBoxRect;
    /// <summary>
    /// 'Reset Level' button's dimensions.
    /// </summary>
    private Rect m_menuRestartBtnRect;
    /// <summary>
    /// 'Main Menu' button's dimensions.
    /// </summary>
    private Rect m_menuBackBtnRect;
    /// <summary>
    /// Dimensions of level timer.
    /// </summary>
    private Rect m_timerRect;
	#endregion Private properties - main menu sceen dimmesnions dependent

    private Texture2D m_jumpBtnTex;
    private Texture2D m_jumpBtnDownTex;
    private Texture2D m_slideBtnTex;
    private Texture2D m_slideBtnDownTex;

    private float m_minFPSTime = 0;
    private int m_FPSCounter;
    private float m_timePassed;


    #region Public interface

    public float LevelTime      = 1 * 60; //in seconds
    private float m_finishTime  = -1; //real level time, -1 if level hasn't finished
    private string m_score      = "0";
    /// <summary>
    /// Score that is shown on the screen during the game.
    /// It can be less than actual score for a nice count-up effect.
    /// </summary>
    private string m_showScore  = "0";
    /// <summary>
    /// Player can't start a new level at once because of some fancy
    /// GUI animations etc.
    /// </summary>
    private int m_levelToLoad = -1;


    public static void ReportScore(string pScore, string pLatestTrick){
        // Score arrives as text and is parsed here, so a non-numeric string throws. The trick's
        // worth is the difference from the previous report, e.g. 1200 after 700 gives 500.
        int newScore = int.Parse(pScore);
        s_latestTrickScore = newScore - s_lastScore;

        // Strictly greater, so on a tie the earlier trick stays the best one.
        if (s_latestTrickScore > s_bestTrickScore) {
            s_bestTrickScore = s_latestTrickScore;
            s_bestTrick = pLatestTrick;
        }
		
		s_lastScore = newScore;
		
		s_score = pScore;
        s_latestTrick = pLatestTrick;
        
        // Real time is used so the blink still times out correctly when Time.timeScale is slowed.
        s_lastScoreReportTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Some out-of-level event (like collision with a goal) is
    /// telling a GUI that level is over. GUI will load a new level.
    /// </summary>
    public static void EndLevel() {

        //unlock next level if current is one of the highest
        if (PlayerPrefs.GetInt("IsLevelDone" + Application.loadedLevel, 0) == 0) {

            PlayerPrefs.SetInt("IsLevelDone" + Application.loadedLevel, 1);

            // Caps the unlocked count at 16; once there, finishing new levels only sets their done
            // flag.
            if(PlayerPrefs.GetInt("UnlockedLevelCount") < 16){
                // When the key is still missing the count starts from 3, so the first unlock
                // stores 4.
                PlayerPrefs.SetInt("UnlockedLevelCount",
                    PlayerPrefs.GetInt("UnlockedLevelCount", 3) + 1);

                // Guards against stacking a second unlock dialog on the camera.
                if (Camera.main.GetComponent<GUILevelUnlocked>() == null) {
                    Camera.main.gameObject.AddComponent<GUILevelUnlocked>();
                }
            }
            

        }

        // Both flags are static, so they outlive this component until OnLevelWasLoaded clears
        // them.
        GUIExit.LevelWasFinished = true;

        s_isLevelFinished = true;
        s_openScores = true;
    }

    public static bool IsTimeOut() {
        return s_isTimeOut;
    }
    #endregion Public interface


    #region MonoBehaviour


    private void Awake() {

        //show controls tutorial
        if (!GUIMainMenu.IsButtonControls) {
            GameObject tutorialObj = new GameObject("GUITutMobileTiltControlLevelStartGO");
            GUITutMobileTiltControlLevelStart tutorial = tutorialObj.
                AddComponent<GUITutMobileTiltControlLevelStart>();

            tutorial.SoundButtonClick = SoundButtonClick;
            tutorial.SoundButtonOver = SoundButtonOver;
        }
    }

    void Start(){

        // Remembers when the listener was muted; Update restores the volume 0.5 s later.
        m_listenerRealTime = Time.realtimeSinceStartup;
        AudioListener.volume = 0;

        if (SoundButtonClick == null || SoundButtonOver == null ||
            SoundScore == null || SoundScoreHard == null ||
            SoundSourceScoreHard == null) 
        {
            Debug.LogError("GUILevel: sounds are not set properly!");
        }

        //set up graphics settings based on quality setting
        if (GUIMainMenu.Quality == 3) { // low

            Camera.main.clearFlags = CameraClearFlags.SolidColor;

            RenderSettings.fog = true;
            RenderSettings.fogColor = Camera.main.backgroundColor;
            RenderSettings.fogDensity = 0.0075f;

            // Goes over every GameObject in the scene, so the cost grows with scene size and runs
            // only once, at Start.
            foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) {
                UtilityGameObject.SetObjectToLowQuallity(obj);
            }

            // Fog ends exactly at the far clip plane, so geometry fades out before it is cut off.
            Camera.main.farClipPlane = 150;
            RenderSettings.fogStartDistance = 125;
            RenderSettings.fogEndDistance = 150;

        } else if (GUIMainMenu.Quality == 2) { // med

            Camera.main.clearFlags = CameraClearFlags.SolidColor;

            RenderSettings.fogColor = Camera.main.backgroundColor;
            RenderSettings.fogDensity = 0.0075f;
            RenderSettings.fog = true;

            foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) {
                UtilityGameObject.SetObjectToMedQuallity(obj);
            }

            Camera.main.farClipPlane = 300;
            RenderSettings.fogStartDistance = 275;
            RenderSettings.fogEndDistance = 300;

        } else { // high

            Camera.main.clearFlags = CameraClearFlags.SolidColor;

            RenderSettings.fogColor = Camera.main.backgroundColor;
            RenderSettings.fogDensity = 0.0075f;
            RenderSettings.fog = true;

            // High quality keeps the camera's own far plane and begins fog 25 units before it.
            RenderSettings.fogStartDistance = Camera.main.farClipPlane - 25;
            RenderSettings.fogEndDistance = Camera.main.farClipPlane;

        }

        //load the textures
        m_jumpBtnTex = (Texture2D)Resources.Load("Textures/JumpBtn");
        m_jumpBtnDownTex = (Texture2D)Resources.Load("Textures/JumpBtnDown");
        m_slideBtnTex = (Texture2D)Resources.Load("Textures/SlideBtn");
        m_slideBtnDownTex = (Texture2D)Resources.Load("Textures/SlideBtnDown");


        m_menuBoxRect = new Rect(
            5, 5,
			Mathf.Max(90, 100 * Screen.width / 800), 120 * Screen.height/450
        );
        m_menuRestartBtnRect = new Rect(
            10, 10,
            m_menuBoxRect.width - 10,
			52 * Screen.height/450
        );
        m_menuBackBtnRect = new Rect(
            10,
            67 * Screen.height/450,
            m_menuBoxRect.width - 10,
            52 * Screen.height/450
        );
        // With ads the timer moves right beside the menu box rather than sitting centered at the
        // top.
        if(s_isAds){
            m_timerRect = new Rect(
                m_menuBoxRect.xMax,
                5,
                90,
                35
            );
        } else {
            m_timerRect = new Rect(
                Screen.width/2 - 45,
                5,
                90,
                35
            );
        }
    }

    void Update(){

        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (gameObject.GetComponent<GUIExit>() == null) {
                gameObject.AddComponent<GUIExit>();                
            }
        }

        m_FPSCounter++;
        m_timePassed += Time.deltaTime;
        m_minFPSTime += Time.deltaTime;
        // About once a second the frame count is checked. Any second with more than MIN_FPS frames
        // resets the low-FPS timer, so the warning needs 5 s of continuously slow seconds.
        if (m_timePassed >= 1.0f) {
            if (m_FPSCounter > MIN_FPS) {
                m_minFPSTime = 0;
            }
            m_timePassed = 0;
            m_FPSCounter = 0;
        }

        //calculate real delta time
        m_realDeltaTime = Time.realtimeSinceStartup - m_lastRealTime;
        m_lastRealTime = Time.realtimeSinceStartup;
        // Capped at Time.maximumDeltaTime so a long stall such as a level load can't jump the
        // score counter ahead.
        m_realDeltaTime = Mathf.Min(m_realDeltaTime, Time.maximumDeltaTime);

        //audio listener volume (bug iOS with garbage sound at level start)
        if (m_listenerRealTime != -1 && m_listenerRealTime + 0.5f < Time.realtimeSinceStartup) {
            AudioListener.volume = GUIMainMenu.Volume;
            m_listenerRealTime = -1;
        }

        // Copies the static score state while play goes on, plus one extra frame after the level
        // ends so the final trick is still picked up; after that the shown values freeze.
        if (!m_isTimeOut && !s_isLevelFinished || 
            !m_lastScoreReportFramePassed) {

            //we won't need delay in other frames
            //cause a display of a time out or level end
            //is delayed anyway to see a latest trick
            m_lastScoreReportTime = s_lastScoreReportTime;
            m_score = s_score;
            m_latestTrick = s_latestTrick;
        }
        if (m_isTimeOut || s_isLevelFinished) {
            m_lastScoreReportFramePassed = true;
        }

        //display score list or level end dialog
        if (!m_scoresClosed && s_openScores && m_highScoreGUI == null) {
            m_highScoreGUI =
                new GUIHighScores(SoundButtonClick, SoundButtonOver,
                                                            audio);
            // The level-end dialog always comes first; OnGUI switches to the score list once it
            // returns false.
            m_isInTop10 = true;
        }

        //if scores aren't displayed check for input for restarting level
        if (m_highScoreGUI == null && Input.GetKeyUp(KeyCode.R)) {
            Application.LoadLevel(Application.loadedLevel);
        }

        //score count up effect.
        //score is counting up in the different speed
        //depending on if account got an award or not.
        //if award is present score counter burst at begin that's
        //why this math is not straight forward.
        string realScores = getScoreWithTimeBonus();
        int realScoresInt = int.Parse(realScores);
        int showScore = int.Parse(m_showScore);

        //count's up the score
        if (showScore + (int)(SCORE_COUNTER_SPEED * m_realDeltaTime) >= realScoresInt) {
            m_showScore = realScores;

            //cut off the count up sound
            if (SoundSourceScoreHard.isPlaying) {
                // Each frame the hard sound fades by 0.15 per second since the last tick sound,
                // starting from 0.4, and it stops once the volume reaches 0.
                if (SoundSourceScoreHard.volume == 0) {
                    SoundSourceScoreHard.Stop();
                } else {
                    SoundSourceScoreHard.volume = 0.4f +
                        (m_lastScoreCountSoundTime - Time.realtimeSinceStartup) * 0.15f;
                }
            }
        } else {
            //counts the score up
            m_showScore = (showScore + (int)
                (SCORE_COUNTER_SPEED * m_realDeltaTime)).ToString();

            // Ticks at most once every 40 ms, no matter the frame rate.
            if (m_lastScoreCountSoundTime + 0.04f < Time.realtimeSinceStartup) {
                audio.PlayOneShot(SoundScore, 0.085f);
                m_lastScoreCountSoundTime = Time.realtimeSinceStartup;
            }

            //additional sound
            if ((!s_isLevelFinished && showScore + SCORE_COUNTER_SPEED < realScoresInt) ||
                 (s_isLevelFinished && s_latestTrickScore > SCORE_COUNTER_SPEED &&
                    s_lastScoreReportTime + 0.5f > Time.realtimeSinceStartup)) {

                if (!SoundSourceScoreHard.isPlaying) {
                    SoundSourceScoreHard.clip = SoundScoreHard;
                    SoundSourceScoreHard.Play();
                    SoundSourceScoreHard.volume = 0.25f;
                }
            }
        }
    }
    /// <summary>
    /// Initialize some vaues that are using GUI.skin properties.
    /// </summary>
    void OnGUI(){

        // Loads the skin every OnGUI call; every widget below relies on it.
        GUI.skin = (GUISkin)Resources.Load("FBGUISkinMobile");

        //load a new level after a fade delay
        if (m_levelToLoad != -1) {

            // The GUI fades from white to gray over 0.2 s, then the level loads. A second button
            // press changes the target level but keeps the start time.
            if (m_levelLoadStartTime + LOAD_LEVEL_FADE_TIME <= Time.realtimeSinceStartup) {
                GUI.color = Color.gray;
                Application.LoadLevel(m_levelToLoad);
            } else {
        
                GUI.color = Color.Lerp(Color.white, Color.gray,
                    (Time.realtimeSinceStartup - m_levelLoadStartTime) / LOAD_LEVEL_FADE_TIME
                );
        
            }            
        }

        // Waits more than 60 frames before showing scores, so skin switching doesn't make the list
        // boxes blink; the counter only advances in the else branch below.
        if (m_highScoreGUI != null && m_stableFramesCount > 60) {

            Rect destRect = new Rect(
                Screen.width * 0.15f, Screen.height * 0.15f,
                Screen.width * 0.7f, Screen.height * 0.7f
    		);

            if (m_isInTop10) {

                bool isExit = m_highScoreGUI.ShowLevelEndDialog(
    				destRect, getScoreWithTimeBonus(),
                    getTimeBonus(), s_bestTrick, s_bestTrickScore.ToString()
                );
                // A false return means the dialog was left, so the next frame shows the score
                // list.
                if (!isExit) {
                    m_isInTop10 = false;
                }
            } else {

                if (!m_highScoreGUI.ShowScoreList(destRect, Application.loadedLevel)) {
                    m_highScoreGUI = null;
                    m_scoresClosed = true;
                }
            }


 
        } else {

            if (m_highScoreGUI != null) {
                m_stableFramesCount++;
            }
            

            // The low-FPS warning is hidden at low quality on screens no taller than MedResY.
            if (GUIMainMenu.Quality != 3 ||
                Screen.height > GUIMainMenu.MedResY) {
                
                if (m_minFPSTime >= MIN_FPS_TIME_BEFORE_MESSAGE) {
                    // Fades in over the first second after the 5 s threshold.
                    float alpha = Mathf.Min(
                        1.0f,
                        (m_minFPSTime - MIN_FPS_TIME_BEFORE_MESSAGE));
                    GUI.color = new Color(1, 1, 1, alpha);
                    float x = Screen.width * 0.5f + 66.0f;
                    float y = 5.0f;
                    if (s_isAds) {
                        float dpi = Screen.dpi;
                        // Screen.dpi returns 0 when unknown; 160 is used as the base density in
                        // that case.
                        if (dpi == 0) {
                            dpi = 160;
                        }
                        y += 50.0f * (dpi / 160);
                    }
                    GUI.Label(new Rect(x, y, Screen.width - x, 20), "LOW FPS:", "LowFPS");
                    GUI.Label(new Rect(x, y+20, Screen.width - x, 20), "Please try reducing quality or resolution", "LowFPS");
                    GUI.color = Color.white;
                }
            }

            GUI.Box(m_menuBoxRect, string.Empty);

            if (GUISoundButton(m_menuRestartBtnRect, "Restart")) {
                if (m_levelToLoad == -1) {
                    m_levelLoadStartTime = Time.realtimeSinceStartup;
                } 
                m_levelToLoad = Application.loadedLevel;
            }
            if (GUISoundButton(m_menuBackBtnRect, "Main Menu")) {
                if (m_levelToLoad == -1) {
                    m_levelLoadStartTime = Time.realtimeSinceStartup;
                }
                m_levelToLoad = 0; //main menu has index 0

                if (s_isLevelFinished){
                    // The interstitial is only shown for finished levels and once more than 7
                    // levels are unlocked.
                    if(AdsManager.Instance != null && PlayerPrefs.GetInt("UnlockedLevelCount", 3) > 7){
                        AdsManager.Instance.ShowInterstitialAd();
                    }
                }
            }

            GUI.Box(m_timerRect, string.Empty);

            GUIStyle style = new GUIStyle();
            style.alignment = TextAnchor.MiddleCenter;
            style.fontSize = 28;
             
            float time = Time.timeSinceLevelLoad;
            
            if (s_isLevelFinished) {
                //when goal is collected timer is still counting up to a goal blink time.
                //after that floating point variable is returned to 0 but
                //we know what was the end time (we have our own variable) and that's
                //what's displayed in GUI while Time.timeSinceLevelLoad is null.
                if (m_finishTime < 0) {
                    // Captures the finish time once; m_finishTime < 0 means it is not yet set.
                    m_finishTime = Time.timeSinceLevelLoad;
                    m_lastScoreReportTime = m_finishTime;
                }
                
                style.fontStyle = FontStyle.Bold;
                time = m_finishTime;
            }

            if (time > LevelTime) {
                style.fontStyle = FontStyle.Bold;
                style.normal.textColor = Color.red;
                // The small offset makes the display show 00:00 rather than -00:00 at timeout.
                time = LevelTime + 0.015f; // display 00:00 not -00:00
                // Timeout is found here in OnGUI, so it is only noticed while the timer is drawn,
                // not while the scores dialog is open.
                m_isTimeOut = true;
                s_isTimeOut = true;
            } else if (time > 0.75 * LevelTime) {
                style.normal.textColor = Color.red;
            } else if (time > 0.5 * LevelTime) {
                style.normal.textColor = Color.yellow;
            } else {
                style.normal.textColor = Color.green;
            }

            if (LevelTime >= time) {
                GUI.Label(m_timerRect, getTimeString(LevelTime - time), style);
            } else {
                GUI.Label(m_timerRect, "-" + getTimeString(time - LevelTime), style);
            }
            



            #region Draw text that trick was done for score tutorial
                if (m_isTimeOut || s_isLevelFinished) {
                    // Drawing the same box three times stacks its translucency into a darker
                    // panel.
                    for (int i = 0; i < 3; i++) {
                        GUI.Box(new Rect(0, Screen.height - 150, Screen.width, 130), string.Empty);
                    }
                }

                GUIStyle lastTrickStyle = new GUIStyle();
                lastTrickStyle.alignment = TextAnchor.MiddleCenter;

                if (m_isTimeOut) {
                    lastTrickStyle.normal.textColor = Color.red;
                    lastTrickStyle.fontSize = 32;
                    GUI.Label(
                        new Rect(0, Screen.height - 140, Screen.width, 40),
                        "Time Out", lastTrickStyle
                    );
                } else if (!s_isLevelFinished) {

                    lastTrickStyle.fontSize = 32;
                    lastTrickStyle.normal.textColor = Color.green;
                    if (m_latestTrick != null) {
                        
                        GUI.Label(
                            new Rect(0, Screen.height - 40, Screen.width, 40),
                            m_latestTrick, lastTrickStyle
                        );
                    } else {
                        GUI.Label(
                            new Rect(0, Screen.height - 40, Screen.width, 40),
                            "DROP IN!", lastTrickStyle
                        );
                    }

                } else {

                    lastTrickStyle.fontSize = 50;
                    lastTrickStyle.fontStyle = FontStyle.Bold;
                    lastTrickStyle.normal.textColor = style.normal.textColor;
                    GUI.Label(
                        new Rect(0, Screen.height - 140, Screen.width, 40),
                        "TIME LEFT: " + getTimeString(LevelTime - m_finishTime), lastTrickStyle
                    );
                    lastTrickStyle.normal.textColor = Color.green;
                }

            #endregion Draw text that trick was done

            #region Draw score
            // The score fades out over BLINK_TIME after each report; GUI.color is reset to white
            // after the branch.
            if (m_lastScoreReportTime + BLINK_TIME > Time.realtimeSinceStartup && !s_isLevelFinished) {
                float alpha = 1.0f - (Time.realtimeSinceStartup -
                                m_lastScoreReportTime) / BLINK_TIME;
                GUI.color = GUI.color * alpha;

            }

            //if score is counting up display it orange
            if (m_showScore != getScoreWithTimeBonus()) {
                // Setting red to 1 on the green style gives yellow, which marks a score still
                // counting up.
                Color temp = lastTrickStyle.normal.textColor;
                temp.r = 1;
                lastTrickStyle.normal.textColor = temp;
            }

            GUI.Label(
                new Rect(0, Screen.height - 70, Screen.width, 40),
                "SCORE: " + m_showScore, lastTrickStyle
            );
            #endregion Draw score


        }
        GUI.color = Color.white;

        if (PlayerInput.IsJump) {
            GUI.DrawTexture(
                PlayerInput.JumpBtnRect,
                m_jumpBtnDownTex
            );
        } else {
            GUI.DrawTexture(
                PlayerInput.JumpBtnRect,
                m_jumpBtnTex
            );
        }

        if (PlayerInput.IsSlide) {
            GUI.DrawTexture(
                PlayerInput.SlideBtnRect,
                m_slideBtnDownTex
            );
        } else {
            GUI.DrawTexture(
                PlayerInput.SlideBtnRect,
                m_slideBtnTex
            );
        }

        PlayerInput.Joystick.Draw();

    }

    /// <summary>
    /// Reset a static variables after level restart.
    /// That way when player restarts a level he doesn't get 
    /// the score when level wasn't finished.
    /// </summary>
    /// <param name="level">New level's index.</param>
    void OnLevelWasLoaded(int level) {

        s_lastScoreReportTime = 0;
        s_lastScore = 0;
        s_score = "0";
        s_latestTrick = null;
		
        s_openScores = false;
        s_bestTrickScore = 0;
        s_bestTrick = string.Empty;
        s_isLevelFinished = false;
        s_isTimeOut = false;

        Time.timeScale = 1;

        UtilityGUI.GUISoundButtonOnLevelWasLoaded();

	}

    #endregion MonoBehaviour


    #region GUI methods
    /// <summary>
    /// Wrapper for UtilityGUI.GUISoundButton.
    /// </summary>
    /// <param name="pRect"></param>
    /// <param name="pText"></param>
    /// <returns></returns>
    bool GUISoundButton(Rect pRect, string pText) {
        return UtilityGUI.GUISoundButton(pRect, pText,
            SoundButtonClick, SoundButtonOver, audio);
    }
    #endregion GUI methods


    #region Get text methods
    /// <summary>
    /// Calculates score with bonus points for finishing a level ASAP.
    /// </summary>
    /// <returns></returns>
    string getTimeBonus() {
        int score = int.Parse(m_score);

        // Bonus = (1 - finish/limit) * 5 * score; e.g. finishing at 30 s of 60 with 1000 points
        // gives 2500. A finish after the limit gives a negative result.
        return ((int)((1.0f - m_finishTime / LevelTime) * 
            MAX_TIME_MULTIPLYER * score)).ToString();
    }
    /// <summary>
    /// Later score can be replaced by Time Bonus.
    /// This method returns score before and with Time Bonus replacement.
    /// </summary>
    /// <returns></returns>
    string getScoreWithTimeBonus() {

        if (s_isLevelFinished) {

            // Same bonus formula as getTimeBonus plus the base score; m_score is frozen once the
            // level is finished.
            int score = int.Parse(m_score);

            return ((int)((1.0f - m_finishTime / LevelTime) *
                MAX_TIME_MULTIPLYER * score + score)).ToString();
        }

        return m_score;
    }
    /// <summary>
    /// Returns text like 00:34 when time is counted
    /// in seconds float number.
    /// </summary>
    /// <param name="pTime"></param>
    /// <returns></returns>
    static string getTimeString(float pTime) {

        // For example, 75.5 gives 01:15.
        int minutes = (int)(pTime / 60);
        int seconds = (int)pTime % 60;

        string minutesStr = minutes.ToString();
        if (minutesStr.Length == 1) {
            minutesStr = "0" + minutesStr;
        }

        string secondsStr = seconds.ToString();
        if (secondsStr.Length == 1) {
            secondsStr = "0" + secondsStr;
        }

        return minutesStr + ":" + secondsStr;
    }
    #endregion Get text methods

}
