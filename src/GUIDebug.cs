/*
 * Provides a hidden on-screen debug panel, unlocked by a corner-tap sequence within the first
 * twenty real-time seconds after Start. Start keeps one live instance, hooks the log callback and
 * registers each command code with its callback and display name. Until unlocked, Update checks
 * only the unlock code. Once unlocked, the object survives scene loads, counts frames per second
 * and polls every command code, running the first that completes and resetting all codes. OnGUI
 * then shows the frame rate, the resolution, the mesh-combining flag and the captured log.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIDebug : MonoBehaviour
{
	private delegate void CodeCallback();
	
	private const float DEBUG_ENABLE_TIME = 20.0f;
	
	/// <summary>
	/// Unlock sequence: one tap in each of the four corner areas, in the order GUIDebugCode checks
	/// them.
	/// </summary>
	private static GUIDebugCode DEBUG_CODE = new GUIDebugCode(1,1,1,1);
	
	private static GUIDebug s_currInstance = null;
	/// <summary>
	/// Set once the unlock window lapses, so any later instance destroys itself in Start instead of
	/// opening a new window.
	/// </summary>
	private static bool s_isNoDebug = false;
	
    private Dictionary<GUIDebugCode, CodeCallback> m_codeList = new Dictionary<GUIDebugCode, CodeCallback>();
    private Dictionary<GUIDebugCode, string> m_codeNamesList = new Dictionary<GUIDebugCode, string>();
	
    private float m_startTime = -1.0f;
	private float m_FPSTime = -1.0f;
    private string m_debugLog = string.Empty;

    private bool m_isDebugCodePassed;
    private int m_FPSCounter;
    private int m_FPS;

    private bool m_disableCombineMeshes;

    void Start()
    {
		// A second instance, or any instance created after the window has lapsed, removes its
		// whole game object.
		if(!s_isNoDebug && s_currInstance == null)
		{
			s_currInstance = this;
			
	        m_startTime = Time.realtimeSinceStartup;
			
	        Application.RegisterLogCallback(HandleLog);
			
	        addCode(new GUIDebugCode(1, 1, 1, 9), code_showCommands, "code_showCommands");
	        addCode(new GUIDebugCode(2, 1, 1, 8), code_combineMeshes, "code_combineMeshes");
	        addCode(new GUIDebugCode(3, 1, 1, 7), code_printResolution, "code_printResolution");
	        addCode(new GUIDebugCode(4, 1, 1, 6), code_useHalfResolution, "code_useHalfResolution");
	        addCode(new GUIDebugCode(5, 1, 1, 5), code_unlockAllLevels, "code_unlockAllLevels");
			
		}
		else
		{
			Destroy(gameObject);
		}
    }
	
	void addCode(GUIDebugCode code, CodeCallback callback, string name)
	{
		// Both dictionaries use the same key object, so the list printed by code_showCommands
		// pairs each code with its registered callback's name.
		m_codeList.Add(code,callback);
		m_codeNamesList.Add(code,name);
	}

    void Update()
    {
        if (!m_isDebugCodePassed)
        {
			handleEnterDebugCodeState();
        }
        else
        {
			//touching the centre of the screen resets the code entering
			if(PlayerInput.IsTouchInArea(new Rect(Screen.width*0.4f, Screen.height*0.4f,Screen.width*0.2f,Screen.height*0.2f)))
			{
                resetCodes();

				Debug.Log("reset");
			}
			
			// Once per real-time second, the frames counted since the last rollover become the
			// displayed FPS. Because m_FPSTime starts at -1, the first unlocked frame rolls over
			// at once.
			if (m_FPSTime <= Time.realtimeSinceStartup)
			{
				m_FPSTime = Time.realtimeSinceStartup + 1.0f;
				m_FPS = m_FPSCounter;	
				m_FPSCounter = 0;				
			}
			else
			{
				++m_FPSCounter;
			}
			
            
			// Every code's Check runs each frame until one completes, so a single tap can advance
			// several codes whose current corner and count match. After a match, all codes are
			// reset and the loop stops.
			foreach (KeyValuePair<GUIDebugCode, CodeCallback> codeData in m_codeList)
            {
                if (codeData.Key.Check())
                {	
                    codeData.Value();

                    resetCodes();
					
					break;
                }
            }
        }
    }
	
	
	void resetCodes()
	{
		foreach (GUIDebugCode code in m_codeList.Keys)
		{
		    code.Reset();
		}
	}

    void OnGUI()
    {
        if (m_isDebugCodePassed)
        {
            // A lower depth draws on top, so this label sits above GUIExit's dialog at -999.
            GUI.depth = -9999;

            string debugInfo = "DEBUG:\n";

            debugInfo += "- " + m_FPS + " FPS\n";
            debugInfo += "- " + Screen.width + "x" + Screen.height + "\n";

            if (m_disableCombineMeshes)
            {
                debugInfo += "- MESH COMBINING DISABLED\n";
            }

            // Newest log lines come first because HandleLog prepends each entry.
            debugInfo += m_debugLog;

            GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f), debugInfo);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (m_disableCombineMeshes)
        {
            // Runs only after a scene load while the toggle is set; each CombineChildMeshes
            // component in the loaded scene is disabled and then destroyed.
            foreach (Object combineChildMeshes in FindObjectsOfType(typeof(CombineChildMeshes)))
            {
                if (combineChildMeshes is CombineChildMeshes)
                {
                    ((CombineChildMeshes)combineChildMeshes).enabled = false;

                    Destroy(combineChildMeshes);
                }
            }
        }
    }
	
	void handleEnterDebugCodeState()
	{
        // The window is measured in unscaled real time from Start, so SlowMotion's time-scale
        // changes do not stretch it.
        if(m_startTime + DEBUG_ENABLE_TIME > Time.realtimeSinceStartup)
        {	
			if(DEBUG_CODE.Check())
			{
			    m_isDebugCodePassed = true;
			
			    DontDestroyOnLoad(gameObject);
			}
        }
        else
        {
			Destroy(gameObject);
            // Unhooks HandleLog so the destroyed component stops receiving log messages.
            Application.RegisterLogCallback(null);
			s_isNoDebug = true;
        }		
	}
	
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        m_debugLog = type + ": " + logString + "\n" + m_debugLog;
    }

    void code_showCommands()
    {
        string result = string.Empty;

        // Each entry prints as the code's ToString followed by the name, e.g.
        // 2*1*1*8*->code_combineMeshes.
        foreach (KeyValuePair<GUIDebugCode, string> commandData in m_codeNamesList)
        {
			result += "\n" + commandData.Key + "->" + commandData.Value;
        }

        Debug.Log(result);
    }

    void code_combineMeshes()
    {
        m_disableCombineMeshes = !m_disableCombineMeshes;
    }

    void code_printResolution()
    {
        Resolution[] availableResolutions = Screen.resolutions;

        // The output begins with the number of reported resolutions, then lists one per line.
        string result = availableResolutions.Length + "\n";

        foreach (Resolution resolution in availableResolutions)
        {
            result += "\n" + resolution.width + "x" + resolution.height;
        }

        Debug.Log(result);
    }

    void code_useHalfResolution()
    {
        // Each call halves the current size again, e.g. 1280x720 becomes 640x360, and forces full
        // screen.
        Screen.SetResolution((int)(Screen.width * 0.5f), (int)(Screen.height * 0.5f), true);
    }

    void code_unlockAllLevels()
    {
        // Overwrites the stored value unconditionally, so it can also lower a higher saved count.
        PlayerPrefs.SetInt("UnlockedLevelCount", 16);
    }
}
