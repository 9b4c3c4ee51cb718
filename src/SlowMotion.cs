/*
 * Slows game time for a set real-time duration, eases back to normal over the final quarter, and
 * draws a tinted screen mask whose edges slide off-screen as the effect fades. The component
 * destroys itself when done. Both that path and OnDisable reset Time.timeScale to one.
 */
using UnityEngine;

public class SlowMotion : MonoBehaviour 
{
	public float factor = 0.45f;
	public float duration = 2;
	public Color m_screenMaskTintColor = new Color(1,0,0);
	
	private float m_fadeFactor = 0.25f;
	private float m_currentFade;
	
	private float m_startTime;
	private float m_lastTime;
	private float m_timePassed;
	
	private Texture2D m_screenMask;
	const float SCREEN_MASK_FADE_DIST = 64.0f;
	
	public void SetScreenMaskTintColor(Color pScreenMaskTintColor)
	{
		m_screenMaskTintColor = pScreenMaskTintColor;
	}

	void Awake()
	{
		m_screenMask = Resources.Load("Textures/ScreenMaskSlomotion") as Texture2D;
	}
	
	void Start () 
	{		
		m_startTime = Time.realtimeSinceStartup;
		m_lastTime = m_startTime;
		m_timePassed = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{		
		// Real time is used because Time.deltaTime is itself scaled by the slowdown.
		float deltaTime = Time.realtimeSinceStartup - m_lastTime;
		
		m_lastTime = Time.realtimeSinceStartup;
		m_timePassed += deltaTime;
		
		//Here you could take into account Time.realtimeSinceStartup or m_timePassed with animation curves
		//http://unity3d.com/support/documentation/ScriptReference/AnimationCurve.html	
		
		//restore normal time scale
		if(m_timePassed > duration)
		{
			Time.timeScale = 1;
			Destroy(this);
		}
		else
		{
			if((m_timePassed > duration * (1-m_fadeFactor)))
			{
				// Fade falls linearly from 1 to 0. With duration 2, it starts at 1.5 s and is 0.5
				// at 1.75 s, giving a scale of 0.45 × 0.5 + 0.5 = 0.725.
				m_currentFade = ((duration - m_timePassed)/(duration * m_fadeFactor));
			}
			else
			{
				m_currentFade = 1;
			}
			
			Time.timeScale = GetCurrentTimeScale();
		}
	}
	
	void OnGUI()
	{
		GUI.color = m_screenMaskTintColor;
		
		// At full effect the mask exactly covers the screen; at fade 0.5 it overhangs each edge by
		// 32 px.
		float dist = (1-m_currentFade)*SCREEN_MASK_FADE_DIST;
		
		GUI.DrawTexture( new Rect(-dist,-dist,Screen.width+2*dist,Screen.height+2*dist) , m_screenMask );
	}	
	
	void OnDisable()
	{		
		// Restores normal speed if the component is disabled or destroyed before the duration
		// ends.
		Time.timeScale = 1;
	}
	
	float GetCurrentTimeScale()
	{
		return factor * m_currentFade + (1 - m_currentFade);
	}
}
