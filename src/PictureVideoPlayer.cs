/*
 * Plays sequences of textures as a 25 fps picture "video" through a lazily created singleton that
 * survives scene loads. Update, throttled by REFRESH_TIME, advances loading of the first clip that
 * is not ready. GetCurrentPicture advances frames by elapsed real time, skips clips that are not
 * ready and wraps to the first clip. A placeholder image is returned until clip 0 is ready.
 */
using UnityEngine;

public class PictureVideoPlayer : MonoBehaviour
{
	/// <summary>
	/// The first access creates a persistent GameObject that hosts the component.
	/// </summary>
	public static PictureVideoPlayer Instance {
		get {
			if (s_instance == null) {
				GameObject go = new GameObject("PictureVideoPlayer");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<PictureVideoPlayer>();
			}
			return s_instance;
		}
	}

	private const string LOADING_IMAGE = "Textures/alrotia_cube";

	private const float REFRESH_TIME_MENU = 0.001f;
	private const float REFRESH_TIME_GAME = 0.25f;
	/// <summary>
	/// In level 0, loading is polled almost every frame; in other levels it is polled every 0.25 s.
	/// </summary>
	public float REFRESH_TIME {
		get {
			if (Application.loadedLevel == 0) {
				return REFRESH_TIME_MENU;
			}
			else {
				return REFRESH_TIME_GAME;
			}
		}
	}

	private const float FRAME_RATE = 25f;
	/// <summary>
	/// One frame lasts 0.04 s.
	/// </summary>
	private const float FRAME_TIME = 1f / FRAME_RATE;

	private static PictureVideoPlayer s_instance = null;
	private float m_lastRefreshTime = 0f;
	private int m_currClipIndex = 0;
	private int m_currFrameIndex = 0;
	private float m_frameTime;
	private bool m_allClipsLoaded = false;
	private Clip[] m_clipList;

	/// <summary>
	/// m_isReady tells the player the clip's frames may be shown; m_isFailed stops any further
	/// loading attempts.
	/// </summary>
	private abstract class Clip
	{
		public Texture[] m_textures;
		public bool m_isReady = false;
		public bool m_isFailed = false;
		
		public abstract void UpdateLoadingState();
	}

	private class IntroClip : Clip
	{
		public IntroClip()
		{
			// The clip has 120 frames: 40 of each of three images, so each image shows for 1.6 s
			// at 25 fps. The clip is ready immediately.
			int n = 40;
			m_textures = new Texture[n * 3];
			for (int i=0; i<n; i++) {
				m_textures[i] = (Texture)Resources.Load(LOADING_IMAGE);
			}
			for (int i=n; i<n*2; i++) {
				m_textures[i] = (Texture)Resources.Load("Textures/gglogo");
			}
			for (int i=n*2; i<n*3; i++) {
				m_textures[i] = (Texture)Resources.Load("Textures/hbfacelogo");
			}
			
			m_isReady = true;
		}
		
		public override void UpdateLoadingState()
		{
			// empty
		}
	}

	private class WWWClip : Clip
	{
		private const int MAX_STREAMS_MENU = 3;
		private const int MAX_STREAMS_GAME = 1;
		private const int TEX_IDLE_FRAMES_MENU = 1;
		private const int TEX_IDLE_FRAMES_GAME = 3;

		private int MAX_STREAMS {
			get {
				if (Application.loadedLevel == 0) {
					return MAX_STREAMS_MENU;
				}
				else {
					return MAX_STREAMS_GAME;
				}
			}
		}
		private int TEX_IDLE_FRAMES {
			get {
				if (Application.loadedLevel == 0) {
					return TEX_IDLE_FRAMES_MENU;
				}
				else {
					return TEX_IDLE_FRAMES_GAME;
				}
			}
		}

		private WWW[] m_streams;
		private string m_folderURL;
		private int m_lastTexLoadFrame = 0; // stress on the processor otherwise for pictures
		
		public WWWClip(string pFolderURL, int pPictureCount)
		{
			m_folderURL = pFolderURL;
			m_textures = new Texture[pPictureCount];
			m_streams = new WWW[pPictureCount];
		}
		
		/// <summary>
		/// Textures are taken from finished downloads at most once every TEX_IDLE_FRAMES frames.
		/// New requests start from the first slot that has never been requested.
		/// </summary>
		public override void UpdateLoadingState()
		{
			if (m_isFailed || m_isReady) {
				return;
			}

			int numTexLoaded = 0;
			int streamLaunchId = -1;
			int numStreamsActive = 0;

			for (int i=0; i<m_streams.Length; i++) {
				if (m_textures[i] == null) {
					if (m_streams[i] == null) {
						streamLaunchId = i;
						// The scan stops here, so active and waiting streams are counted only for
						// slots before the first unrequested one.
						break;
					}

					if (!m_streams[i].isDone) {
						numStreamsActive++;
					}
					else {
						// check for errors if yes - mark clip as failed
						if (m_streams[i].error != null) {
							m_isFailed = true;
							Debug.Log("PictureVideoPlayer: Clip: " + m_streams[i].error);
						}
						// else load texture
						else if (m_lastTexLoadFrame + TEX_IDLE_FRAMES < Time.frameCount) {
							m_textures[i] = m_streams[i].texture;
							DontDestroyOnLoad(m_textures[i]);
							m_lastTexLoadFrame = Time.frameCount;
						}
						// else increase clip load state (but don't mask error if present)
						else {
							// A finished stream that has not yet been turned into a texture still
							// counts as pending, which keeps the clip from becoming ready.
							numTexLoaded++;
						}
					}
				}
			}

			if (streamLaunchId != -1) {
				// run some streams that are missing
				int nrStreamsToLaunch = MAX_STREAMS - numStreamsActive;
				if (nrStreamsToLaunch > 0) {
					for (int i=0; i<nrStreamsToLaunch && streamLaunchId + i < m_streams.Length; i++) {
                        m_streams[i + streamLaunchId] = new WWW(m_folderURL + "/" + (i + streamLaunchId) + ".jpg");
					}
				}
			}
			else if (numStreamsActive == 0 && numTexLoaded == 0) {
				m_isReady = true;
			}
		}
	}

	private void Awake()
	{
		// init
		m_frameTime = Time.realtimeSinceStartup;

		// Only the intro clip is registered, so clip 0 is always ready.
		m_clipList = new Clip[1];
		m_clipList[0] = new IntroClip();
	}

	private void Update()
	{
		if (m_allClipsLoaded || m_lastRefreshTime + REFRESH_TIME >= Time.realtimeSinceStartup) {
			return;
		}		
		//	time to refresh

		// find 1st not loaded (starting from beginning) and start loading it
		for (int i=0; i<m_clipList.Length; i++) {
			if (!m_clipList[i].m_isReady) {
				m_clipList[i].UpdateLoadingState();
				break;
			}
			else if (i == m_clipList.Length - 1) {
				m_allClipsLoaded = true;
			}
		}

		m_lastRefreshTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Resetting the frame clock stops time spent paused from being played back as skipped frames.
	/// </summary>
	public void Pause()
	{
		m_frameTime = Time.realtimeSinceStartup;
	}

	public Texture GetCurrentPicture()
	{
		if (!m_clipList[0].m_isReady) {
			m_frameTime = Time.realtimeSinceStartup;
			return (Texture)Resources.Load(LOADING_IMAGE);
		}

		// The loop catches up on elapsed time; for example, 0.1 s since m_frameTime advances two
		// frames (0.04 and 0.08), and 0.12 does not fit.
		while (m_frameTime + FRAME_TIME < Time.realtimeSinceStartup) {
			m_frameTime += FRAME_TIME;

			m_currFrameIndex++;
			if (m_currFrameIndex >= m_clipList[m_currClipIndex].m_textures.Length) {
				m_currFrameIndex = 0;
				m_currClipIndex++;
				while (m_currClipIndex < m_clipList.Length && !m_clipList[m_currClipIndex].m_isReady) {
					m_currClipIndex++;
				}
				// If no later clip is ready, playback wraps to clip 0, which the check above has
				// already confirmed is ready.
				if (m_currClipIndex == m_clipList.Length) {
					m_currClipIndex = 0;
				}
			}
		}

		return m_clipList[m_currClipIndex].m_textures[m_currFrameIndex];
	}
}
