/*
 * Drives the rider model from a PlayerController. The constructor raises the model slightly, snaps
 * the hips hierarchy into a hard-coded riding pose and records the neck and spine rotations that
 * result. OnUpdate, called once per frame by the owner, picks the riding or accelerating pose from
 * IsAccelerating. It then aligns the whole model with the board, adds a smoothed sideways lean
 * taken from the last slide velocity loss, and bends the neck and spine bones from their recorded
 * rotations. Both pose setters write fixed values into bones found by child index, so they depend
 * on the exact child order under the hips, and each ends by re-recording the rotations OnUpdate
 * builds on. GenerateDeadBody spawns a ragdoll prefab and copies over the model's orientation,
 * velocity and bone placement.
 */
using UnityEngine;
/// <summary>
/// Plain class, not a MonoBehaviour, so Unity never calls OnUpdate on its own; the owner has to
/// call it each frame after constructing the handler.
/// </summary>
public class PlayerModelHandler
{
    #region Constants
    /// <summary>
    /// How much should the player tilt.
    /// </summary>
    private const float MODEL_LEAN_SENSIVITY = 2f;
    /// <summary>
    /// Maximum bank/lean for model, in degrees.
    /// </summary>
    private const float MODEL_LEAN_MAX_ANGLE = 30f;
    /// <summary>
    /// Maximum backwards rotation of the neck bone, at most vertical angle.
    /// In degrees.
    /// </summary>
    private const float NECK_FLIP_ROTATION_MAX = 50f;
    /// <summary>
    /// Maximum backwards rotation of the spine bone, at most vertical angle.
    /// In degrees.
    /// </summary>
    private const float SPINE_FLIP_ROTATION_MAX = 50f;
    /// <summary>
    /// How much should the player model be lifted up of the surface.
    /// </summary>
    private const float MODEL_Y_OFFSET = 0.07f;
    /// <summary>
    /// How fast will the model change rotation [euler space].
    /// </summary>
    private const float MODEL_EULER_ROT_SPEED = 24f;
    #endregion

    #region From-Editor setted Vector3 rotating the model to look right.
    /// <summary>
    /// 0, 90, 0; looking in 90 degrees (to the right).
    /// </summary>
    Vector3 MODEL_EULER_ROT_OFFSET = new Vector3(0f, 90f, 0f);
    /// <summary>
    /// These are neck bone transform.rotation returned by Vector3s when the model was correctly setted in editor.
    /// </summary>
    Vector3 NECK_EULER_ROT_OFFSET = new Vector3(42f, 0f, 0f);
    /// <summary>
    /// These are spine bone transform.rotation returned by Vector3s when the model was correctly setted in editor
    /// </summary>
    Vector3 SPINE_EULER_ROT_OFFSET = new Vector3(42f, 0f, 0f);
    #endregion

    #region Original rotations needed for model lean. 
    /// <summary>
    /// Neck bone local rotation captured by refreshConstants right after a pose is written;
    /// OnUpdate multiplies its per-frame neck offset onto this stored value rather than onto the
    /// bone's current rotation.
    /// </summary>
    Quaternion NECK_ORIGINAL_ROTATION = Quaternion.identity;
    /// <summary>
    /// Same role as the neck value, for the spine bone.
    /// </summary>
    Quaternion SPINE_ORIGINAL_ROTATION = Quaternion.identity;
    #endregion

    /// <summary>
    /// Current model animation pose. Editor carefuly adjusted fit.
    /// </summary>
    AnimationPose m_currentAnimationPose = AnimationPose.UNDEFINED;

    #region Shared References
    /// <summary>
    /// Player 'class' instance reference.
    /// </summary>
    PlayerController m_playerCtrl;
    /// <summary>
    /// Player model GameObject instance reference.
    /// </summary>
    GameObject m_playerModel;
    /// <summary>
    /// Bone controlling the player neck.
    /// </summary>
    Transform m_playerNeckBone;
    /// <summary>
    /// Bone controlling the upper spine bone.
    /// </summary>
    Transform m_playerSpineBone;
    /// <summary>
    /// Root transform reference for the character's hips.
    /// </summary>
    Transform m_rootTransform;
    #endregion
    /// <summary>
    /// Smoothed lean angle in degrees that is actually added to the model's x Euler offset; each
    /// frame it eases toward the first-stage filtered value.
    /// </summary>
    float m_currEuler = 0f;
    /// <summary>
    /// First-stage filtered lean from the previous frame, blended with the new target before
    /// m_currEuler is eased toward the result.
    /// </summary>
    float m_lastFrameEuler = 0f;
    /// <summary>
    /// Model handling constructor.
    /// </summary>
    /// <param name="p_playerController">Original player instance.</param>
    /// <param name="p_playerModel">Player model GameObject instance.</param>
    /// <param name="p_playerNeckBone">Bone controling neck.</param>
    /// <param name="p_playerSpineBone">Bone controling upper body.</param>
    public PlayerModelHandler(PlayerController p_playerController, GameObject p_playerModel, Transform p_playerNeckBone, Transform p_playerSpineBone)
    {
        // Just assigning to the private variables.
        m_playerCtrl = p_playerController;
        // The model is dereferenced right away by the hips lookup and the position change below,
        // so it must be non-null at construction even though OnUpdate checks it later.
        m_playerModel = p_playerModel;
        // These two bones are the ones OnUpdate rotates each frame and whose posed rotations
        // refreshConstants records.
        m_playerNeckBone = p_playerNeckBone;
        m_playerSpineBone = p_playerSpineBone;
        // Transform.Find without a slash searches only direct children, so the hips must be an
        // immediate child of the model; both pose setters index into this transform's children.
        m_rootTransform = m_playerModel.transform.Find("Male_Hips");

        // We pull the model up a bit so it does not clip with the floor.
        Vector3 v3 = m_playerModel.transform.localPosition;
        // The raise is added to the current local position, so it is relative to the model's
        // parent and stacks another 0.07 for each handler built on the same model.
        v3.y += MODEL_Y_OFFSET;
        m_playerModel.transform.localPosition = v3;

        // We set the default pose to be the riding pose...
        setAnimationPose_RIDE();
        // ... And tell the system to look for new model's constants.
        refreshConstants();
    }

    /// <summary>
    /// Every frame, apply all transformations to ensure the model will be
    /// pointing and leaning the right way.
    /// </summary>
    public void OnUpdate()
    {
        // Don't run if there is no model.
        if (m_playerModel != null)
        {
            // We detect animation changes by watching the player's acceleration.
            if (m_playerCtrl.IsAccelerating)
            {
                // Accelerating switches to the second pose and not accelerating switches back to
                // the riding pose. Both setters end by re-recording neck and spine rotations, so
                // this has to run before the bone rotations below are composed.
                setAnimationPose_BOMB();
            }
            else
            {
                setAnimationPose_RIDE();
            }

            // leanRotOffset is a copy of the (0, 90, 0) struct field, so adding the lean to it
            // never changes the field itself.
            Quaternion quat = Quaternion.identity;
            Vector3 leanRotOffset = MODEL_EULER_ROT_OFFSET;
            // targetEuler stays 0 unless a lean is computed below, and the smoothing then eases
            // the model's lean back toward zero.
            float targetEuler = 0f;
            // A lean is only computed when the state is neither Air nor Riding.
            if (m_playerCtrl.State != PlayerState.Air && m_playerCtrl.State != PlayerState.Riding)
            {
                Vector3 lastSlideVLoss = m_playerCtrl.LastSlideVLoss;
                // Velocity lost to sliding during one fixed step, turned into a rate by dividing
                // by the fixed step; for example, a loss of 0.1 with fixedDeltaTime 0.02 gives m =
                // 5.
                float m = lastSlideVLoss.magnitude / Time.fixedDeltaTime;
                // For a negligible loss the axis and sign work is skipped and the target stays 0.
                if (m > 1e-5)
                {
                    // Sideways axis perpendicular to the board's direction and up vector; the sign
                    // of the slide loss along it chooses the lean side. If the two vectors are
                    // parallel the normalized cross product is zero, the dot is 0, and Unity's
                    // Mathf.Sign(0) returns 1, so the lean comes out positive.
                    Vector3 fwn = Vector3.Cross(m_playerCtrl.BordDirection, m_playerCtrl.BordUpVector).normalized;
                    // With sensitivity 2, m = 5 gives a target of plus or minus 10 degrees; m = 20
                    // would give 40, which the clamp below cuts to 30.
                    targetEuler = MODEL_LEAN_SENSIVITY * m * Mathf.Sign(Vector3.Dot(m_playerCtrl.LastSlideVLoss, fwn));

                    if (Mathf.Abs(targetEuler) > MODEL_LEAN_MAX_ANGLE)
                    {
                        // Keeps the sign and limits the size to MODEL_LEAN_MAX_ANGLE, so the
                        // target always lies within [-30, 30].
                        targetEuler = (Mathf.Sign(targetEuler) * MODEL_LEAN_MAX_ANGLE);
                    }
                }
            }
            // First blend factor grows with frame time but is capped at 0.3 once deltaTime passes
            // 0.01875 s; at 60 fps (deltaTime about 0.0167) it is about 0.267.
            float t = Mathf.Min(.3f, Time.deltaTime * 16f);
            // Blends last frame's filtered value toward the target; with last 0 and target 10 at
            // 60 fps this gives about 2.67.
            float tempEuler = (m_lastFrameEuler * (1 - t)) + (targetEuler * t);
            // Second easing stage with factor 24 * deltaTime, about 0.4 at 60 fps, so in that
            // example m_currEuler moves from 0 to about 1.07. At a deltaTime of 1/24 s or more the
            // factor clamps to 1 and the lean jumps straight to the filtered value.
            m_currEuler = Mathf.Lerp(m_currEuler, tempEuler, Mathf.Clamp01(MODEL_EULER_ROT_SPEED * Time.deltaTime));
            m_lastFrameEuler = tempEuler;
            // The lean goes into the x component of the fixed offset, giving for example (1.07,
            // 90, 0).
            leanRotOffset.x += m_currEuler;
            quat.eulerAngles = leanRotOffset;
            // The board frame comes first and the offset is multiplied on the right, so the
            // 90-degree turn and the lean act in the board's local axes, not in world axes.
            quat = Quaternion.LookRotation(m_playerCtrl.BordDirection, m_playerCtrl.BordUpVector) * quat;
            // localRotation is overwritten every frame, so nothing from earlier frames builds up
            // except through the smoothed lean values.
            m_playerModel.transform.localRotation = quat;
            // We'll also need to set the neck and spine bones to be rotated
            // correctly. Since they may be not pointing the right way when
            // going up-side-down.
            Quaternion neckEulerRot = Quaternion.identity,
                        bodyEulerRot = Quaternion.identity;

            // We get the rotation offsetting to be if the character flips
            // backwards.
            float neckOffset = -Mathf.Max(0f, -NECK_FLIP_ROTATION_MAX * m_playerCtrl.BordUpVector.y);
            // Like neckOffset above, this is 0 while the board's up vector points upward and grows
            // as up.y goes negative, for example -25 degrees at up.y = -0.5 and -50 when fully
            // upside down at up.y = -1.
            float bodyOffset = -Mathf.Max(0f, -NECK_FLIP_ROTATION_MAX * m_playerCtrl.BordUpVector.y);

            // Now we get euler rotation in triple angle offsets and rotate the
            // bones to look up.
            neckEulerRot.eulerAngles =
                NECK_EULER_ROT_OFFSET *
                Vector3.Dot(m_playerCtrl.BordDirection, m_playerCtrl.Velocity.normalized) +
                new Vector3(0f, neckOffset, 0f);
            // The x part scales the fixed 42-degree offset by how well the board direction matches
            // the travel direction: 42 when moving straight along it, -42 when moving backward, 0
            // when sideways. Unity's normalized gives a zero vector for zero velocity, which also
            // yields 0. The flip offset goes into y.
            bodyEulerRot.eulerAngles =
                SPINE_EULER_ROT_OFFSET *
                Vector3.Dot(m_playerCtrl.BordDirection, m_playerCtrl.Velocity.normalized) +
                new Vector3(0f, bodyOffset, 0f);
            // Each bone is rebuilt as its recorded posed rotation times this frame's offset,
            // applied in the bone's local frame, instead of rotating whatever rotation it
            // currently has.
            m_playerNeckBone.localRotation = NECK_ORIGINAL_ROTATION * neckEulerRot;
            m_playerSpineBone.localRotation = SPINE_ORIGINAL_ROTATION * bodyEulerRot;
        }
    }


    /// <summary>
    /// Spawns a ragdoll copy of the rider with the live model's board-aligned orientation but
    /// without the lean, placed at the player position, given the player's last-frame velocity and
    /// matched bone by bone to the live model's current pose, then returns the new instance.
    /// </summary>
    public GameObject GenerateDeadBody(GameObject pDeadPlayerPrefab)
    {
        Quaternion quat = Quaternion.identity;
        quat.eulerAngles = MODEL_EULER_ROT_OFFSET;
        // Same construction as in OnUpdate minus the lean term, so the body starts facing the way
        // the live model did.
        quat = Quaternion.LookRotation(m_playerCtrl.BordDirection, m_playerCtrl.BordUpVector) * quat;
        // Instantiate places the copy at the player's world position with that rotation and no
        // parent.
        GameObject go = (GameObject)GameObject.Instantiate(pDeadPlayerPrefab, m_playerCtrl.Position, quat);
        // GetComponentsInChildren also includes the root object; every rigidbody found gets the
        // same velocity, so the whole ragdoll carries the player's momentum.
        Rigidbody[] rigidbodies = go.GetComponentsInChildren<Rigidbody>();


        for (int i = 0; i < rigidbodies.Length; i++)
        {
            rigidbodies[i].velocity = m_playerCtrl.LastFrameVelocity;
        }

        // Both arrays include their root transforms. For each ragdoll transform, the live model is
        // scanned in order for the first transform with the same name, and its world position and
        // rotation are copied over. Setting i to t.Length ends that scan, so with duplicate names
        // the earliest match in the live model wins, and the cost grows with the product of the
        // two counts.
        var t = m_playerModel.GetComponentsInChildren<Transform>();
        var tr = go.GetComponentsInChildren<Transform>();
        for (int j = 0; j < tr.Length; j++)
        {
            for (int i = 0; i < t.Length; i++)
            {
                // The instantiated root has no parent, so it keeps the placement given to
                // Instantiate, and any transform whose parent is named Male_Head keeps the
                // prefab's own placement.
                if (tr[j].parent != null)
                {
                    if (tr[j].parent.name != "Male_Head")
                    {
                        if (tr[j].name == t[i].name)
                        {
                            tr[j].position = t[i].position;
                            tr[j].rotation = t[i].rotation;
                            i = t.Length;
                        }
                    }
                }
            }
        }
        // Quality 3 calls the low-quality helper and 2 the medium one; any other value leaves the
        // instance as instantiated.
        if (GUIMainMenu.Quality == 3)
        {
            UtilityGameObject.SetObjectToLowQuallity(go);
        }
        else if(GUIMainMenu.Quality == 2)
        {
            UtilityGameObject.SetObjectToMedQuallity(go);
        }
        return go;
    }

    /// <summary>
    /// Marks which hard-coded pose the setters compare against; it starts at UNDEFINED, so the
    /// first call to either setter never returns early.
    /// </summary>
    private enum AnimationPose
    {
        UNDEFINED,
        RIDE,
        BOMB
    }
    /// <summary>
    /// A 'refreshConstants' function asks for the constants to change
    /// accordingly to instanciated model animation pose.
    /// </summary>
    private void refreshConstants()
    {
        // Records the bones' local rotations as they stand now; it is called after a pose is
        // written so OnUpdate's neck and spine offsets build on that pose.
        NECK_ORIGINAL_ROTATION = m_playerNeckBone.localRotation;
        SPINE_ORIGINAL_ROTATION = m_playerSpineBone.localRotation;
    }
    // After using the Unity's hierarchical system and the prefab functions, we have
    // some "monkey jobs" to do to completely setup the player's animation.
    private void setAnimationPose_RIDE()
    {
        // We don't want to re-do the same operations, so.
        if (m_currentAnimationPose == AnimationPose.RIDE)
            return;

        // From the root down to all the relevant bones, outter bones controlling ...

        /////////////////////////////////////////////////////////////

        m_rootTransform.localPosition = new Vector3(0.0001163483f, 0.4965744f, -0.06249046f);
        // Both setters write the same root Euler angles; only the root local position differs
        // between the two poses.
        m_rootTransform.localEulerAngles = new Vector3(0f, 0f, 270f);

        // Children are found by index, so each setter needs the hips to have at least three
        // children in this order: 0 and 1 start the chains held in the left and right hip
        // variables, 2 the chain continued below. A missing index makes GetChild throw.
        Transform leftHipEulered = m_rootTransform.GetChild(0);
        leftHipEulered.localPosition = new Vector3(-0.0519638f, -0.08099176f, -0.1019573f);
        // Euler angles here are local to the parent bone; Unity stores the equivalent rotation, so
        // negative angles or angles above 360 used elsewhere act as their wrapped equivalents.
        leftHipEulered.localEulerAngles = new Vector3(61.37131f, 238.396f, 98.26143f);

        Transform leftHipToKnee = leftHipEulered.GetChild(0);
        leftHipToKnee.localPosition = new Vector3(-0.3599291f, -0.06170914f, 0.000008564442f);
        leftHipToKnee.localEulerAngles = new Vector3(0.0000351239f, -0.0000120264f, 292.7144f);

        Transform leftKneeToFoot = leftHipToKnee.GetChild(0);
        leftKneeToFoot.localPosition = new Vector3(-0.3069766f, 0.003254587f, 0.006858371f);
        leftKneeToFoot.localEulerAngles = new Vector3(4.699692f, 342.3479f, 89.76962f);

        Transform leftToe = leftKneeToFoot.GetChild(0);
        // The toe values are identical in both setters.
        leftToe.localPosition = new Vector3(-0.1731402f, -1.374632E-06f, 4.470348E-08f);
        leftToe.localEulerAngles = new Vector3( 0.0000592632f, 0f, 24.36621f );

        /////////////////////////////////////////////////////////////

        Transform rightHipEulered = m_rootTransform.GetChild(1);
        rightHipEulered.localPosition = new Vector3(-0.05222322f, 0.03781128f, -0.03040886f);
        rightHipEulered.localEulerAngles = new Vector3(299.3745f, 226.8012f, 276.6174f);

        Transform rightHipToKnee = rightHipEulered.GetChild(0);
        rightHipToKnee.localPosition = new Vector3(-0.3169411f, 0.06002069f, -0.000003310794f);
        rightHipToKnee.localEulerAngles = new Vector3(0 ,0, 72.82551f);

        Transform rightKneeToFoot = rightHipToKnee.GetChild(0);
        rightKneeToFoot.localPosition = new Vector3(-0.3174539f, -0.002406064f, 0.006671557f);
        rightKneeToFoot.localEulerAngles = new Vector3(353.5867f, 345.1352f, 263.2332f);

        Transform rightToe = rightKneeToFoot.GetChild(0);
        rightToe.localPosition = new Vector3(-0.1731401f, 0.000001363456f, -0.000000007450581f);
        rightToe.localEulerAngles = new Vector3(-0.0000599859f, 0, 335.6338f);

        /////////////////////////////////////////////////////////////

        Transform wAssM = m_rootTransform.GetChild(2);
        wAssM.localPosition = new Vector3(-0.05744934f, -0.01450349f, -0.0781765f);
        wAssM.localEulerAngles = new Vector3(3.640737f, 23.18888f, 359.2206f);

        /////////////////////////////////////////////////////////////

        Transform wAss = wAssM.GetChild(0);
        wAss.localPosition = new Vector3(-0.1276673f, 3.637979E-11f, -1.490116E-08f);
        wAss.localEulerAngles = new Vector3(0f, 359.1924f, 0f);

        // wLumbar needs at least three children: index 0 continues toward wSpine2, 1 leads to
        // wRibss, 2 to RightLatShoulder.
        Transform wLumbar = wAss.GetChild(0);
        wLumbar.localPosition = new Vector3(-0.1149184f, 0.00000000002910383f, 0f);
        wLumbar.localEulerAngles = new Vector3(0f, 358.778f, 0f);

        Transform wSpine = wLumbar.GetChild(0);
        wSpine.localPosition = new Vector3(-0.1655487f, -0.02998226f, 0.1070656f);
        wSpine.localEulerAngles = new Vector3(25.73686f, 349.4267f, 71.10576f);

        Transform wSpine1 = wSpine.GetChild(0);
        wSpine1.localPosition = new Vector3(-0.1855884f, -0.02112725f, 0.005035155f);
        wSpine1.localEulerAngles = new Vector3(359.4897f, 24.65323f, 61.10508f);

        Transform wRibs = wSpine1.GetChild(0);
        wRibs.localPosition = new Vector3(-0.2090088f, 0.003687689f, -0.03085312f);
        wRibs.localEulerAngles = new Vector3(359.9843f, 85.77341f, 26.40867f);

        Transform wSpine2 = wRibs.GetChild(0);
        wSpine2.localPosition = new Vector3(-0.2662444f, 0f, -0.0000001192093f);
        wSpine2.localEulerAngles = new Vector3(358.4114f, 352.1895f, 349.7687f);

        // wSpine2 must have at least five children, indices 0 through 4, each written in turn
        // below.
        Transform Neck = wSpine2.GetChild(0);
        Neck.localPosition = new Vector3(-0.08181554f, -0.01204133f, 0.02999806f);
        Neck.localEulerAngles = new Vector3(280.2454f, 296.7028f, 70.42023f);

        Transform Neck1 = Neck.GetChild(0);
        Neck1.localPosition = new Vector3(-0.03698981f, -0.00000001490116f, 0f);
        Neck1.localEulerAngles = new Vector3(359.9145f, 356.1723f, 359.2324f);

        Transform LeftShoulder = wSpine2.GetChild(1);
        LeftShoulder.localPosition = new Vector3(-0.08242205f, -0.006685495f, 0.00714761f);
        LeftShoulder.localEulerAngles = new Vector3(279.5247f, 260.2328f, 99.20233f);
        Transform LeftArm = LeftShoulder.GetChild(0);
        LeftArm.localPosition = new Vector3(-0.04062366f, -0.00000001396984f, 2.384186E-07f);
        LeftArm.localEulerAngles = new Vector3(359.7976f, 353.7986f, 359.486f);

        Transform RightShoulder = wSpine2.GetChild(2);
        RightShoulder.localPosition = new Vector3(-0.07006621f, -0.01011074f, -0.03599965f);
        RightShoulder.localEulerAngles = new Vector3(282.179f, 249.4109f, 107.0145f);
        Transform RightArm = RightShoulder.GetChild(0);
        RightArm.localPosition = new Vector3(-0.03542989f, -0.0000000926666f, 0f);
        RightArm.localEulerAngles = new Vector3(359.72f, 355.4114f, 359.4705f);

        Transform LeftHandthumb0 = wSpine2.GetChild(3);
        LeftHandthumb0.localPosition = new Vector3(-0.07574546f, -0.007167697f, -0.01563078f);
        LeftHandthumb0.localEulerAngles = new Vector3(278.2359f, 261.7669f, 98.19352f);

        Transform LeftHandthumb1 = LeftHandthumb0.GetChild(0);
        LeftHandthumb1.localPosition = new Vector3(-0.04465726f, -0.00000004470348f, 0f);
        LeftHandthumb1.localEulerAngles = new Vector3(359.798f, 355.7788f, 359.5053f);

        Transform LeftFingerBase = wSpine2.GetChild(4);
        LeftFingerBase.localPosition = new Vector3(-0.0154092f, -0.0234139f, 0.03159124f);
        LeftFingerBase.localEulerAngles = new Vector3(299.0878f, 356.7689f, 47.75141f);

        Transform LeftFingerBase1 = LeftFingerBase.GetChild(0);
        LeftFingerBase1.localPosition = new Vector3(-0.03487182f, 0.0000001490116f, 0f);
        LeftFingerBase1.localEulerAngles = new Vector3(356.8419f, 356.2955f, 340.9843f);

        Transform LeftHandIndex0 = LeftFingerBase1.GetChild(0);
        LeftHandIndex0.localPosition = new Vector3(-0.02966973f, -0.0000003278255f, 0.0000001788139f);
        LeftHandIndex0.localEulerAngles = new Vector3(351.7755f, 9.602502f, 351.0843f);

        // The wSpinee1 branch and everything under wRibss get exactly the same values in both
        // setters.
        Transform wSpinee1 = wLumbar.GetChild(1);
        wSpinee1.localPosition = new Vector3(-0.2865677f, 0.0000002948223f, 0.02992113f);
        wSpinee1.localEulerAngles = new Vector3(-0.00008648646f, 353.6558f, 0f);

        Transform wRibss = wSpinee1.GetChild(0);
        wRibss.localPosition = new Vector3(-0.105352f, 0.00000000001455192f, 0f);
        wRibss.localEulerAngles = new Vector3(-0.00008206209f, 356.7297f, 0f);

        Transform wSpine2u = wRibss.GetChild(0);
        wSpine2u.localPosition = new Vector3(-0.051983f, -0.06288889f, 0.1294011f);
        wSpine2u.localEulerAngles = new Vector3(74.99981f, 173.2736f, 90.00018f);

        Transform wSpine2u1 = wRibss.GetChild(1);
        wSpine2u1.localPosition = new Vector3(-0.05198312f, 0.06311112f, 0.1294015f);
        wSpine2u1.localEulerAngles = new Vector3(284.9998f, 173.2734f, 270f);

        Transform wSpine2u2 = wRibss.GetChild(2);
        wSpine2u2.localPosition = new Vector3(-0.1233443f, -0.0656805f, 0.1244268f);
        wSpine2u2.localEulerAngles = new Vector3(74.99981f, 173.2736f, 90.00018f);

        Transform wSpine2u3 = wRibss.GetChild(3);
        wSpine2u3.localPosition = new Vector3(-0.1233445f, 0.0659027f, 0.1244272f);
        wSpine2u3.localEulerAngles = new Vector3(284.9998f, 173.2734f, 270f);

        // wRibss must hold at least eleven children, indices 0 through 10.
        Transform LowerBackCoveredByBag0 = wRibss.GetChild(4);
        LowerBackCoveredByBag0.localPosition = new Vector3(-0.08440065f, -0.05317605f, 0.08694199f);
        LowerBackCoveredByBag0.localEulerAngles = new Vector3(270f, 85.20929f, 0f);

        Transform LowerBackCoveredByBag1 = wRibss.GetChild(5);
        LowerBackCoveredByBag1.localPosition = new Vector3(-0.08440065f, -0.05317605f, 0.08694199f);
        LowerBackCoveredByBag1.localEulerAngles = new Vector3(270f, 64.9615f, 0f);

        Transform UpperBackCoveredByBag0 = wRibss.GetChild(6);
        UpperBackCoveredByBag0.localPosition = new Vector3(-0.08440077f, 0.0536589f, 0.08694223f);
        UpperBackCoveredByBag0.localEulerAngles= new Vector3(270f, 64.9615f, 0f);

        Transform UpperBackCoveredByBag1 = wRibss.GetChild(7);
        UpperBackCoveredByBag1.localPosition = new Vector3(-0.08440077f, 0.0536589f, 0.08694223f);
        UpperBackCoveredByBag1.localEulerAngles= new Vector3(270f, 85.20929f, 0f);

        Transform stomachCoveredByBag0 = wRibss.GetChild(8);
        stomachCoveredByBag0.localPosition= new Vector3(-0.01908016f, -0.00011646f, 0.03513908f);
        stomachCoveredByBag0.localEulerAngles= new Vector3(270f, 110.0304f, 0f);

        Transform wSpine2u4 = wRibss.GetChild(9);
        wSpine2u4.localPosition= new Vector3(-0.009841084f, -0.05202982f, 0.1304652f);
        wSpine2u4.localEulerAngles= new Vector3(79.99979f, 173.2735f, 90.00011f);

        Transform wSpine2u5 = wRibss.GetChild(10);
        wSpine2u5.localPosition= new Vector3(-0.009841084f, 0.05225205f, 0.1304656f);
        wSpine2u5.localEulerAngles= new Vector3(279.9998f, 173.2734f, 270f);

        // Third child of wLumbar; the two setters agree down to RightLatShoulder1 and differ from
        // RightHandThumb downward.
        Transform RightLatShoulder = wLumbar.GetChild(2);
        RightLatShoulder.localPosition= new Vector3(-0.1655487f, 0.02978026f, 0.1070657f);
        RightLatShoulder.localEulerAngles= new Vector3(334.2632f, 349.4266f, 288.8942f);

        Transform RightLatShoulder1 = RightLatShoulder.GetChild(0);
        RightLatShoulder1.localPosition= new Vector3(-0.1750684f, -0.0000003576279f, -0.00000001490116f);
        RightLatShoulder1.localEulerAngles= new Vector3(0.5102116f, 24.65324f, 298.8949f);

        Transform RightHandThumb = RightLatShoulder1.GetChild(0);
        RightHandThumb.localPosition= new Vector3(-0.1856897f, -0.04036146f, -0.02374403f);
        RightHandThumb.localEulerAngles= new Vector3(32.32269f, 7.054611f, 300.0829f);

        Transform RightHandThumb1 = RightHandThumb.GetChild(0);
        RightHandThumb1.localPosition= new Vector3(-0.2662443f, 0f, 0.1043081E-06f);
        RightHandThumb1.localEulerAngles= new Vector3(1.588633f, 352.1895f, 10.23131f);

        Transform RightHandThumb2 = RightHandThumb1.GetChild(0);
        RightHandThumb2.localPosition= new Vector3(-0.08181551f, 0.01204133f, 0.02999806f);
        RightHandThumb2.localEulerAngles= new Vector3(79.75455f, 296.7026f, 289.5796f);

        Transform RightHandThumb3 = RightHandThumb2.GetChild(0);
        RightHandThumb3.localPosition= new Vector3(-0.03698975f, 0f, 0f);
        RightHandThumb3.localEulerAngles= new Vector3(0.08550654f, 356.1723f, 0.767619f);

        // RightHandThumb1 needs at least five children, indices 0 to 4; the local variable names
        // play no part in finding bones, only the indices do.
        Transform RightShoulder1 = RightHandThumb1.GetChild(1);
        RightShoulder1.localPosition= new Vector3(-0.08242214f, 0.006685615f, 0.007147608f);
        RightShoulder1.localEulerAngles= new Vector3(80.47527f, 260.2328f, 260.7976f);

        Transform RightHandIndex = RightShoulder1.GetChild(0);
        RightHandIndex.localPosition= new Vector3(-0.04062346f, 0.000000005587935f, 0f);
        RightHandIndex.localEulerAngles= new Vector3(0.2023709f, 353.7986f, 0.5139498f);

        Transform RightHandGlove = RightHandThumb1.GetChild(2);
        RightHandGlove.localPosition= new Vector3(-0.07006618f, 0.01011074f, -0.0359996f);
        RightHandGlove.localEulerAngles= new Vector3(77.82101f, 249.4108f, 252.9854f);

        Transform NeckGlove = RightHandGlove.GetChild(0);
        NeckGlove.localPosition= new Vector3(-0.0354301f, 0.000000001396984f, 0f);
        NeckGlove.localEulerAngles= new Vector3(0.2800091f, 355.4114f, 0.5295367f);

        Transform RightHandThumb4 = RightHandThumb1.GetChild(3);
        RightHandThumb4.localPosition= new Vector3(-0.07574543f, 0.007167697f, -0.01563078f);
        RightHandThumb4.localEulerAngles= new Vector3(81.76409f, 261.7672f, 261.8066f);

        Transform RightHandThumb5 = RightHandThumb4.GetChild(0);
        RightHandThumb5.localPosition= new Vector3(-0.04465714f, -0.000000005587935f, 0f);
        RightHandThumb5.localEulerAngles= new Vector3(0.2019683f, 355.7788f, 0.4947291f);

        // Raket and its two descendants get the same values in both setters.
        Transform Raket = RightHandThumb1.GetChild(4);
        Raket.localPosition= new Vector3(-0.01540938f, 0.02341378f, 0.03159124f);
        Raket.localEulerAngles= new Vector3(60.91214f, 356.7688f, 312.2485f);

        Transform RaketBottom = Raket.GetChild(0);
        RaketBottom.localPosition= new Vector3(-0.03487167f, 0f, 0.00000005960464f);
        RaketBottom.localEulerAngles= new Vector3(3.158022f, 356.2955f, 19.01573f);

        Transform RaketBottom1 = RaketBottom.GetChild(0);
        RaketBottom1.localPosition= new Vector3(-0.02966979f, 0.0000002682209f, 0.00000005960464f);
        RaketBottom1.localEulerAngles= new Vector3(8.224443f, 9.602464f, 8.915687f);

        // Re-records neck and spine rotations from the pose just written, which OnUpdate then uses
        // as the base for its bone offsets.
        refreshConstants();
    }

    /// <summary>
    /// Second hard-coded pose, chosen by OnUpdate while the player accelerates; it walks the same
    /// child indices as the riding setter, so the same hierarchy requirements apply.
    /// </summary>
    private void setAnimationPose_BOMB()
    {
        // Same early-return check as the riding setter, keyed on BOMB.
        if (m_currentAnimationPose == AnimationPose.BOMB)
            return;
        /////////////////////////////////////////////////////////////

        m_rootTransform.localPosition = new Vector3(0.0001163483f, 0.4592679f, -0.1624415f);
        m_rootTransform.localEulerAngles = new Vector3(0f, 0f, 270f);

        Transform leftHipEulered = m_rootTransform.GetChild(0);
        leftHipEulered.localPosition = new Vector3(-0.02763634f, -0.121905f, -0.1034642f);
        leftHipEulered.localEulerAngles = new Vector3(65.98645f, 197.0588f, 77.69342f);

        Transform leftHipToKnee = leftHipEulered.GetChild(0);
        leftHipToKnee.localPosition = new Vector3(-0.4532602f, -0.06638948f, -0.06617809f);
        leftHipToKnee.localEulerAngles = new Vector3(21.09027f, -4.151806f, 260.3718f);

        Transform leftKneeToFoot = leftHipToKnee.GetChild(0);
        leftKneeToFoot.localPosition = new Vector3(-0.337136f, -0.01235147f, 0.03348542f);
        leftKneeToFoot.localEulerAngles = new Vector3(4.168167f, 342.8992f, 107.9977f);

        Transform leftToe = leftKneeToFoot.GetChild(0);
        leftToe.localPosition = new Vector3(-0.1731402f, -1.374632E-06f, 4.470348E-08f);
        leftToe.localEulerAngles = new Vector3(0.0000592632f, 0f, 24.36621f );

        /////////////////////////////////////////////////////////////

        Transform rightHipEulered = m_rootTransform.GetChild(1);
        rightHipEulered.localPosition = new Vector3(-0.0135522f, 0.05392412f, -0.03608108f);
        rightHipEulered.localEulerAngles = new Vector3(297.9494f, 197.4603f, 284.3966f);

        Transform rightHipToKnee = rightHipEulered.GetChild(0);
        rightHipToKnee.localPosition = new Vector3(-0.4247527f, 0.06661678f, -0.06071059f);
        rightHipToKnee.localEulerAngles = new Vector3(-17.88733f, -3.223434f, 106.3335f);

        Transform rightKneeToFoot = rightHipToKnee.GetChild(0);
        rightKneeToFoot.localPosition = new Vector3(-0.3366685f, 0.00242742f, 0.002016369f);
        rightKneeToFoot.localEulerAngles = new Vector3(350.9696f, 339.7307f, 250.5099f);

        Transform rightToe = rightKneeToFoot.GetChild(0);
        rightToe.localPosition = new Vector3(-0.1731401f, 0.000001363456f, -0.000000007450581f);
        rightToe.localEulerAngles = new Vector3(-0.0000599859f, 0, 335.6338f);

        /////////////////////////////////////////////////////////////

        Transform wAssM = m_rootTransform.GetChild(2);
        wAssM.localPosition = new Vector3(-0.06965471f, -0.0145035f, -0.1194938f);
        wAssM.localEulerAngles = new Vector3(3.640737f, 31.25931f, 359.2206f);

        /////////////////////////////////////////////////////////////

        Transform wAss = wAssM.GetChild(0);
        wAss.localPosition = new Vector3(-0.1175701f, -0.0007241292f, -0.01353798f);
        // 366.1167 here and 371.8983 below lie past 360; Unity treats them as 6.1167 and 11.8983.
        wAss.localEulerAngles = new Vector3(-0.07366943f, 366.1167f, -0.4442139f);

        Transform wLumbar = wAss.GetChild(0);
        wLumbar.localPosition = new Vector3(-0.13765f, -0.001438243f, -0.01747596f);
        wLumbar.localEulerAngles = new Vector3(-0.1117554f, 371.8983f, -0.8444824f);

        Transform wSpine = wLumbar.GetChild(0);
        wSpine.localPosition = new Vector3(-0.1976854f, -0.03055244f, 0.1061026f);
        wSpine.localEulerAngles = new Vector3(26.47316f, 329.8514f, 72.3006f);

        Transform wSpine1 = wSpine.GetChild(0);
        wSpine1.localPosition = new Vector3(-0.1690089f, 0.003721609f, 0.0486539f);
        wSpine1.localEulerAngles = new Vector3(373.6563f, 29.17145f, 60.14904f);

        // wRibs and wSpine2 take the same values as in the riding pose; the neck, shoulder and
        // hand children below them differ.
        Transform wRibs = wSpine1.GetChild(0);
        wRibs.localPosition = new Vector3(-0.2090088f, 0.003687689f, -0.03085312f);
        wRibs.localEulerAngles = new Vector3(359.9843f, 85.77341f, 26.40867f);

        Transform wSpine2 = wRibs.GetChild(0);
        wSpine2.localPosition = new Vector3(-0.2662444f, 0f, -0.0000001192093f);
        wSpine2.localEulerAngles = new Vector3(358.4114f, 352.1895f, 349.7687f);

        Transform Neck = wSpine2.GetChild(0);
        Neck.localPosition = new Vector3(-0.08471072f, -0.02391786f, 0.02806462f);
        Neck.localEulerAngles = new Vector3(349.7911f, 254.5461f, 112.0302f);

        Transform Neck1 = Neck.GetChild(0);
        Neck1.localPosition = new Vector3(-0.04285496f, 0.002915735f, 0.008796427f);
        Neck1.localEulerAngles = new Vector3(344.2168f, 244.2109f, 394.1169f);

        Transform LeftShoulder = wSpine2.GetChild(1);
        LeftShoulder.localPosition = new Vector3(-0.08308464f, -0.0290655f, 0.005214478f);
        LeftShoulder.localEulerAngles = new Vector3(351.6835f, 248.5672f, 105.8112f);
        Transform LeftArm = LeftShoulder.GetChild(0);
        LeftArm.localPosition = new Vector3(-0.03625961f, -0.000742438f, -0.007951898f);
        LeftArm.localEulerAngles = new Vector3(342.665f, 241.2777f, 380.1033f);

        Transform RightShoulder = wSpine2.GetChild(2);
        RightShoulder.localPosition = new Vector3(-0.06298643f, -0.03060332f, -0.03503861f);
        RightShoulder.localEulerAngles = new Vector3(354.3758f, 246.5838f, 103.232f);
        Transform RightArm = RightShoulder.GetChild(0);
        RightArm.localPosition = new Vector3(-0.02832153f, -0.002267274f, 0.006419972f);
        RightArm.localEulerAngles = new Vector3(341.3282f, 243.1407f, 374.1758f);

        Transform LeftHandthumb0 = wSpine2.GetChild(3);
        LeftHandthumb0.localPosition = new Vector3(-0.07358285f, -0.02933358f, -0.01654503f);
        LeftHandthumb0.localEulerAngles = new Vector3(350.3751f, 248.6378f, 106.3073f);

        Transform LeftHandthumb1 = LeftHandthumb0.GetChild(0);
        LeftHandthumb1.localPosition = new Vector3(-0.03383519f, -0.002568212f, -0.009603338f);
        LeftHandthumb1.localEulerAngles = new Vector3(341.7238f, 243.1784f, 380.2266f);

        Transform LeftFingerBase = wSpine2.GetChild(4);
        LeftFingerBase.localPosition = new Vector3(-0.0499294f, 0.03364204f, 0.02358762f);
        LeftFingerBase.localEulerAngles = new Vector3(338.0307f, 278.0807f, 140.5016f);

        // LeftFingerBase1, LeftHandIndex0 and the whole wSpinee1 branch repeat the riding values.
        Transform LeftFingerBase1 = LeftFingerBase.GetChild(0);
        LeftFingerBase1.localPosition = new Vector3(-0.03487182f, 0.0000001490116f, 0f);
        LeftFingerBase1.localEulerAngles = new Vector3(356.8419f, 356.2955f, 340.9843f);

        Transform LeftHandIndex0 = LeftFingerBase1.GetChild(0);
        LeftHandIndex0.localPosition = new Vector3(-0.02966973f, -0.0000003278255f, 0.0000001788139f);
        LeftHandIndex0.localEulerAngles = new Vector3(351.7755f, 9.602502f, 351.0843f);

        Transform wSpinee1 = wLumbar.GetChild(1);
        wSpinee1.localPosition = new Vector3(-0.2865677f, 0.0000002948223f, 0.02992113f);
        wSpinee1.localEulerAngles = new Vector3(-0.00008648646f, 353.6558f, 0f);

        Transform wRibss = wSpinee1.GetChild(0);
        wRibss.localPosition = new Vector3(-0.105352f, 0.00000000001455192f, 0f);
        wRibss.localEulerAngles = new Vector3(-0.00008206209f, 356.7297f, 0f);

        Transform wSpine2u = wRibss.GetChild(0);
        wSpine2u.localPosition = new Vector3(-0.051983f, -0.06288889f, 0.1294011f);
        wSpine2u.localEulerAngles = new Vector3(74.99981f, 173.2736f, 90.00018f);

        Transform wSpine2u1 = wRibss.GetChild(1);
        wSpine2u1.localPosition = new Vector3(-0.05198312f, 0.06311112f, 0.1294015f);
        wSpine2u1.localEulerAngles = new Vector3(284.9998f, 173.2734f, 270f);

        Transform wSpine2u2 = wRibss.GetChild(2);
        wSpine2u2.localPosition = new Vector3(-0.1233443f, -0.0656805f, 0.1244268f);
        wSpine2u2.localEulerAngles = new Vector3(74.99981f, 173.2736f, 90.00018f);

        Transform wSpine2u3 = wRibss.GetChild(3);
        wSpine2u3.localPosition = new Vector3(-0.1233445f, 0.0659027f, 0.1244272f);
        wSpine2u3.localEulerAngles = new Vector3(284.9998f, 173.2734f, 270f);

        Transform LowerBackCoveredByBag0 = wRibss.GetChild(4);
        LowerBackCoveredByBag0.localPosition = new Vector3(-0.08440065f, -0.05317605f, 0.08694199f);
        LowerBackCoveredByBag0.localEulerAngles = new Vector3(270f, 85.20929f, 0f);

        Transform LowerBackCoveredByBag1 = wRibss.GetChild(5);
        LowerBackCoveredByBag1.localPosition = new Vector3(-0.08440065f, -0.05317605f, 0.08694199f);
        LowerBackCoveredByBag1.localEulerAngles = new Vector3(270f, 64.9615f, 0f);

        Transform UpperBackCoveredByBag0 = wRibss.GetChild(6);
        UpperBackCoveredByBag0.localPosition = new Vector3(-0.08440077f, 0.0536589f, 0.08694223f);
        UpperBackCoveredByBag0.localEulerAngles= new Vector3(270f, 64.9615f, 0f);

        Transform UpperBackCoveredByBag1 = wRibss.GetChild(7);
        UpperBackCoveredByBag1.localPosition = new Vector3(-0.08440077f, 0.0536589f, 0.08694223f);
        UpperBackCoveredByBag1.localEulerAngles= new Vector3(270f, 85.20929f, 0f);

        Transform stomachCoveredByBag0 = wRibss.GetChild(8);
        stomachCoveredByBag0.localPosition= new Vector3(-0.01908016f, -0.00011646f, 0.03513908f);
        stomachCoveredByBag0.localEulerAngles= new Vector3(270f, 110.0304f, 0f);

        Transform wSpine2u4 = wRibss.GetChild(9);
        wSpine2u4.localPosition= new Vector3(-0.009841084f, -0.05202982f, 0.1304652f);
        wSpine2u4.localEulerAngles= new Vector3(79.99979f, 173.2735f, 90.00011f);

        Transform wSpine2u5 = wRibss.GetChild(10);
        wSpine2u5.localPosition= new Vector3(-0.009841084f, 0.05225205f, 0.1304656f);
        wSpine2u5.localEulerAngles= new Vector3(279.9998f, 173.2734f, 270f);

        Transform RightLatShoulder = wLumbar.GetChild(2);
        RightLatShoulder.localPosition= new Vector3(-0.1655487f, 0.02978026f, 0.1070657f);
        RightLatShoulder.localEulerAngles= new Vector3(334.2632f, 349.4266f, 288.8942f);

        Transform RightLatShoulder1 = RightLatShoulder.GetChild(0);
        RightLatShoulder1.localPosition= new Vector3(-0.1750684f, -0.0000003576279f, -0.00000001490116f);
        RightLatShoulder1.localEulerAngles= new Vector3(0.5102116f, 24.65324f, 298.8949f);

        // Below RightLatShoulder1 the values differ from the riding pose, except RightHandThumb1
        // and the Raket chain, which repeat it.
        Transform RightHandThumb = RightLatShoulder1.GetChild(0);
        RightHandThumb.localPosition= new Vector3(-0.2169112f, -0.0299884f, -0.01750253f);
        RightHandThumb.localEulerAngles= new Vector3(55.41535f, 46.36594f, 317.4255f);

        Transform RightHandThumb1 = RightHandThumb.GetChild(0);
        RightHandThumb1.localPosition= new Vector3(-0.2662443f, 0f, 0.1043081E-06f);
        RightHandThumb1.localEulerAngles= new Vector3(1.588633f, 352.1895f, 10.23131f);

        Transform RightHandThumb2 = RightHandThumb1.GetChild(0);
        RightHandThumb2.localPosition= new Vector3(-0.1270363f, 0.01157072f, 0.01565193f);
        RightHandThumb2.localEulerAngles= new Vector3(-38.89494f, 243.2026f, 259.334f);

        Transform RightHandThumb3 = RightHandThumb2.GetChild(0);
        RightHandThumb3.localPosition= new Vector3(-0.03972635f, -0.001038115f, 0.004786303f);
        RightHandThumb3.localEulerAngles= new Vector3(16.65071f, 315.6988f, -4.92983f);

        Transform RightShoulder1 = RightHandThumb1.GetChild(1);
        RightShoulder1.localPosition= new Vector3(-0.118304f, 0.01482854f, -0.005899343f);
        RightShoulder1.localEulerAngles= new Vector3(-39.26352f, 235.2315f, 271.546f);

        Transform RightHandIndex = RightShoulder1.GetChild(0);
        RightHandIndex.localPosition= new Vector3(-0.04188805f, -0.0009643021f, -0.003892835f);
        RightHandIndex.localEulerAngles= new Vector3(13.97221f, 312.7287f, 0.1466403f);

        Transform RightHandGlove = RightHandThumb1.GetChild(2);
        RightHandGlove.localPosition= new Vector3(-0.09757756f, 0.002526545f, -0.04391865f);
        RightHandGlove.localEulerAngles= new Vector3(-41.18613f, 231.6615f, 276.6723f);

        Transform NeckGlove = RightHandGlove.GetChild(0);
        NeckGlove.localPosition= new Vector3(-0.0294676f, 0.001711825f, 0.0006810499f);
        NeckGlove.localEulerAngles= new Vector3(13.06951f, 314.3643f, 2.547817f);

        Transform RightHandThumb4 = RightHandThumb1.GetChild(3);
        RightHandThumb4.localPosition= new Vector3(-0.1083949f, 0.008860949f, -0.02663231f);
        RightHandThumb4.localEulerAngles= new Vector3(-38.03399f, 235.8115f, 270.6767f);

        Transform RightHandThumb5 = RightHandThumb4.GetChild(0);
        RightHandThumb5.localPosition= new Vector3(-0.04255497f, -0.0002200085f, -0.006071318f);
        RightHandThumb5.localEulerAngles= new Vector3(14.17173f, 314.8185f, 0.499032f);

        Transform Raket = RightHandThumb1.GetChild(4);
        Raket.localPosition= new Vector3(-0.01540938f, 0.02341378f, 0.03159124f);
        Raket.localEulerAngles= new Vector3(60.91214f, 356.7688f, 312.2485f);

        Transform RaketBottom = Raket.GetChild(0);
        RaketBottom.localPosition= new Vector3(-0.03487167f, 0f, 0.00000005960464f);
        RaketBottom.localEulerAngles= new Vector3(3.158022f, 356.2955f, 19.01573f);

        Transform RaketBottom1 = RaketBottom.GetChild(0);
        RaketBottom1.localPosition= new Vector3(-0.02966979f, 0.0000002682209f, 0.00000005960464f);
        RaketBottom1.localEulerAngles= new Vector3(8.224443f, 9.602464f, 8.915687f);

        // Re-records neck and spine rotations so OnUpdate's bone offsets are based on this pose.
        refreshConstants();
    }
}
