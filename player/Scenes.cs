/*
 * Builds the objects of the three scenes that Engine.Load calls by index: the lasting root with
 * the managers and every UI panel, the main-menu showcase, and the race track with its bikes. Each
 * builder makes plain GameObjects through the small helpers at the end and wires their components
 * into the scripts' public fields. Only the values those scripts read are set. Objects made with a
 * null parent become roots, which the next scene load destroys unless they are kept. Every
 * animation curve is the same straight line.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes, built in code in their plainest form: the objects, texts and curves that the
/// scripts' fields name, with linear curves, short animations and no art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Every animated panel gets 0.3 s, about 9 of the host's 1/30 s frames.
    /// </summary>
    const float AnimationTime = 0.3f;

    public static void Register()
    {
        // The indices are the ones passed to Application.LoadLevel. Program.Start loads 0 first,
        // so the root and UI exist before either of the other scenes.
        Engine.RegisterScene(0, BuildRoot);
        Engine.RegisterScene(1, BuildMainMenu);
        Engine.RegisterScene(2, BuildRace);
    }

    /// <summary>
    /// The root that DontDestroy keeps: the managers and the UI with every panel, MainPanel and the helmet
    /// advisory shown.
    /// </summary>
    static void BuildRoot()
    {
        var root = new GameObject("Game");
        // All managers sit on this one root object, so whatever keeps the root across loads keeps
        // them too.
        root.AddComponent<DontDestroy>();
        root.AddComponent<GameManager>();
        root.AddComponent<FacebookManager>();
        root.AddComponent<InputManager>();
        // SoundManager's music field gets the AudioSource on the same object. AddComponent returns
        // the new component, so both are added in this one line.
        root.AddComponent<SoundManager>().gamePlayMusic = root.AddComponent<AudioSource>();
        // UI is a child of the root and each panel a child of UI. That set of children is what
        // Program.Show walks.
        var ui = Add<UIManager>("UI", root.transform);
        // One curve object is shared by several fields here and below, so changing its keys would
        // change all of them.
        ui.inCurve = ui.outCurve = Curve();

        var main = ui.mainPanel = Add<MainPanel>("MainPanel", ui.transform);
        // Group puts the CanvasGroup on the panel's own object, and its alpha starts at 1.
        main.thisPanel = Group(main);
        main.bikeNameText = Label("BikeName", main);
        main.engineTypeText = Label("EngineType", main);
        main.cyclinderTypeText = Label("CylinderType", main);

        var gameplay = ui.gameplayPanel = Add<GameplayPanel>("GameplayPanel", ui.transform, false);
        gameplay.thisPanel = Group(gameplay);
        gameplay.mobileInputButtons = new List<GameObject> { Make("Accelerate", gameplay.transform), Make("Brake", gameplay.transform) };
        gameplay.lapTimeText = Label("LapTime", gameplay);
        gameplay.bestTimeText = Label("BestTime", gameplay);
        gameplay.speedText = Label("Speed", gameplay);
        gameplay.gearText = Label("Gear", gameplay);
        gameplay.wrongWayIndicator = Label("WrongWay", gameplay, "WRONG WAY");
        // The cast needs a RectTransform, so the object is made with that component type rather
        // than through Make.
        gameplay.speedoMeterTransform = (RectTransform)new GameObject("Speedometer", typeof(RectTransform)).transform;
        gameplay.speedoMeterTransform.parent = gameplay.transform;
        gameplay.leverTransform = Make("Needle", gameplay.speedoMeterTransform).transform;
        gameplay.countDownTransforms = new List<Transform>();
        foreach (var count in new[] { "3", "2", "1", "GO" })
        {
            // All four are named CountDown and kept in the order 3, 2, 1, GO. Alpha 0 hides them
            // from Show until a script raises it.
            var countDown = Label("CountDown", gameplay, count);
            countDown.color = new Color(1, 1, 1, 0);
            gameplay.countDownTransforms.Add(countDown.transform);
        }
        gameplay.countDownBG = new List<Image> { Add<Image>("CountDownBackground", gameplay.transform) };
        gameplay.countDownInCurve = gameplay.countDownOutCurve = gameplay.countDownScaleInCurve = gameplay.countDownScaleOutCurve = Curve();

        var popup = ui.messagePopup = Add<Popup>("Popup", ui.transform, false);
        popup.targetAnimationTransform = popup.transform;
        popup.thisPanel = Group(popup);
        popup.titleText = Label("Title", popup);
        popup.msgText = Label("Message", popup);
        popup.animationTime = AnimationTime;
        popup.inCurve = popup.outCurve = popup.alphaCurve = Curve();

        var pause = ui.pausePanel = Add<PausePanel>("PausePanel", ui.transform, false);
        pause.targetAnimationTransform = pause.transform;
        pause.thisPanel = Group(pause);
        pause.thisPanelAnimator = pause.gameObject.AddComponent<Animator>();
        pause.animationTime = AnimationTime;
        pause.outCurve = pause.alphaCurve = Curve();

        var gameOver = ui.gameOverPanel = Add<GameOverPanel>("GameOverPanel", ui.transform, false);
        gameOver.thisPanel = Group(gameOver);
        gameOver.titleText = Label("Title", gameOver);
        gameOver.lapTimeText = Label("LapTime", gameOver);
        gameOver.bestTimeText = Label("BestTime", gameOver);
        gameOver.fbShareButton = Make("ShareButton", gameOver.transform, false);

        var loader = ui.loader = Add<Loader>("Loader", ui.transform, false);
        loader.thisPanel = Group(loader);
        loader.startPanel = Make("StartPanel", loader.transform);
        loader.endPanel = Make("EndPanel", loader.transform);

        var leaderboard = ui.leaderBoardPanel = Add<LeaderboardPanel>("LeaderboardPanel", ui.transform, false);
        leaderboard.targetAnimationTransform = leaderboard.transform;
        leaderboard.thisPanel = Group(leaderboard);
        leaderboard.animationTime = AnimationTime;
        leaderboard.inCurve = leaderboard.outCurve = leaderboard.alphaCurve = Curve();
        var scores = leaderboard.gameObject.AddComponent<LeaderboardManager>();
        scores.grid = Make("Grid", leaderboard.transform).transform;
        scores.syncButton = Make("SyncButton", leaderboard.transform);
        // The row template sits under an inactive Prefabs object beside UI. It is in the hierarchy
        // but never active there, and it is never among the panels Show prints.
        var row = Add<LeaderboardUserData>("Row", Make("Prefabs", root.transform, false).transform);
        row.rank = Label("Rank", row);
        row.userName = Label("Name", row);
        row.score = Label("Score", row);
        row.userPhoto = Add<Image>("Photo", row.transform);
        scores.leaderboardFieldPrefeb = row.gameObject;

        // Made active, like MainPanel. The label's reference is not kept; its text is only for
        // display.
        var helmet = ui.wearHelmetPopup = Add<WearHelmetPopup>("WearHelmetPopup", ui.transform);
        helmet.targetAnimationTransform = helmet.transform;
        helmet.thisPanel = Group(helmet);
        Label("Message", helmet, "WEAR A HELMET WHEN YOU RIDE");
        helmet.animationTime = AnimationTime;
        helmet.inCurve = helmet.outCurve = helmet.alphaCurve = Curve();

        var help = ui.helpPanel = Add<HelpPanel>("HelpPanel", ui.transform, false);
        help.targetAnimationTransform = help.transform;
        help.thisPanel = Group(help);
        help.standaloneScreen = Make("StandaloneScreen", help.transform, false);
        help.mobileScreen = Make("MobileScreen", help.transform, false);
        Label("Help", help.standaloneScreen.transform, "USE THE ARROW KEYS TO RIDE");
        Label("Help", help.mobileScreen.transform, "HOLD ACCELERATE TO RIDE, TILT THE PHONE TO STEER");
        help.animationTime = AnimationTime;
        help.inCurve = help.outCurve = help.alphaCurve = Curve();

        var registration = ui.registrationPanel = Add<RegistrationPanel>("RegistrationPanel", ui.transform, false);
        registration.targetAnimationTransform = registration.transform;
        registration.thisPanel = Group(registration);
        registration.genderTextTitle = Label("Gender", registration);
        // Each registration field is an InputField child. Program's type command reaches them by
        // field name, for example type RegistrationPanel.city followed by the text.
        registration.name = Field("Name", registration);
        registration.email = Field("Email", registration);
        registration.mobile = Field("Mobile", registration);
        registration.address = Field("Address", registration);
        registration.city = Field("City", registration);
        registration.state = Field("State", registration);
        registration.wantedCity = Field("CityToPlay", registration);
        registration.genderSelectionPanel = Make("GenderSelection", registration.transform, false);
        registration.animationTime = AnimationTime;
        registration.inCurve = registration.outCurve = registration.alphaCurve = Curve();

        var signIn = ui.signInPanel = Add<SignInPanel>("SignInPanel", ui.transform, false);
        signIn.targetAnimationTransform = signIn.transform;
        signIn.thisPanel = Group(signIn);
        signIn.emailInput = Field("Email", signIn);
        signIn.signUpButton = Make("SignUpButton", signIn.transform, false);
        signIn.animationTime = AnimationTime;
        signIn.inCurve = signIn.outCurve = signIn.alphaCurve = Curve();

        var contest = ui.aboutContestPanel = Add<AboutContestPanel>("AboutContestPanel", ui.transform, false);
        contest.targetAnimationTransform = contest.transform;
        contest.thisPanel = Group(contest);
        contest.animationTime = AnimationTime;
        contest.inCurve = contest.outCurve = contest.alphaCurve = Curve();

        var wait = ui.waitLoaderPanel = Add<WaitLoader>("WaitLoader", ui.transform, false);
        wait.thisPanel = Group(wait);
        wait.inCurve = wait.outCurve = Curve();
    }

    /// <summary>
    /// The main menu's showcase: two bikes, the camera that turns to the chosen one and the orbit camera.
    /// </summary>
    static void BuildMainMenu()
    {
        // A root with no parent, so the next scene load destroys the whole showcase. UIBikeCamera
        // holds ShowcaseCamera, which holds the view camera 1 m above it and 4 m behind.
        var bikeCamera = Add<UIBikeCamera>("UIBikeCamera", null);
        bikeCamera.cameraMovementTransform = bikeCamera.transform;
        var showcase = Add<ShowcaseCamera>("ShowcaseCamera", bikeCamera.transform);
        showcase.orbitDamping = 10;
        showcase.clampAngle = 30;
        showcase.idleAngularVelocity = 20;
        showcase.zoomIntensity = 1;
        showcase.viewCamera = Add<Camera>("Camera", showcase.transform);
        showcase.viewCamera.transform.localPosition = new Vector3(0, 1, -4);
        // Orbiting and turning act on different objects. The rotation transform is the showcase,
        // and the movement transform is the UIBikeCamera itself, whose angles Show prints as
        // facing.
        bikeCamera.cameraRotationTransform = showcase.transform;
        bikeCamera.cameraTransform = showcase.viewCamera.transform;
        bikeCamera.rotationDamp360Cam = 2;
        bikeCamera.transitionTime = 0.5f;
        bikeCamera.rotationCurve = bikeCamera.movementCurve = Curve();
        bikeCamera.allBikes = new List<Transform>();
        bikeCamera.bikeFeatures = new List<BikeFeatures>();
        for (int i = 1; i <= 2; i++)
        {
            // Bike1 stands at (-3, 0, 5) and Bike2 at (3, 0, 5). Features are matched to bikes by
            // index in allBikes, so both lists must keep the same length and order.
            var bike = Make("Bike" + i, null).transform;
            bike.position = new Vector3(i == 1 ? -3 : 3, 0, 5);
            bikeCamera.allBikes.Add(bike);
            bikeCamera.bikeFeatures.Add(new BikeFeatures { bikeName = "BIKE " + i, engineType = "ENGINE TYPE " + i, cylinderType = "CYLINDER TYPE " + i });
        }
    }

    /// <summary>
    /// A plain closed track: a circle of 50 m to the right of the start, which a tilt of 0.5 rides round, with
    /// its checkpoints in track order, the finish line at the start and a barrier on the left.
    /// </summary>
    static void BuildRace()
    {
        // The checkpoints (50,0,50), (100,0,0) and (50,0,-50) lie on the circle of radius 50
        // around (50,0,0), which passes through the start at the origin. Each box is 20 x 10 x 20
        // around its point.
        var track = Add<CheckPointsManager>("Track", null);
        track.allCheckPoints = new List<Transform>();
        foreach (var place in new[] { new Vector3(50, 0, 50), new Vector3(100, 0, 0), new Vector3(50, 0, -50) })
            track.allCheckPoints.Add(Trigger("CheckPoint", track.transform, place, new Vector3(20, 10, 20), TrackTrigger.TriggerType.CheckPoint));
        // The finish box spans x -10..10 and z -1..1. The barrier is 10 wide and runs from z -100
        // to 100, centred 30 m left of the start.
        Trigger("FinishLine", track.transform, Vector3.zero, new Vector3(20, 10, 2), TrackTrigger.TriggerType.FinishLine);
        Trigger("Barrier", track.transform, new Vector3(-30, 0, 0), new Vector3(10, 10, 200), TrackTrigger.TriggerType.Barrier);
        Add<TimeManager>("TimeManager", null);

        var spawn = Add<BikeSpawnManager>("BikeSpawnManager", null);
        spawn.viewCam = Add<MotorCamera>("MotorCamera", null);
        spawn.mapLocatorImage = Make("MapLocator", null).transform;
        // Each new Camera becomes Camera.main in the Camera stub's constructor. Here MapCamera,
        // made last, is the main one, as the view camera is in the menu scene.
        spawn.mapViewCamera = Add<Camera>("MapCamera", null).transform;
        spawn.allBikeProperties = new List<BikeSpawnerProperties>();
        for (int i = 1; i <= 2; i++)
        {
            // Both bikes start inactive. Engine.Triggers tests the Rigidbody against the trigger
            // boxes, and the BoxCollider is what OnTriggerEnter is handed.
            var bike = Make("Bike" + i, null, false);
            bike.AddComponent<MotorControl>();
            bike.AddComponent<Rigidbody>();
            bike.AddComponent<BoxCollider>();
            spawn.allBikeProperties.Add(new BikeSpawnerProperties
            {
                bikeObject = bike,
                cameraFollowTransform = Make("CameraFollow", bike.transform).transform,
                playerTarget = Make("Rider", bike.transform).transform,
                animateCamera = Add<Animator>("StartupCamera", bike.transform)
            });
            // Both bikes start at (0,0,2), just past the finish box, which ends at z 1. A freshly
            // spawned bike is therefore not already inside it.
            bike.transform.position = new Vector3(0, 0, 2);
        }
    }

    static Transform Trigger(string name, Transform parent, Vector3 position, Vector3 size, TrackTrigger.TriggerType type)
    {
        // The collider is on its own object, and that object's position is the world position
        // Contains tests against. isTrigger makes Engine.Triggers check the box, and TrackTrigger
        // on the same object receives OnTriggerEnter.
        var box = Add<BoxCollider>(name, parent);
        box.transform.position = position;
        box.size = size;
        box.isTrigger = true;
        box.gameObject.AddComponent<TrackTrigger>().triggerType = type;
        return box.transform;
    }

    static GameObject Make(string name, Transform parent, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.SetActive(active);
        return gameObject;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Component parent, string text = "")
    {
        var label = Add<Text>(name, parent.transform);
        label.text = text;
        return label;
    }

    static InputField Field(string name, Component parent)
    {
        return Add<InputField>(name, parent.transform);
    }

    static CanvasGroup Group(Component panel)
    {
        return panel.gameObject.AddComponent<CanvasGroup>();
    }

    static AnimationCurve Curve()
    {
        // The value equals the time over 0..1, so every animation moves at an even rate.
        return AnimationCurve.Linear(0, 0, 1, 1);
    }
}
