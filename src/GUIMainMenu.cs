/*
 * Draws the game's main menu with Unity's immediate-mode GUI. OnGUI runs on every GUI event and
 * picks what to draw from m_state: the main screen, settings, the controls picture or credits. In
 * LOAD_LEVEL it shows a loading label and calls Application.LoadLevel once a short real-time delay
 * has passed. Start stores the first screen size seen as the default resolution, reapplies the
 * saved resolution and reads the unlocked level count and control mode from PlayerPrefs. A button
 * pressed in the level grid is an index into four parallel arrays that give its scene ID, preview
 * texture and tint. Changing quality reloads scene 0 and sets static flags so that the settings
 * screen reopens after the reload; the static fields keep their values across scene loads.
 */
using System;
using UnityEngine;
using System.Resources; 


/// <summary>
/// GUISoundButton passes this.audio to UtilityGUI for click and hover sounds, so the required
/// AudioSource must exist on the same object.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class GUIMainMenu : MonoBehaviour {

    /// <summary>
    /// Starts far in the past so the joystick preview, which OnGUI_MAIN_SCREEN draws for 2 seconds
    /// after a size or side change, stays hidden at startup: realtimeSinceStartup minus -5 is at
    /// least 5.
    /// </summary>
    private float m_lastJoySizeChangeTime = -5.0f;
    /// <summary>
    /// Side of the settings toggles and slider thumbs. OnGUI_SETTINGS recomputes it, and showTipBox
    /// also uses it for slider heights. Until this instance has drawn settings it keeps 26.
    /// </summary>
    float m_toggleSize = 26.0f;
    private enum State
    {
        MAIN_SCREEN,
        CONTROLS_SCREEN,
        CREDITS_SCREEN,
        LOAD_LEVEL,
        TRIAL_SCREEN,
        SETTINGS
    }; 

    // Time for fading when loading a level.
    const float LOAD_LEVEL_FADE_TIME = 0.2f;

    public AudioClip SoundButtonClick;
    public AudioClip SoundButtonOver;
    /// <summary>
    /// Scene index to load while in LOAD_LEVEL. -1 means nothing is pending; 0 is the scene
    /// reloaded after a quality change. OnGUI checks it before reopening settings.
    /// </summary>
    int m_levelToLoad = -1;


    /// <summary>
    /// Level selection entries; entries starting with "Label:" are section titles.
    /// </summary>
    string[] m_buttonNames = new string[]
    {
        "Label:Easy As Pie",
        "Easygoing Avenue",
        "Petit Park",
        "Traffic Road",
        "Landing Assistance",
        "Speed Control",

        "Label:Medium Like A Steak",
        "Stairway Street",
        "Big Park",
        "Mega Park",
        "Mega Pipe",
        "The Peak",

        "Label:Hard As A Rock",
        "Crazy Road",
        "Freebord City",
        "Crazy Hills",
        "The Loop",
        "City of Darkness",
        "The Mountain"
    };

    /// <summary>
    /// Preview texture name for each entry, by the same index as m_buttonNames. The empty entries
    /// sit at the "Label:" positions, and showLevelSelection never loads those.
    /// </summary>
    string[] m_previewNames = new string[]
    {
        string.Empty,
        "preview_EasygoingAvenue",
        "preview_8",
        "preview_9",
        "preview_L2R_LandingAssistance",
        "preview_L2R_SpeedControl",

        string.Empty,
        "preview_1",
        "preview_0",
        "preview_4",
        "preview_6",
        "preview_16",

        string.Empty,
        "preview_2",
        "preview_3",
        "preview_5",
        "preview_7",
        "preview_14",
        "preview_15",
    };

    /// <summary>
    /// Scene build index for each entry, by the same index as m_buttonNames; for example, pressing
    /// entry 1 loads scene 13. Label positions hold -1 and are never read, because label entries
    /// are skipped.
    /// </summary>
    int[] m_levelIDs = new int[]
    {
        -1,
        13,
        2,
        3,
        12,
        11,
       -1,
        9,
        10,
        4,
        7,
        16,
       -1,
        8,
        6,
        5,
        1,
        14,
        15
    };

    /// <summary>
    /// Tint for each entry by index, with 19 entries as in the other three arrays. The first six
    /// are green, the next six yellow and the last seven red, so label rows take the colour of
    /// their group.
    /// </summary>
    Color[] m_colors = new Color[]
    {
        Color.green,
        Color.green,
        Color.green,
        Color.green,
        Color.green,
        Color.green,
        Color.yellow,
        Color.yellow,
        Color.yellow,
        Color.yellow,
        Color.yellow,
        Color.yellow,
        Color.red,
        Color.red,
        Color.red,
        Color.red,
        Color.red,
        Color.red,
        Color.red,
    };

    private State m_state = State.MAIN_SCREEN;

    /// <summary>
    /// Static and true only until the first OnGUI of the process, so menu instances created by
    /// later scene loads skip the forced settings pass.
    /// </summary>
    private static bool s_loadSettings = true;
    /// <summary>
    /// OnGUI turns this into a Unity quality level when scene 0 is being loaded.
    /// </summary>
    private static int s_quality = 1; // 1 - HIGH, 2 - Medium, 3 - LOW 
    private static float s_volume = 0.75f;
    /// <summary>
    /// Read from the "is_button_controls" preference in Start and switched in showTipBox; true
    /// selects touch controls and false selects tilt controls.
    /// </summary>
    private static bool s_isButtonControls = true;
    /// <summary>
    /// Real time at which LOAD_LEVEL was entered; OnGUI waits until LOAD_LEVEL_FADE_TIME has passed
    /// since then.
    /// </summary>
    private float m_levelLoadStartTime;
    /// <summary>
    /// Set after a quality change so the reloaded menu opens on settings. OnGUI clears it, but only
    /// when no level load is pending.
    /// </summary>
    private static bool s_openSettings = false;

    // resolution variables
    private static int m_defResX = -1, m_defResY = -1;

    /// <summary>
    /// Halfway between the low factor and 1, rounded to nearest. For a default of 1280x720,
    /// LowResFactor is max(0.375, 0.444) = 0.444, the midpoint is 0.722, and this gives 924x520.
    /// </summary>
    public static int MedResX
    {
        get {
            return (int)(m_defResX * Mathf.Lerp(LowResFactor, 1.0f, 0.5f) + 0.5f);
        }
    }
    public static int MedResY
    {
        get {
            return (int)(m_defResY * Mathf.Lerp(LowResFactor, 1.0f, 0.5f) + 0.5f);
        }
    }

    /// <summary>
    /// Uses the larger of the two ratios so the low resolution keeps at least 480 wide and 320
    /// high. If the default is already that small, the factor is 1 or more, and settings disables
    /// the low option when its height equals the default. While the defaults are still -1, the
    /// results are negative.
    /// </summary>
    private static float LowResFactor
    {
        get { return Mathf.Max(480.0f / m_defResX, 320.0f / m_defResY); }
    }

    /// <summary>
    /// Rounded to nearest by adding 0.5 before the cast; for 1280x720 this gives 569x320.
    /// </summary>
    public static int LowResX
    {
        get {
            return (int)(m_defResX * LowResFactor + 0.5f);
        }
    }
    public static int LowResY
    {
        get {
            return (int)(m_defResY * LowResFactor + 0.5f);
        }
    }

    /// <summary>
    /// Instantiated copy of the skin resource, so the scrollbar and slider sizes that OnGUI and
    /// OnGUI_SETTINGS write change only this copy.
    /// </summary>
    private GUISkin m_skin;

    /// <summary>
    /// Number of non-label entries, counted from the top, whose buttons are enabled; Start uses 3
    /// when no value is saved.
    /// </summary>
    int m_unlockedLevelCount = 0;

    GUIStyle m_headerStyle;

    // adaptive GUI stuff
    int BUTTON_WIDTH
    {
        // Scales 135 by width relative to 800, never below 135; for example, 1280 wide gives 216.
        get { return Mathf.Max(105 + 30, (int)((105 + 30) * Screen.width / 800.0f)); }
    }

    int BUTTON_HEIGHT
    {
        // Scales 40 by height relative to 450; 720 high gives 64.
        get { return (int)(40 * Screen.height / 450.0f); }
    }

    int MENU_BOX_TOP
    {
        // Leaves room for three button rows above the level grid. At 1280x720, with PADDING 16,
        // BUTTON_HEIGHT 64 and LEVEL_SELECTION_TOP 408, this is 408 - 240 - 16 = 152.
        get { return LEVEL_SELECTION_TOP - 3 * (BUTTON_HEIGHT + PADDING) - PADDING; }
    }

    int MENU_BOX_HEIGHT
    {
        get
        {
            return LEVEL_SELECTION_TOP - MENU_BOX_TOP;
        }
    }

    int MENU_BOX_WIDTH
    {
        get { return BUTTON_WIDTH + 3 * PADDING; }
    }

    int LEVEL_SELECTION_LEFT
    {
        get { return PADDING; }
    }

    int LEVEL_SELECTION_TOP
    {
        // Two button-sized rows plus four paddings measured up from the bottom; at 1280x720, 720 -
        // (124 + 124 + 64) = 408.
        get { return Screen.height - (LEVEL_SELECTION_BTN_SIZE + LEVEL_SELECTION_BTN_SIZE + 4*PADDING); }
    }

    const int LEVELS_PER_ROW = 8;
    const int LEVELS_PER_COLUMN = 2;
    const int SOUND_SCROLL_SIZE = 32;

    int LEVEL_SELECTION_BTN_SIZE
    {
        get {
            // Width-based size for eight buttons per row. If two rows plus the fixed block (three
            // button heights and twelve paddings) leave less than a header height, the size is
            // taken from height instead. At 1280x720: 154 - 16 = 138, and 720 - 692 = 28 is below
            // 56, so it becomes (720 - 56 - 384) / 2 - 16 = 124.
            int btn_size = (Screen.width - 3 * PADDING) / LEVELS_PER_ROW - PADDING; 
            int nonImageHeight = 3 * BUTTON_HEIGHT + 12 * PADDING;
            if (Screen.height - ((btn_size + PADDING)*2 + nonImageHeight) < HEAD_LABEL_HEIGHT)
            {
                btn_size = (Screen.height -HEAD_LABEL_HEIGHT - nonImageHeight) / 2 - PADDING;
            }
            return btn_size;
        }
    }

    int TOOGLE_SIZE_JOYSTICK
    {
        // A tenth of the screen height clamped to 30..64; 720 high gives 64.
        get { return Mathf.Min(64, Mathf.Max(30, Screen.height / 10)); }
    }

    int PADDING
    {
        // Integer division; 720 high gives 16. Every layout value here is computed again from the
        // current Screen size on each access, so a new resolution shows up on the next frame.
        get { return Screen.height / 45; }
    }

    int SCROLL_WIDTH
    {
        // OnGUI sets the vertical scrollbar and its thumb to this width minus 15.
        get { return (int)(60 * Screen.width / 800.0f); }
    }

    int HEAD_LABEL_HEIGHT
    {
        // Scales 35 by height relative to 450, never below 25; 720 high gives 56.
        get { return Mathf.Max(25, (int)(35 * Screen.height / 450.0f)); }
    }

    public static int Quality
    {
        get { return s_quality; }
    }

    public static bool IsButtonControls
    {
        get { return s_isButtonControls; }
    }


    public static float Volume
    {
        get { return s_volume; }
    }

    /// <summary>
    /// Runs the setup that OnGUI relies on: the default resolution, the skin, the header style and
    /// the values read from preferences.
    /// </summary>
    void Start()
    {
        if (SoundButtonClick == null || SoundButtonOver == null)
            Debug.LogError("GUIMainMenu: sounds are not set properly!");
        
        // Static and set only once per process, so a menu created after a scene load, possibly at
        // a reduced resolution, still treats the first size as the high option.
        if (m_defResX == -1 || m_defResY == -1)
        {
            m_defResX = Screen.width;
            m_defResY = Screen.height;
        }

        // Option 1 is the default size, 2 medium and 3 low. This runs after the defaults are
        // known, so MedResX and LowResX are valid here.
        int res = PlayerPrefs.GetInt("Res", 1);
        if (res == 2)
            Screen.SetResolution(MedResX, MedResY, true);
        else if (res == 3)
            Screen.SetResolution(LowResX, LowResY, true);

        m_unlockedLevelCount = PlayerPrefs.GetInt("UnlockedLevelCount", 3);

        // Style for the full-screen loading label.
        m_headerStyle = new GUIStyle();
        m_headerStyle.alignment = TextAnchor.MiddleCenter;
        m_headerStyle.normal.textColor = Color.green;
        m_headerStyle.fontStyle = FontStyle.Bold;
        m_headerStyle.fontSize = 19;

        s_isButtonControls = PlayerPrefs.GetInt("is_button_controls", 1) == 1;

        m_skin = Instantiate(Resources.Load("FBGUISkinMobile")) as GUISkin;

        // The rate prompt is added only when no interstitial was shown, a level was just finished,
        // the player has not declined, more than five levels are unlocked, it was not called this
        // game and it is not already attached.
        if (AdsManager.Instance == null || !AdsManager.Instance.WasInterstitialAdShown)
        {
            if (GUIExit.LevelWasFinished && PlayerPrefs.GetInt("DontRate", 0) != 1 && m_unlockedLevelCount > 5 && !GUIRate.CalledInThisGame && gameObject.GetComponent<GUIRate>() == null)
            {
                gameObject.AddComponent<GUIRate>();
            }
        }
    }

    void Update()
    {
        // The GetComponent check keeps repeated Escape presses from stacking GUIExit components.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (gameObject.GetComponent<GUIExit>() == null)
            {
                gameObject.AddComponent<GUIExit>();
            }
        }
    }

    void OnGUI()
    {  
        // The skin and its scrollbar widths are set on every call, before any control is drawn.
        GUI.skin = m_skin;
        GUI.skin.verticalScrollbar.fixedWidth = SCROLL_WIDTH - 15;
        GUI.skin.verticalScrollbarThumb.fixedWidth = SCROLL_WIDTH - 15;

        // The first call runs the settings logic once so that the quality level is checked before
        // the main screen appears; this can switch straight to LOAD_LEVEL.
        if (s_loadSettings)
        {
            OnGUI_SETTINGS();
            s_loadSettings = false;            
        }
        // Waits while a load is pending, so the flag set by a quality change survives until the
        // menu appears again after the reload.
        if (s_openSettings && m_levelToLoad == -1)
        {
            m_state = State.SETTINGS;
            s_openSettings = false;
        }


        if (m_state == State.LOAD_LEVEL)
        {
            
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "...LOADING...", m_headerStyle);


            // Setup settings, we are in the lights-ouverture
            if (m_levelToLoad == 0)
            {
                // Maps s_quality 1/2/3 to Fantastic/Simple/Fastest before scene 0 loads; any other
                // value leaves quality unchanged.
                switch (Quality)
                {
                    case 1:
                        QualitySettings.currentLevel = QualityLevel.Fantastic;
                        break;
                    case 2:
                        QualitySettings.currentLevel = QualityLevel.Simple;
                        break;
                    case 3:
                        QualitySettings.currentLevel = QualityLevel.Fastest;
                        break;
                }
            }

            // Real time ignores Time.timeScale. The 0.2 s delay lets the loading label appear
            // before the load begins, and the call is made on each OnGUI pass once the delay has
            // passed.
            if (m_levelLoadStartTime + LOAD_LEVEL_FADE_TIME <= Time.realtimeSinceStartup)
                Application.LoadLevel(m_levelToLoad);
        }
        else 
        {
            switch (m_state)
            {
                case State.MAIN_SCREEN:
                    OnGUI_MAIN_SCREEN();
                    break;
                case State.SETTINGS:
                    OnGUI_SETTINGS();
                    break;
                case State.CONTROLS_SCREEN:
                    // The controls picture is stretched over the whole screen, and its back button
                    // is placed by fractions of the screen size.
                    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), (Texture)Resources.Load("Textures/Controls"),ScaleMode.StretchToFill);
                    if (GUISoundButton(new Rect(Screen.width * 0.70f, Screen.height * 0.82f, Screen.width * 0.20f, Screen.height * 0.085f), "Back to menu", true))
                        m_state = State.MAIN_SCREEN;
                    break;
                case State.CREDITS_SCREEN:
                    // The same texture fills the left and right halves.
                    GUI.DrawTexture(new Rect(0, 0, Screen.width / 2f, Screen.height), (Texture)Resources.Load("Textures/Skybox/Space"));
                    GUI.DrawTexture(new Rect(Screen.width / 2f, 0, Screen.width / 2f, Screen.height), (Texture)Resources.Load("Textures/Skybox/Space"));
                    // GUILayout stacks these labels from the top. Skin styles set the heading size
                    // ("Credits"), the detail size ("CreditsSmall") and the empty spacers
                    // ("CreditsBreak").
                    GUILayout.Label("Freebord The Game, developed by: Paul Fenner", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
                    GUILayout.Label("Great thanks for help to:", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));

                    GUILayout.Label("Lukas Brandt", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label("main assistant level design and PR", "CreditsSmall", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));

                    GUILayout.Label("Mark Ellison", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label("main assistant PR", "CreditsSmall", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));

                    GUILayout.Label("Jonas Keller", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label("hosted ingame scores", "CreditsSmall", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));

                    GUILayout.Label("Tobias Reiter", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label("hosted real freebording videos", "CreditsSmall", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));

                    GUILayout.Label("Victor Hale", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label("helped with GUI and sound", "CreditsSmall", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));

                    GUILayout.Label("Sam Porter", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label("helped with level design", "CreditsSmall", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));

                    GUILayout.Label("Freebord-Germany Forum & International Freebord Forum", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label("thanks for all the feedback and feature suggestion\nRIP International FB-Forum (2004-2011) hacked to death", "CreditsSmall", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));

                    GUILayout.Label("The Freesound Project (http://www.freesound.org)", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label("Thanks for your sounds guys: brightwave, Milo, tapdrum, echofield, Rovan, soundpatch, lowtide, KCarter77,\nfieldnoise, tinmic, Pale_Reed, orbspin, Stone_Hollow, gravelmix, sunclip, Jake Moreau, dripline, humble9", "CreditsSmall", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));

                    GUILayout.Label("www.grungetextures.com", "Credits", GUILayout.Width(Screen.width));
                    GUILayout.Label("too many textures...", "CreditsSmall", GUILayout.Width(Screen.width));
                    GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));


                    // A fixed 100x30 button, centred horizontally near the bottom.
                    if (GUISoundButton(new Rect(Screen.width * 0.5f - 50 , Screen.height*0.92f, 100.0f, 30.0f), "Back to menu", true))
                        m_state = State.MAIN_SCREEN;

                    break;
            }
        }
    }

    /// <summary>
    /// Draws a full-screen box behind everything, then three textures. The logo sits at the top
    /// left with a width of 1.74 header heights. The header texture is 2.5 header heights tall,
    /// with its width taken from the texture's aspect. The face image fills the space from just
    /// below the header down to MENU_BOX_TOP and is centred on the logo's right edge.
    /// </summary>
    private void OnGUI_Header()
    {
        Rect headBox = new Rect(0, 0, Screen.width, Screen.height);
        GUI.Box(headBox, string.Empty);

        Texture2D headTex = (Texture2D)Resources.Load("Textures/Header");
        float headerLabelWidth = 2.5f * HEAD_LABEL_HEIGHT / headTex.height * headTex.width;

        Rect fbLogoPos = new Rect(4, 3.5f, 1.74f * HEAD_LABEL_HEIGHT, HEAD_LABEL_HEIGHT);

        // At 1280x720 this is 152 - 33.6 = 118.4 pixels.
        float faceSize = MENU_BOX_TOP - HEAD_LABEL_HEIGHT * 0.6f;
        Rect facePos = new Rect(fbLogoPos.xMax - 0.5f * faceSize, HEAD_LABEL_HEIGHT *0.6f + 2, faceSize, faceSize);
        Rect infoPos = new Rect(fbLogoPos.xMax, 3.5f, headerLabelWidth, 2.5f * HEAD_LABEL_HEIGHT);

        // draw, finally
        GUI.DrawTexture(fbLogoPos, (Texture2D)Resources.Load("Textures/FreebordTP"));
        GUI.DrawTexture(facePos, (Texture2D)Resources.Load("Textures/Face"));
        GUI.DrawTexture(infoPos, headTex, ScaleMode.ScaleToFit);
    }

    /// <summary>
    /// Draws the header, a column of three menu buttons, the control-mode box and the level grid. A
    /// level press switches to LOAD_LEVEL.
    /// </summary>
    private void OnGUI_MAIN_SCREEN()
    {
        
        OnGUI_Header();

        // draw gray rectangle for menu buttons
        Rect menuBoxRect = new Rect(LEVEL_SELECTION_LEFT, MENU_BOX_TOP, MENU_BOX_WIDTH, MENU_BOX_HEIGHT + PADDING);
        GUI.Box(menuBoxRect, string.Empty);

        // draw buttons
        Rect settingsButton = new Rect(menuBoxRect.xMin + PADDING, MENU_BOX_TOP + PADDING , BUTTON_WIDTH, BUTTON_HEIGHT);
        // First row of the menu column, which opens settings.
        if (GUISoundButton(settingsButton, "Setting", true))
            m_state = State.SETTINGS;

        Rect controlsButton = new Rect(menuBoxRect.xMin + PADDING, MENU_BOX_TOP + BUTTON_HEIGHT + 2 * PADDING, BUTTON_WIDTH, BUTTON_HEIGHT);

        // Second row of the menu column, which opens the credits.
        if (GUISoundButton(controlsButton, "Credits", true))
            m_state = State.CREDITS_SCREEN;

		// The green tint is reset to white right after this button so later controls are not
		// tinted.
		GUI.color = Color.green;
		Rect moreGamesButton = new Rect(menuBoxRect.xMin + PADDING, MENU_BOX_TOP + 2*(BUTTON_HEIGHT + PADDING) + PADDING, BUTTON_WIDTH, BUTTON_HEIGHT);
		if (GUISoundButton (moreGamesButton, "More Games", true))
			UtilityPlatform.MoreGamesBtn ();
		GUI.color = Color.white;
		
        showTipBox();

        // Returns the pressed index into the parallel arrays, or -1.
        int lvl = showLevelSelection();

        if (lvl != -1)
        {
            // The index is mapped to a scene ID, and the start time begins the fade delay that
            // OnGUI checks.
            m_levelToLoad = m_levelIDs[lvl];
            m_levelLoadStartTime = UnityEngine.Time.realtimeSinceStartup;
            m_state = State.LOAD_LEVEL;
        }

        // The joystick preview stays visible for 2 seconds after showTipBox records a size or side
        // change.
        if (Time.realtimeSinceStartup - m_lastJoySizeChangeTime < 2.0f )
        {
            PlayerInput.Joystick.Draw();
        }
    }


    /// <summary>
    /// Draws the quality, resolution and volume controls, and it is also the place where quality is
    /// detected. An unknown quality level, or a choice of a new one, sets up a reload of scene 0.
    /// </summary>
    void OnGUI_SETTINGS()
    {
        OnGUI_Header();

        float left = LEVEL_SELECTION_LEFT;
        float width = Screen.width - left - LEVEL_SELECTION_LEFT;
        // Leaves room below the box for one padding, the back button and another padding.
        float mainHeight = Screen.height - MENU_BOX_TOP - 2*PADDING - BUTTON_HEIGHT;

        Rect menuBoxRect = new Rect(left, MENU_BOX_TOP, width, mainHeight + 2);
        GUI.Box(menuBoxRect, string.Empty);

        float padPadd = 10;
        // Fits five toggle rows with four 10-pixel gaps, capped at 64; at 720 high, (472 - 40) / 5
        // = 86.4, which becomes 64.
        m_toggleSize = Mathf.Min(64, (mainHeight - 4 * padPadd) / 5);

        // quality settings
        Rect qualityLabel = new Rect(left + padPadd, MENU_BOX_TOP + padPadd, width * 0.5f, 26);

        GUI.Label(qualityLabel, "QUALITY", "ToggleLabelSelected");

        Rect quality1 = new Rect(qualityLabel.xMin, qualityLabel.yMax, m_toggleSize, m_toggleSize);
        Rect quality2 = new Rect(qualityLabel.xMin , quality1.yMax + padPadd, m_toggleSize, m_toggleSize);
        Rect quality3 = new Rect(qualityLabel.xMin, quality2.yMax + padPadd, m_toggleSize, m_toggleSize);



        int currentQualityVar = -1;
        // Maps Unity's current quality level back to 1..3; any other level leaves -1.
        switch (QualitySettings.currentLevel)
        {
            case QualityLevel.Fantastic:
                currentQualityVar = 1;
                break;
            case QualityLevel.Simple:
                currentQualityVar = 2;
                break;
            case QualityLevel.Fastest:
                currentQualityVar = 3;
                break;
        }

        if (currentQualityVar == -1) // mb quality settings has not been yet loaded
        {
            // Reloads scene 0, where OnGUI applies Simple. s_openSettings is not set here, so the
            // main screen follows the reload.
            s_quality = 2;// set Medium quality
            m_levelToLoad = 0; // load lights-ouverture
            m_levelLoadStartTime = UnityEngine.Time.realtimeSinceStartup;
            m_state = State.LOAD_LEVEL;
        }
        else
        {
            s_quality = currentQualityVar;
            // The toggle for the current level is drawn checked. Only a click on an unchecked
            // toggle returns true with a differing value, and that is what the checks below
            // detect.
            bool checked1 = GUI.Toggle(quality1, currentQualityVar == 1, string.Empty);
            GUI.Label(new Rect(quality1.xMax, quality1.yMin, 100, 26), "High", currentQualityVar == 1 ? "ToggleLabelSelected" : "ToggleLabelNormal");

            bool checked2 = GUI.Toggle(quality2, currentQualityVar == 2, string.Empty);
            GUI.Label(new Rect(quality2.xMax, quality2.yMin, 100, 26), "Medium", currentQualityVar == 2 ? "ToggleLabelSelected" : "ToggleLabelNormal");

            bool checked3 = GUI.Toggle(quality3, currentQualityVar == 3, string.Empty);
            GUI.Label(new Rect(quality3.xMax, quality3.yMin, 100, 26), "Low", currentQualityVar == 3 ? "ToggleLabelSelected" : "ToggleLabelNormal");

            // Each branch stores the choice, starts the scene-0 load and sets s_openSettings so
            // that settings reappear afterwards.
            if (checked3 && currentQualityVar != 3)
            {
                s_quality = 3;
                m_levelToLoad = 0; // load lights-ouverture
                m_levelLoadStartTime = UnityEngine.Time.realtimeSinceStartup;
                m_state = State.LOAD_LEVEL;
                s_openSettings = true;
            }
            else if (checked2 && currentQualityVar != 2)
            {
                s_quality = 2;
                m_levelToLoad = 0; // load lights-ouverture
                m_levelLoadStartTime = UnityEngine.Time.realtimeSinceStartup;
                m_state = State.LOAD_LEVEL;
                s_openSettings = true;
            }
            else if (checked1 && currentQualityVar != 1)
            {
                s_quality = 1;
                m_levelToLoad = 0; // load lights-ouverture
                m_levelLoadStartTime = UnityEngine.Time.realtimeSinceStartup;
                m_state = State.LOAD_LEVEL;
                s_openSettings = true;
            }
        }
        
        // resolution settings
        Rect resolutionLabel = new Rect(left + 0.5f * width, qualityLabel.yMin, qualityLabel.width, qualityLabel.height);
        GUI.Label(resolutionLabel, "RESOLUTION", "ToggleLabelSelected");

        float currentResH = Screen.height;

        // Only the height is compared. If Screen.height matches none of the three, no toggle is
        // checked; if the medium height equals the default, both highRes and mediumRes are true.
        bool highRes = currentResH == m_defResY;
        bool mediumRes = currentResH == MedResY;
        bool lowRes = currentResH == LowResY;

        Rect res1 = new Rect(resolutionLabel.xMin, resolutionLabel.yMax, m_toggleSize, m_toggleSize);
        Rect res2 = new Rect(resolutionLabel.xMin, res1.yMax + padPadd, res1.width, res1.height);
        Rect res3 = new Rect(resolutionLabel.xMin, res2.yMax + padPadd, res1.width, res1.height);

        bool checkRes1 = GUI.Toggle(res1, highRes, string.Empty);
        GUI.Label(new Rect(res1.xMax, res1.yMin, 100, 26),
            string.Concat(m_defResX, "x", m_defResY), highRes ? "ToggleLabelSelected" : "ToggleLabelNormal");

		// The disabled state and red tint stay in effect for every control drawn after this,
		// including the low toggle, until both are reset below.
		if (MedResY == m_defResY) 
		{
			GUI.enabled = false;
			GUI.color = Color.red;
		}
        bool checkRes2 = GUI.Toggle(res2, mediumRes, string.Empty);
        GUI.Label(new Rect(res2.xMax, res2.yMin, 100, 26),
            string.Concat(MedResX, "x", MedResY), mediumRes ? "ToggleLabelSelected" : "ToggleLabelNormal");

		if (LowResY == m_defResY) 
		{
			GUI.enabled = false;
			GUI.color = Color.red;
		}
        bool checkRes3 = GUI.Toggle(res3, lowRes, string.Empty);
        GUI.Label(new Rect(res3.xMax, res3.yMin, 100, 26),
            string.Concat(LowResX, "x", LowResY), lowRes ? "ToggleLabelSelected" : "ToggleLabelNormal");

        GUI.enabled = true;
        GUI.color = Color.white;
        // Each branch switches to full screen at the chosen size and saves the option under "Res"
        // for Start. It then calls PlayerInput.Reset, as this class does after each input-related
        // preference change.
        if (checkRes1 && !highRes)
        {
            Screen.SetResolution(m_defResX, m_defResY, true);

            PlayerPrefs.SetInt("Res", 1);
            PlayerPrefs.Save();
            PlayerInput.Reset();
        }
        else if (checkRes2 && !mediumRes)
        {
            Screen.SetResolution(MedResX, MedResY, true);

            PlayerPrefs.SetInt("Res", 2);
            PlayerPrefs.Save();
            PlayerInput.Reset();
        }
        else if (checkRes3 && !lowRes)
        {
            Screen.SetResolution(LowResX, LowResY, true);

            PlayerPrefs.SetInt("Res", 3);
            PlayerPrefs.Save();
            PlayerInput.Reset();
        }

        // sound volume
        GUI.skin.horizontalSlider.fixedHeight = m_toggleSize;
        // These sizes are written to the instantiated skin, which keeps them for later frames.
        GUI.skin.horizontalSliderThumb.fixedWidth = m_toggleSize;
        GUI.skin.horizontalSliderThumb.fixedHeight = m_toggleSize;

        // Sits below the third quality toggle with a gap of LEVEL_SELECTION_LEFT, and leaves 100
        // pixels on the right for its label.
        Rect volumeSlider = new Rect(left + padPadd, quality3.yMax + LEVEL_SELECTION_LEFT, width - 100.0f, m_toggleSize);
        s_volume = GUI.HorizontalSlider(volumeSlider, s_volume, 0.0f, 1.0f);
        // The volume is applied to the listener on every pass that draws settings.
        AudioListener.volume = s_volume;
        GUI.Label(new Rect(volumeSlider.xMax , volumeSlider.yMin, 100, 26), "Audio Volume", "ToggleLabelNormal");


        // back to menu button
        if (GUISoundButton(new Rect((Screen.width - BUTTON_WIDTH)/2, mainHeight + MENU_BOX_TOP + PADDING, BUTTON_WIDTH, BUTTON_HEIGHT), "Back to menu", true))
            m_state = State.MAIN_SCREEN;

        

    }

    /// <summary>
    /// Sets Time.timeScale back to 1 after each scene load and calls the UtilityGUI sound-button
    /// hook.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        Time.timeScale = 1.0f;
        UtilityGUI.GUISoundButtonOnLevelWasLoaded();
    }

    // Make button with sound
    private bool GUISoundButton(Rect pRect, string pText, bool pWithOverSound)
    {
        AudioClip overSound = SoundButtonOver;
        if (!pWithOverSound)
            overSound = null;
        return UtilityGUI.GUISoundButton(pRect, pText, SoundButtonClick, overSound, this.audio);
    }

    /// <summary>
    /// Splits a box into touch and tilt halves. The active mode's image is drawn half-transparent
    /// white and its label white, while the other half is gray. Only the inactive half is a button,
    /// and clicking it switches and saves the mode. A slider appears under the active image.
    /// </summary>
    private void showTipBox()
    {

        Rect tipBox = new Rect(LEVEL_SELECTION_LEFT + MENU_BOX_WIDTH - PADDING, MENU_BOX_TOP, Screen.width - (LEVEL_SELECTION_LEFT + MENU_BOX_WIDTH), MENU_BOX_HEIGHT + PADDING);
        Texture2D tex1 = (Texture2D) Resources.Load("Textures/ControlsModeTouch");
        Texture2D tex2 = (Texture2D) Resources.Load("Textures/ControlsModeTilt");

        // The touch texture's height-to-width ratio is used for both images.
        float hwRatio = (float)tex1.height / tex1.width;

        GUI.Box(tipBox, string.Empty);



        Rect d1 = new Rect(tipBox.xMin + 10, tipBox.yMin + 15 + 8, tipBox.width*0.5f - 20, 0);
        d1.height = d1.width * hwRatio;

        Rect d2 = new Rect(d1.xMin + d1.width + 10, d1.yMin, d1.width, d1.height);

        // If the images reach below LEVEL_SELECTION_TOP minus a padding, they are cut to that
        // height and narrowed to keep the ratio. The second image stays aligned to its previous
        // right edge.
        if (d1.yMax > LEVEL_SELECTION_TOP - PADDING)
        {
            d1.yMax = LEVEL_SELECTION_TOP - PADDING;
            d1.width = d1.height / hwRatio;
            d2.yMax = d1.yMax;
            d2.xMin = d2.xMax - d1.width;
            d2.width = d1.width;
        }

        Rect d3 = new Rect(d1.xMin, tipBox.yMin + 5, d1.width, 18);
        Rect d4 = new Rect(d2.xMin, tipBox.yMin + 5, d1.width, 18);


        GUI.color = s_isButtonControls ? new Color(1.0f, 1.0f, 1.0f, 0.5f) : Color.gray;
        GUI.DrawTexture(d1, tex1, ScaleMode.ScaleToFit);

        GUI.color = s_isButtonControls ? Color.white : Color.gray;
        GUI.Label(d3, "Touch Controls", "TutorialHeader");

        GUI.color = s_isButtonControls ? Color.gray : new Color(1.0f, 1.0f, 1.0f, 0.5f);
        GUI.DrawTexture(d2, tex2, ScaleMode.ScaleToFit);

        GUI.color = s_isButtonControls ? Color.gray : Color.white;
        GUI.Label(d4, "Tilt Controls", "TutorialHeader");

        GUI.color = Color.white;

        Rect r1 = new Rect(tipBox.xMin, tipBox.yMin, tipBox.width * 0.5f, tipBox.height);
        Rect r2 = new Rect(tipBox.xMin + r1.width, tipBox.yMin, tipBox.width * 0.5f, tipBox.height);

        // Both blocks read the flag as it is after the previous block, so exactly one invisible
        // button is drawn over the inactive half.
        if (!s_isButtonControls)
        {
            if (GUI.Button(r1, string.Empty, "InvisibleButton"))
            {
                s_isButtonControls = true;
                PlayerPrefs.SetInt("is_button_controls", 1);
                PlayerPrefs.Save();
                PlayerInput.Reset();
            }
        }
        if (s_isButtonControls)
        {
            if (GUI.Button(r2, string.Empty, "InvisibleButton"))
            {
                s_isButtonControls = false;
                PlayerPrefs.SetInt("is_button_controls", 0);
                PlayerPrefs.Save();
                PlayerInput.Reset();
            }
        }

        if (!s_isButtonControls)
        {
            Rect accSensivitySlider = new Rect(d2.xMin, d2.yMax - m_toggleSize - PADDING * 2, d2.width, m_toggleSize);
            // Tilt sensitivity runs from 0 to 1, defaults to 0.5 and is saved only when the slider
            // value changes.
            float sens = PlayerPrefs.GetFloat("AccSensivity", 0.5f);
            float newSens = GUI.HorizontalSlider(accSensivitySlider, sens, 0.0f, 1.0f);
            if (sens != newSens)
            {
                PlayerPrefs.SetFloat("AccSensivity", newSens);
                PlayerPrefs.Save();
                PlayerInput.Reset();
            }

            GUI.Label(new Rect(accSensivitySlider.xMin, accSensivitySlider.yMin - 19, 60, 26), "Sensivity", "ToggleLabelCtrl");
        }

        if (s_isButtonControls)
        {
            Rect joySizeSlider = new Rect(d1.xMin, d1.yMax - m_toggleSize - PADDING, d1.width, m_toggleSize);
            // Joystick size runs from 0 to 1. A change also records the time, which triggers the
            // preview on the main screen.
            float size = PlayerPrefs.GetFloat("JoySize", 0.5f);
            float newSize = GUI.HorizontalSlider(joySizeSlider, size, 0.0f, 1.0f);
            if (size != newSize)
            {
                PlayerPrefs.SetFloat("JoySize", newSize);
                PlayerPrefs.Save();
                PlayerInput.Reset();
                m_lastJoySizeChangeTime = Time.realtimeSinceStartup;
            }

            GUI.Label(new Rect(joySizeSlider.xMin, joySizeSlider.yMin - 19, 60, 26), "Size", "ToggleLabelCtrl");

            // JoyPos 1 means left. The left toggle shows pos and the right one shows !pos, so
            // exactly one is on.
            bool pos = PlayerPrefs.GetInt("JoyPos", 1) == 1;
            Rect toggle1 = new Rect(joySizeSlider.xMax - TOOGLE_SIZE_JOYSTICK, joySizeSlider.yMin - TOOGLE_SIZE_JOYSTICK - PADDING, TOOGLE_SIZE_JOYSTICK, TOOGLE_SIZE_JOYSTICK);
            Rect toggle2 = new Rect(toggle1.xMin - TOOGLE_SIZE_JOYSTICK - 65, toggle1.yMin, TOOGLE_SIZE_JOYSTICK, TOOGLE_SIZE_JOYSTICK);

            bool checked1 = GUI.Toggle(toggle2, pos, string.Empty);
            bool checked2 = GUI.Toggle(toggle1, !pos, string.Empty);

            GUI.Label(new Rect(toggle2.xMax, toggle2.yMin, 40, 26), "left", pos ? "ToggleLabelSelected" : "ToggleLabelCtrl");
            GUI.Label(new Rect(toggle1.xMin - 24, toggle1.yMin, 40, 26), "right", pos ? "ToggleLabelCtrl" : "ToggleLabelSelected");

            // Both toggles read true only when the one that was off was clicked, which flips the
            // stored side. Clicking the one already on turns it off, so nothing is saved.
            if (checked1 && checked2)
            {
                PlayerPrefs.SetInt("JoyPos", pos ? 0 : 1);
                PlayerPrefs.Save();
                PlayerInput.Reset();
                m_lastJoySizeChangeTime = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Draws the texture untinted and the border in the caller's tint. It then places a sound
    /// button with a clear colour over them, so only the images show, and restores GUI.color before
    /// returning the click.
    /// </summary>
    bool ImageButton(Rect pRect, Texture2D pTex)
    {
        Color oldColor = GUI.color;

        GUI.color = Color.white;
        GUI.DrawTexture(pRect, pTex);

        // frame
        GUI.color = oldColor; 
        GUI.DrawTexture(pRect, (Texture2D)Resources.Load("Textures/Level Preview/preview_border"));

        GUI.color = Color.clear;

        bool res = GUISoundButton(pRect, string.Empty, false);

        GUI.color = oldColor;
        return res;
    }

    /// <summary>
    /// Draws the level grid and returns the array index of the pressed level, or -1. levelNum
    /// counts only non-label entries and is used both for the unlock check and for the grid
    /// position.
    /// </summary>
    int showLevelSelection()
    {
        int levelNum = 0;
        int levelPressed = -1;

        // shifting rows a little bit because of vertical scroll bar width
        int LevelSelectionTop2 = LEVEL_SELECTION_TOP + PADDING;
        int LevelSelectionLeft2 = LEVEL_SELECTION_LEFT + PADDING;
        int btnImageSize = LEVEL_SELECTION_BTN_SIZE;
        int btnImageStep = LEVEL_SELECTION_BTN_SIZE + PADDING;

        // Width left over after eight columns; half of it shifts the grid to centre it. At 1280
        // wide, 1280 - 16 - 8 - (32 + 1120) = 104, so the grid moves 52 pixels right.
        int shift = (Screen.width - PADDING - 8 - (LevelSelectionLeft2 + btnImageStep * LEVELS_PER_ROW)); // rest width
        if (shift > 0)
        {
            LevelSelectionLeft2 += shift/2;
        }
       
        Rect rect = new Rect(LEVEL_SELECTION_LEFT, LEVEL_SELECTION_TOP,
            Screen.width - LEVEL_SELECTION_LEFT - PADDING, Screen.height - LEVEL_SELECTION_TOP - PADDING);
        GUI.Box(rect, string.Empty);

        // Draw level selection
        for (int i = 0; i < m_buttonNames.Length; ++i)
        {
            // check if level was unlocked, we don't care about titles
            bool isLevelUnlocked = (levelNum < m_unlockedLevelCount); // do not check titles

            if (!m_buttonNames[i].Contains("Label:"))
            {
                string pngPath = "Textures/Level Preview/" + m_previewNames[i];
               
                Texture2D levelTex = (Texture2D)Resources.Load(pngPath);

                // Column is levelNum % 8 and row is levelNum / 8; the tiny epsilon guards the
                // float division before truncation. The 16 non-label entries fill two rows, so
                // levelNum 9 lands in column 1 of row 1.
                Rect btnRect = new Rect(LevelSelectionLeft2 + btnImageStep * (levelNum % LEVELS_PER_ROW),
                    LevelSelectionTop2 + btnImageStep * (int)(levelNum / (float)LEVELS_PER_ROW + 0.000001f),
                    btnImageSize, btnImageSize);

                GUI.color = m_colors[i];

                // Hide GUI-button if:
                //  A. Level can not be loaded, or
                //  B. Level was locked.
                bool isOldEnabled = GUI.enabled;
                // A disabled button cannot be clicked, so levelPressed is set only for unlocked
                // levels whose scene has finished streaming.
                if (!Application.CanStreamedLevelBeLoaded(m_levelIDs[i]) || !isLevelUnlocked)
                    GUI.enabled = false;

                if (ImageButton(btnRect, levelTex))
                    levelPressed = i;


                // Only one overlay is drawn, in this order: lock, then streaming progress, then
                // the finished star.
                if (!isLevelUnlocked)
                {
                    Texture2D lockTex = (Texture2D)Resources.Load("Textures/Lock");
                    float w = btnRect.width * 0.25f;
                    // Insets the lock by a quarter of the width on each side, and by the lock's
                    // width-to-height ratio times a quarter of the height at top and bottom.
                    float h = btnRect.height * ((float)lockTex.width / lockTex.height * 0.25f);

                    Rect lockRestRect = new Rect(btnRect);
                    lockRestRect.xMin += w;
                    lockRestRect.xMax -= w;

                    lockRestRect.yMin += h;// distance from bottom to red ribbon
                    lockRestRect.yMax -= h;


                    GUI.DrawTexture(lockRestRect, lockTex);
                }
                else if (!Application.CanStreamedLevelBeLoaded(m_levelIDs[i]))
                {
                    // GetStreamProgressForLevel returns 0..1, and this shows it as a whole
                    // percentage.
                    GUI.Box(btnRect, "  loading " + ((int)(100.0f * Application.GetStreamProgressForLevel(m_levelIDs[i]))).ToString(), GUIStyle.none);
                }
                else if (PlayerPrefs.GetInt("IsLevelDone" + m_levelIDs[i].ToString(), 0) == 1)
                {
                    Texture2D isDoneTex = (Texture2D)Resources.Load("Textures/IconStar");

                    // The star is capped at its native size and at a quarter of the button, sits
                    // in the top-right corner, and is nudged 2 pixels left and down.
                    float h1 = Mathf.Min(isDoneTex.width, btnRect.width * 0.25f);
                    float h2 = Mathf.Min(isDoneTex.height, btnRect.height * 0.25f);

                    Rect isDoneRestRect = new Rect(btnRect);
                    isDoneRestRect.xMin += (btnRect.width - h1);
                    isDoneRestRect.yMax -= (btnRect.height - h2);

                    isDoneRestRect.x -= 2;
                    isDoneRestRect.y += 2;

                    GUI.DrawTexture(isDoneRestRect, isDoneTex);
                }

                // The tint and enabled state are restored after each button so the next one starts
                // clean.
                GUI.color = Color.white;
                GUI.enabled = isOldEnabled;

                levelNum += 1;
            }
        }

        return levelPressed;
    }
}
