// The host's part: builds the scenes in code, as the engine's scene files would, and starts level 0.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every scene in code: Main registers one builder per level index, and each builder creates
/// the objects and fills the script fields that a scene file would otherwise supply.
/// </summary>
static class Program
{
    /// <summary>
    /// A single mesh instance, built once when the class's statics initialise. Render gives it to
    /// every visible box, so every box draws the same unit cube stretched by its own scale.
    /// </summary>
    static readonly Mesh s_cube = Cube();
    /// <summary>
    /// Prefabs fills these on the first level load and keeps them afterwards. RegisterAsset marks
    /// them as assets, so Scene.Unload skips them between levels and the references stay valid for
    /// every later level.
    /// </summary>
    static GameObject s_deadPlayer, s_deadPedestrian;

    // The player's placeholder skeleton, as PlayerModelHandler's pose setters walk it: "parent: child child>grandchild ...".
    static readonly string[] s_skeleton =
    {
        "Male_Hips: leftHipEulered>leftHipToKnee>leftKneeToFoot>leftToe rightHipEulered>rightHipToKnee>rightKneeToFoot>rightToe wAssM>wAss>wLumbar",
        "wLumbar: wSpine>wSpine1>wRibs>wSpine2 wSpinee1>wRibss RightLatShoulder>RightLatShoulder1>RightHandThumb>RightHandThumb1",
        "wSpine2: Neck>Neck1 LeftShoulder>LeftArm RightShoulder>RightArm LeftHandthumb0>LeftHandthumb1 LeftFingerBase>LeftFingerBase1>LeftHandIndex0",
        "wRibss: wSpine2u wSpine2u1 wSpine2u2 wSpine2u3 LowerBackCoveredByBag0 LowerBackCoveredByBag1 UpperBackCoveredByBag0 UpperBackCoveredByBag1 stomachCoveredByBag0 wSpine2u4 wSpine2u5",
        "RightHandThumb1: RightHandThumb2>RightHandThumb3 RightShoulder1>RightHandIndex RightHandGlove>NeckGlove RightHandThumb4>RightHandThumb5 Raket>RaketBottom>RaketBottom1",
    };

    /// <summary>
    /// LoadLevel here only records level 0 as pending. Host.Run then performs that load and reads
    /// commands from standard input until the input ends or a quit is requested.
    /// </summary>
    static void Main()
    {
        Host.RegisterLevel(0, Menu);
        // Levels 1 to 16 share one builder, so every game level has the same layout. The builders
        // must be registered before LoadLevel, which logs an error and loads nothing for an index
        // that has no builder.
        for (int level = 1; level <= 16; level++) Host.RegisterLevel(level, Level);
        Application.LoadLevel(0);
        Host.Run(System.Console.In);
    }

    static void Menu()
    {
        GameObject cam = MainCamera(new Vector3(0, 1, -10));
        GUIMainMenu menu = cam.AddComponent<GUIMainMenu>();
        menu.SoundButtonClick = Clip("ButtonClick");
        menu.SoundButtonOver = Clip("ButtonOver");
        new GameObject("KongregateAPICreator").AddComponent<KongregateAPICreator>();
        // Kept across loads: made only when not already there.
        if (Object.FindObjectsOfType(typeof(GUIDebug)).Length == 0) new GameObject("GUIDebug").AddComponent<GUIDebug>();
        // The check works because the object made here carries the tag it searches for. If an
        // object with that tag is still in the scene from an earlier load, no second one is made.
        if (GameObject.FindWithTag("KongregateAPI") == null) Obj("KongregateAPI", Vector3.zero, null, "KongregateAPI").AddComponent<KongregateAPI>();
        if (AdsManager.Instance == null) new GameObject("AdsManager").AddComponent<AdsManager>();
    }

    static void Level()
    {
        // This must run before anything below reads s_deadPlayer or s_deadPedestrian. Those
        // references are copied into the controllers as plain field values, so calling Prefabs
        // later would leave them null on the first level.
        Prefabs();
        // Camera with the HUD.
        GameObject cam = MainCamera(new Vector3(0, 3, -7));
        GUILevel hud = cam.AddComponent<GUILevel>();
        hud.SoundButtonClick = Clip("ButtonClick");
        hud.SoundButtonOver = Clip("ButtonOver");
        hud.SoundScore = Clip("Score");
        hud.SoundScoreHard = Clip("ScoreHard");
        hud.SoundSourceScoreHard = cam.AddComponent<AudioSource>();
        Obj("Directional Light", new Vector3(0, 10, 0)).AddComponent<Light>();

        // The player: board box, placeholder model, head trigger.
        GameObject player = Obj("Player", new Vector3(0, 0.5f, 0), null, "Player");
        player.AddComponent<Rigidbody>();
        // The box is 1 high and centred at y 0.5, so its bottom sits at y 0, which is the top face
        // of the Ground box (centre -0.5, height 1).
        player.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 1.6f);
        GameObject model = Obj("PlayerModel", Vector3.zero, player.transform);
        // Bones are keyed by name, so the lookups below need Neck and wSpine2 to appear in
        // s_skeleton. A missing name throws KeyNotFoundException while the level builds.
        Dictionary<string, Transform> bones = Skeleton(model.transform);
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.PlayerModel = model;
        controller.PlayerNeckBone = bones["Neck"];
        controller.PlayerSpineBone = bones["wSpine2"];
        controller.DeadPlayerPrefab = s_deadPlayer;
        // Box sets the world position after parenting. The head trigger therefore sits at y 1.5,
        // one unit above the player's centre, as a 0.4 cube given by its scale.
        Box("Head", new Vector3(0, 1.5f, 0), Vector3.one * 0.4f, player.transform, true).AddComponent<PlayerCollisonReporter>();

        // The way: ground, finish wall straight ahead, water past its edges.
        Render(Box("Ground", new Vector3(0, -0.5f, 55), new Vector3(20, 1, 130)), Mat("Toon/Lighted Outline"));
        GameObject finish = Box("Finish", new Vector3(0, 2, 100), new Vector3(20, 4, 1));
        finish.AddComponent<LevelEndSurface>();
        finish.AddComponent<AudioSource>().clip = Clip("LevelFinished");
        // This is a trigger, not a solid. It is 80 by 170 and centred at y -3 with height 4, so
        // its top is at y -1 and it spans x -40 to 40 and z -30 to 140. Anything that leaves the
        // 20-wide ground (x -10 to 10) drops into it.
        GameObject water = Box("Water", new Vector3(0, -3, 55), new Vector3(80, 4, 170), null, true);
        water.tag = "Water";
        water.AddComponent<DeadlySurface>();
        Render(water, Mat("FX/Water Simple"));
        water.AddComponent<WaterSimple>();

        // A car looping beside the way.
        GameObject car = Box("Car", new Vector3(-6, 0.75f, -5), new Vector3(2, 1.5f, 4));
        Render(car, Mat("Toon/Lighted Outline Color"));
        car.AddComponent<DeadlySurface>();
        // The first waypoint equals the car's start position, and all three keep x -6 and y 0.75.
        // The car therefore stays on one line on the ground's left side, between z -5 and 115.
        car.AddComponent<WaypointRunner>().Waypoints = Waypoints("Waypoints", new Vector3(-6, 0.75f, -5), new Vector3(-6, 0.75f, 55), new Vector3(-6, 0.75f, 115));

        // A pedestrian crossing ahead.
        GameObject pedestrian = Obj("Pedestrian", new Vector3(4, 0.9f, 40));
        pedestrian.AddComponent<PedestrianController>().PedestrianDeadPrefab = s_deadPedestrian;
        WaypointRunner walker = pedestrian.AddComponent<WaypointRunner>();
        walker.Velocity = 1.5f;
        walker.Waypoints = Waypoints("PedestrianWaypoints", new Vector3(4, 0.9f, 40), new Vector3(-4, 0.9f, 40));
        // The pedestrian's collision trigger and animation sit on this child, while the root holds
        // the controller and the waypoint runner. The reporter is handed both the root and the
        // runner explicitly.
        GameObject body = Box("Male_Hips", pedestrian.transform.position, new Vector3(0.6f, 1.8f, 0.4f), pedestrian.transform, true);
        PedestrianCollisionReporter reporter = body.AddComponent<PedestrianCollisionReporter>();
        reporter.PedestrianRoot = pedestrian;
        reporter.WaypointScript = walker;
        body.AddComponent<Animation>();
        body.AddComponent<PedestrianAnimationController>();

        // Snow above the player.
        GameObject snow = Obj("Snow", new Vector3(0, 100, 50));
        snow.AddComponent<ParticleEmitter>();
        snow.AddComponent<SnowParticleSystem>().Player = player.transform;

        // Scenery: combined meshes, static batch, a detail dropped at lower quality.
        Transform combined = Obj("Houses", Vector3.zero).transform;
        combined.gameObject.AddComponent<CombineChildMeshes>();
        Material houses = Mat("Toon/Lighted Outline");
        // A scale of 4 with the centre at y 2 puts each house's bottom at y 0. The tree below,
        // with a height of 6 and its centre at y 3, also rests on the ground top.
        Render(Obj("House1", new Vector3(-14, 2, 20), combined, null, new Vector3(4, 4, 4)), houses);
        Render(Obj("House2", new Vector3(-14, 2, 40), combined, null, new Vector3(4, 4, 4)), houses);
        // This is a separate Material from the houses' one, so setting its colour to green leaves
        // the houses' material untouched. The second argument only gives it a name of its own.
        Material tree = Mat("Toon/Lighted Outline", "Toon/Lighted Outline Green");
        tree.color = Color.green;
        Render(Obj("Tree", new Vector3(-12, 3, 60), combined, null, new Vector3(1, 6, 1)), tree);
        Transform batch = Obj("Rocks", Vector3.zero).transform;
        batch.gameObject.AddComponent<StaticBatchCombine>();
        Render(Obj("Rock1", new Vector3(-11, 0.5f, 80), batch), Mat("Toon/Unlit Outline Color"));
        Render(Obj("Rock2", new Vector3(-11, 0.5f, 90), batch), Mat("VertexLit Simple"));
        GameObject detail = Obj("Bench", new Vector3(-9, 0.25f, 30), null, null, new Vector3(2, 0.5f, 0.5f));
        Render(detail, Mat("Toon/Lighted Outline Color"));
        detail.AddComponent<QualityController>().DESTROY_ON_MOBILE_LOW_QUALITY = true;
    }

    // Prefab assets, made once: registered, their scripts never wake until instantiated.
    static void Prefabs()
    {
        // After the first call the prefabs already exist. Later level loads return here, so the
        // prefabs are neither rebuilt nor registered again.
        if (s_deadPlayer != null) return;
        s_deadPlayer = Obj("DeadPlayer", Vector3.zero, null, "DeadPlayer");
        s_deadPlayer.AddComponent<AudioSource>();
        s_deadPlayer.AddComponent<SlowMotion>();
        GameObject hips = Box("Male_Hips", new Vector3(0, 1, 0), new Vector3(0.4f, 0.6f, 0.4f), s_deadPlayer.transform);
        hips.AddComponent<Rigidbody>();
        hips.AddComponent<PlayerDeadWaterDriftManager>().WaterSplashSounds = Clip("WaterSplash");
        Host.RegisterAsset("Prefabs/DeadPlayer", s_deadPlayer);

        s_deadPedestrian = new GameObject("PedestrianDead");
        s_deadPedestrian.AddComponent<PedestrianDeadSoundManager>().PainSounds = new[] { Clip("Pain") };
        Box("Male_Hips", new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.4f), s_deadPedestrian.transform).AddComponent<Rigidbody>();
        Host.RegisterAsset("Prefabs/PedestrianDead", s_deadPedestrian);

        GameObject splash = new GameObject("WaterSplash");
        ParticleEmitter emitter = splash.AddComponent<ParticleEmitter>();
        emitter.minEmission = 20;
        emitter.maxEmission = 40;
        emitter.localVelocity = new Vector3(0, 4, 0);
        splash.AddComponent<AutoDestructer>().TimeToLive = 3;
        Host.RegisterAsset("Prefabs/WaterSplash", splash);
    }

    /// <summary>
    /// Parent is set before position, so pos is always a world position, even under a moved parent.
    /// Scale, by contrast, is applied as local scale. A null tag leaves the new object's starting
    /// tag unchanged.
    /// </summary>
    static GameObject Obj(string name, Vector3 pos, Transform parent = null, string tag = null, Vector3? scale = null)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        go.transform.parent = parent;
        go.transform.position = pos;
        if (scale.HasValue) go.transform.localScale = scale.Value;
        return go;
    }

    // The camera tagged MainCamera, with its listener and the AudioSource the GUI scripts play through.
    static GameObject MainCamera(Vector3 pos)
    {
        GameObject cam = Obj("Main Camera", pos, null, "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        cam.AddComponent<AudioSource>();
        return cam;
    }

    // A box collider of the given size (the object's scale).
    static GameObject Box(string name, Vector3 pos, Vector3 size, Transform parent = null, bool trigger = false)
    {
        GameObject go = Obj(name, pos, parent, null, size);
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    static GameObject Render(GameObject go, Material mat)
    {
        go.AddComponent<MeshFilter>().sharedMesh = s_cube;
        go.AddComponent<MeshRenderer>().sharedMaterial = mat;
        return go;
    }

    /// <summary>
    /// The material's name defaults to the shader name. Passing a name lets two materials on the
    /// same shader be told apart, as with the green tree.
    /// </summary>
    static Material Mat(string shader, string name = null) { return new Material(Shader.Find(shader)) { name = name ?? shader }; }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>
    /// The parent sits at the origin, so each child's world position equals its local one. The
    /// array keeps the order of the points, so Waypoint0 is the first point passed.
    /// </summary>
    static Transform[] Waypoints(string name, params Vector3[] points)
    {
        Transform list = Obj(name, Vector3.zero).transform;
        list.gameObject.AddComponent<WaypointListGizmo>();
        Transform[] result = new Transform[points.Length];
        for (int i = 0; i < points.Length; i++) result[i] = Obj("Waypoint" + i, points[i], list).transform;
        return result;
    }

    /// <summary>
    /// Every bone is created at its parent's position, so the whole skeleton collapses onto the
    /// model's origin. Each line's parent must come from an earlier line: for example, wLumbar,
    /// used by the second line, is made by the first.
    /// </summary>
    static Dictionary<string, Transform> Skeleton(Transform model)
    {
        Dictionary<string, Transform> bones = new Dictionary<string, Transform>();
        bones["Male_Hips"] = Obj("Male_Hips", model.position, model).transform;
        foreach (string line in s_skeleton)
        {
            string[] parts = line.Split(':');
            foreach (string chain in parts[1].Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                // Each chain restarts from the line's parent, so "a>b c" makes a and c siblings
                // and b a child of a. For example, in "Male_Hips: leftHipEulered>leftHipToKnee",
                // leftHipEulered becomes a child of Male_Hips and leftHipToKnee a child of
                // leftHipEulered.
                Transform parent = bones[parts[0]];
                foreach (string bone in chain.Split('>')) parent = bones[bone] = Obj(bone, parent.position, parent).transform;
            }
        }
        return bones;
    }

    // A unit cube: 8 corners (bit 0 = x, bit 1 = y, bit 2 = z), 12 triangles.
    static Mesh Cube()
    {
        Vector3[] corners = new Vector3[8];
        // Each corner index holds its coordinates in bits. For example, i = 5 (binary 101) gives x
        // 0.5, y -0.5 and z 0.5.
        for (int i = 0; i < 8; i++) corners[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
        // The 36 indices form 12 triangles, two per face. The first pair, 0 2 3 and 0 3 1, uses
        // only corners with bit 2 clear, which is the face at z -0.5.
        return new Mesh
        {
            name = "Cube",
            vertices = corners,
            triangles = new[] { 0, 2, 3, 0, 3, 1, 5, 7, 6, 5, 6, 4, 4, 6, 2, 4, 2, 0, 1, 3, 7, 1, 7, 5, 1, 5, 4, 1, 4, 0, 2, 6, 7, 2, 7, 3 },
        };
    }
}
