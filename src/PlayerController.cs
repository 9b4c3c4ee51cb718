using UnityEngine;

/// <summary>
/// The rider's board on the Player object: turns, pushes, brakes, grips and jumps from
/// PlayerInput, drives the model handler and the tricks, and turns into a ragdoll on death.
/// </summary>
public class PlayerController : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Board turn at full input, in degrees per second. A one second turn gives a "180 Slide".
    /// </summary>
    private const float TURN_SPEED = 200f;
    /// <summary>
    /// Push along the board while up is held, in units per second squared.
    /// </summary>
    private const float PUSH_ACCELERATION = 6f;
    /// <summary>
    /// Pushing stops adding speed along the board above this speed.
    /// </summary>
    private const float MAX_PUSH_SPEED = 15f;
    /// <summary>
    /// Braking along the board while down is held, in units per second squared.
    /// </summary>
    private const float BRAKE_DECELERATION = 8f;
    /// <summary>
    /// Part of the velocity across the board taken away per second on the ground.
    /// </summary>
    private const float GRIP = 10f;
    /// <summary>
    /// The same while sliding, so the board slides sideways.
    /// </summary>
    private const float SLIDE_GRIP = 2f;
    /// <summary>
    /// Upward velocity given by a jump.
    /// </summary>
    private const float JUMP_SPEED = 5f;
    #endregion

    public GameObject PlayerModel = null;
    public Transform PlayerNeckBone = null;
    public Transform PlayerSpineBone = null;
    public GameObject DeadPlayerPrefab = null;

    private PlayerState m_state = PlayerState.Locked;
    private PlayerModelHandler m_modelHandler;
    private IPlayerScoreTrick[] m_tricks;
    /// <summary>
    /// Total of all trick scores, reported to GUILevel as a whole number.
    /// </summary>
    private float m_score;
    private Vector3 m_bordDirection;
    private float m_frameRotY;
    private bool m_isAccelerating;
    private Vector3 m_lastSlideVLoss = Vector3.zero;
    private Vector3 m_lastFrameVelocity = Vector3.zero;
    /// <summary>
    /// Set by a contact in the current physics step, so the end of one ground contact does not
    /// count as Air while another one goes on.
    /// </summary>
    private bool m_isContactThisStep;

    public PlayerState State { get { return m_state; } }
    public float FrameRotY { get { return m_frameRotY; } }
    public bool IsAccelerating { get { return m_isAccelerating; } }
    public Vector3 LastSlideVLoss { get { return m_lastSlideVLoss; } }
    public Vector3 BordDirection { get { return m_bordDirection; } }
    public Vector3 BordUpVector { get { return Vector3.up; } }
    public Vector3 Velocity { get { return rigidbody.velocity; } }
    public Vector3 Position { get { return transform.position; } }
    public Vector3 LastFrameVelocity { get { return m_lastFrameVelocity; } }

    public void SetState(PlayerState pState)
    {
        m_state = pState;
        if (m_state == PlayerState.LevelEnd)
        {
            // A trick still under way at the finish is scored.
            foreach (IPlayerScoreTrick trick in m_tricks)
            {
                trick.EndLevel();
                addScore(trick);
            }
        }
    }

    void Start()
    {
        m_bordDirection = transform.forward;
        m_modelHandler = new PlayerModelHandler(this, PlayerModel, PlayerNeckBone, PlayerSpineBone);
        m_tricks = new IPlayerScoreTrick[] { new PlayerScoreTrickSlide(this) };
    }

    void Update()
    {
        m_frameRotY = 0f;
        m_isAccelerating = false;
        if (isRiding())
        {
            // Turning right is positive about the up axis. The object itself does not rotate,
            // only the board direction.
            if (PlayerInput.IsRight)
            {
                m_frameRotY = TURN_SPEED * PlayerInput.XAxisABS * Time.deltaTime;
            }
            else if (PlayerInput.IsLeft)
            {
                m_frameRotY = -TURN_SPEED * PlayerInput.XAxisABS * Time.deltaTime;
            }
            m_bordDirection = Quaternion.AngleAxis(m_frameRotY, BordUpVector) * m_bordDirection;
            m_isAccelerating = PlayerInput.IsUp;
        }

        m_modelHandler.OnUpdate();
        foreach (IPlayerScoreTrick trick in m_tricks)
        {
            trick.OnUpdate();
            addScore(trick);
        }
    }

    void FixedUpdate()
    {
        m_isContactThisStep = false;
        Vector3 v = rigidbody.velocity;
        // The ragdoll inherits the velocity from before the step that killed the player.
        m_lastFrameVelocity = v;
        m_lastSlideVLoss = Vector3.zero;

        if (m_state == PlayerState.Ground)
        {
            float along = Vector3.Dot(v, m_bordDirection);
            if (PlayerInput.IsUp && along < MAX_PUSH_SPEED)
            {
                v += m_bordDirection * PUSH_ACCELERATION * Time.fixedDeltaTime;
            }
            if (PlayerInput.IsDown)
            {
                // Brakes toward a stop along the board, never past it.
                float brake = BRAKE_DECELERATION * Time.fixedDeltaTime;
                v -= m_bordDirection * Mathf.Clamp(along, -brake, brake);
            }

            // The grip takes away part of the velocity across the board; less while sliding.
            Vector3 across = Vector3.Cross(BordUpVector, m_bordDirection).normalized;
            float grip = Mathf.Min(1f, (PlayerInput.IsSlide ? SLIDE_GRIP : GRIP) * Time.fixedDeltaTime);
            m_lastSlideVLoss = across * Vector3.Dot(v, across) * grip;
            v -= m_lastSlideVLoss;

            if (PlayerInput.IsJump)
            {
                v.y = JUMP_SPEED;
                m_state = PlayerState.TakeOff;
            }
            rigidbody.velocity = v;
        }
    }

    void OnCollisionEnter(Collision pCollisionInfo)
    {
        onContact();
    }

    void OnCollisionStay(Collision pCollisionInfo)
    {
        onContact();
    }

    void OnCollisionExit(Collision pCollisionInfo)
    {
        if (!m_isContactThisStep && (m_state == PlayerState.Ground || m_state == PlayerState.TakeOff))
        {
            m_state = PlayerState.Air;
        }
    }

    void OnPlayerCollision()
    {
        if (m_state != PlayerState.Dead && m_state != PlayerState.LevelEnd)
        {
            m_state = PlayerState.Dead;
            m_modelHandler.GenerateDeadBody(DeadPlayerPrefab);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Any contact is ground. The first one ends Locked (the drop-in).
    /// </summary>
    private void onContact()
    {
        m_isContactThisStep = true;
        if (m_state != PlayerState.Dead && m_state != PlayerState.LevelEnd)
        {
            m_state = PlayerState.Ground;
        }
    }

    private bool isRiding()
    {
        return m_state != PlayerState.Locked && m_state != PlayerState.Dead && m_state != PlayerState.LevelEnd;
    }

    private void addScore(IPlayerScoreTrick pTrick)
    {
        if (pTrick.Score > 0)
        {
            m_score += pTrick.Score;
            GUILevel.ReportScore(((int)m_score).ToString(), pTrick.Name);
        }
    }
}
