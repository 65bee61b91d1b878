// The host's scenes: what the Unity editor's scene files would hold. Each builder makes the scene's
// objects from the project's own components, wires their fields as the inspector would, and makes the
// prefabs. Art and sound are blank placeholders (Resources.Load); the geometry is chosen so that pouring
// across a pot's whole opening fills every detector, while pouring in one spot fills only one.
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Common;
using Assets.Scripts.Game;
using Assets.Scripts.General;
using Assets.Scripts.ScreenManagers;
using Assets.Scripts.Tutorial;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host
{
    internal static class Scenes
    {
        /// <summary>
        /// These are built on the first BuildMain call and kept in static fields, so every later
        /// Main build hands its new VolumeManager the same three mixers.
        /// </summary>
        private static AudioMixer _musicMixer, _popcornMixer, _generalMixer;

        /// <summary>
        /// Pairs each scene name with an index and a builder; Program loads Main by name.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Main", 0, BuildMain);
            Engine.RegisterScene("Game", 1, BuildGame);
            Engine.RegisterScene("Tutorial", 2, BuildTutorial);
        }

        private static void BuildMain()
        {
            // The two menu panels hang under one canvas, and the ScreenManager switches between
            // them.
            MakeCamera();
            var canvas = Ui<RectTransform>("Canvas", null);

            var mainScreen = Panel<MainScreenManager>("MainScreenCanvas", canvas);
            mainScreen.HighScoreText = Label("HighScoreText", mainScreen.transform, "");
            mainScreen.PlayBtn = Btn("PlayBtn", mainScreen.transform, "Play");
            mainScreen.SettingsBtn = Btn("SettingsBtn", mainScreen.transform, "Settings");

            var settings = Panel<SettingsScreenManager>("SettingsCanvas", canvas);
            settings.BackButton = Btn("BackButton", settings.transform, "Back");
            settings.SoundButton = Btn("SoundButton", settings.transform, "");
            settings.MusicButton = Btn("MusicButton", settings.transform, "");
            settings.FacebookPageButton = Btn("FacebookPageButton", settings.transform, "Like us");
            settings.TwitterButton = Btn("TwitterButton", settings.transform, "Follow us");
            settings.RateButton = Btn("RateButton", settings.transform, "Rate");
            settings.ViewTutorialButton = Btn("ViewTutorialButton", settings.transform, "View tutorial");
            // Settings starts inactive, so its buttons cannot be clicked until the Settings button
            // opens it.
            settings.gameObject.SetActive(false);

            var screenManager = Add<ScreenManager>("ScreenManager");
            screenManager.Panels = new List<GameObject> { mainScreen.gameObject, settings.gameObject };
            // Both panels share one ScreenManager, and each holds the other panel's object so it
            // can switch to it.
            mainScreen.ScreenManager = settings.ScreenManager = screenManager;
            mainScreen.SettingsCanvas = settings.gameObject;
            settings.MainScreenCanvas = mainScreen.gameObject;

            if (_musicMixer == null)
            {
                _musicMixer = Mixer("Music", "MusicVolume");
                _popcornMixer = Mixer("PopcornSFX", "PopcornSFXVolume");
                _generalMixer = Mixer("GeneralSFX", "GeneralSFXVolume");
            }
            var volume = Add<VolumeManager>("VolumeManager");
            volume.MusicAudioMixer = _musicMixer;
            volume.PopcornAudioMixer = _popcornMixer;
            volume.GeneralSFXAudioMixer = _generalMixer;

            // The AudioSource is added before Click, whose Awake fetches it. Click keeps itself
            // across scene loads, so the copy made by a later Main build destroys its own object
            // in Awake.
            Sound(Make("Click"), "Click").gameObject.AddComponent<Click>();
            // The launcher is given the message box prefab, which is registered through Asset.
            Add<MessageBoxLauncher>("MessageBoxLauncher").MessageBoxPrefab = MessageBoxPrefab();
            Add<Ad>("Ad");
        }

        private static void BuildGame()
        {
            // Game adds the scoring HUD, the game-over panel and the music to the shared level.
            GameManager game = BuildLevel<GameManager, PotSpawner>();
            // This is the canvas BuildLevel made, reached through WhiteCover, the last child
            // BuildLevel put on it.
            Transform canvas = game.WhiteCover.transform.parent;
            // Both image effects start disabled; the game-over panel gets them through
            // GetComponent below.
            Camera.main.gameObject.AddComponent<Grayscale>().enabled = false;
            Camera.main.gameObject.AddComponent<Fisheye>().enabled = false;
            // Only Game has an unlockable pot, the resizable one; it shares the level's popcorn
            // prefab with the pot in the selection pool.
            game.PotSpawner.UnlockablePots = new List<Pot> { PotPrefab(true, game.PopcornManager.PopcornPrefab) };
            game.HighScoreText.gameObject.AddComponent<Test>();

            // The score counter's Text is added to its own object, so the game-over panel can read
            // that same Text as its ScoreText.
            game.ScoreCounter = Ui<ScoreCounter>("ScoreCounter", canvas);
            game.ScoreCounter.ScoreManager = game.ScoreManager;
            game.ScoreCounter.gameObject.AddComponent<Text>();
            Sound(game.ScoreCounter.gameObject, "Score");

            var multiplier = Ui<ScoreMultiplierCounter>("ScoreMultiplierCounter", canvas);
            multiplier.ScoreManager = game.ScoreManager;
            multiplier.Counter = Label("MultiplierCounter", multiplier.transform, "");
            multiplier.Text = Label("MultiplierText", multiplier.transform, "");
            Sound(multiplier.gameObject, "Multiplier");

            var crossPanel = Ui<CrossPanel>("CrossPanel", canvas);
            crossPanel.LevelEvaluationManager = game.LevelEvaluationManager;
            crossPanel.CanvasGroup = crossPanel.gameObject.AddComponent<CanvasGroup>();
            crossPanel.Crosses = new List<Cross>();
            // Three cross images, Cross1 to Cross3, each get their own AudioSource holding the
            // Cross clip.
            for (int i = 1; i <= 3; i++)
            {
                var cross = Ui<Image>("Cross" + i, crossPanel.transform);
                Sound(cross.gameObject, "Cross");
                crossPanel.Crosses.Add(cross.gameObject.AddComponent<Cross>());
            }

            var meter = Ui<LevelProgressMeter>("StabilityProgress", canvas);
            meter.LevelEvaluationManager = game.LevelEvaluationManager;
            meter.BackgroundImage = Ui<Image>("BackgroundImage", meter.transform);
            meter.ProgressBarImage = Ui<Image>("ProgressBarImage", meter.transform);
            meter.FlashImage = Ui<Image>("FlashImage", meter.transform);
            meter.AudioSource = Sound(meter.gameObject, "Stability");
            // The ProgressBar drives the same image that the meter holds as ProgressBarImage.
            var progressBar = meter.gameObject.AddComponent<ProgressBar>();
            progressBar.foreground = meter.ProgressBarImage;
            Ui<Image>("HoldProgress", canvas).gameObject.AddComponent<HoldProgress>();
            Label("FadeText", canvas, "").gameObject.AddComponent<FadeText>();

            // The hand sits under the canvas and also carries GamePointingHand, which is given the
            // hand and the GameManager.
            PointingHand hand = Hand(canvas);
            var gameHand = hand.gameObject.AddComponent<GamePointingHand>();
            gameHand.PointingHand = hand;
            gameHand.GameManager = game;

            // The game-over panel is wired to the HUD objects, the camera effects and its two
            // clips, and it starts inactive.
            var panel = Ui<GameOverPanel>("GameOverPanel", canvas);
            panel.gameObject.AddComponent<CanvasGroup>();
            panel.Header = Label("Header", panel.transform, "Game Over");
            panel.Footer = Label("Footer", panel.transform, "");
            panel.ScoreText = game.ScoreCounter.GetComponent<Text>();
            panel.Grayscale = Camera.main.GetComponent<Grayscale>();
            panel.Fisheye = Camera.main.GetComponent<Fisheye>();
            // This FlashCover is the panel's own cover, separate from the level's WhiteCover, and
            // its Image starts disabled.
            panel.WhiteCover = Ui<Image>("FlashCover", panel.transform);
            panel.WhiteCover.enabled = false;
            panel.MultiplierText = multiplier.Text.gameObject;
            panel.MultiplierCounter = multiplier.Counter.gameObject;
            panel.StabilityProgress = meter.gameObject;
            panel.CrossPanel = crossPanel.gameObject;
            panel.GameOverAudioClip = Resources.Load<AudioClip>("GameOver");
            panel.HighScoreAudioClip = Resources.Load<AudioClip>("HighScore");
            // This source has no clip; the panel is given the GameOver and HighScore clips
            // separately.
            panel.AudioSource = Sound(panel.gameObject, null);
            panel.gameObject.SetActive(false);
            game.GameOverPanel = panel;

            var ambience = Add<AmbiencePlayer>("AmbiencePlayer");
            ambience.GameManager = game;
            ambience.MusicStartScore = 10;
            ambience.MusicAudioClips = new List<AudioClip> { Resources.Load<AudioClip>("Music1"), Resources.Load<AudioClip>("Music2") };
            ambience.AmbientAudioClip = Resources.Load<AudioClip>("Ambience");
            // Ambience and music get two separate AudioSources on one object; only the ambient one
            // comes from Sound, with no clip.
            ambience.AmbientAudioSource = Sound(ambience.gameObject, null);
            ambience.MusicAudioSource = ambience.gameObject.AddComponent<AudioSource>();
            Add<GameJoltScoreSubmitter>("GameJoltScoreSubmitter");
        }

        private static void BuildTutorial()
        {
            // Tutorial reuses the whole level with the tutorial manager and spawner, then adds its
            // dialogs and tips.
            TutorialGameManager tutorial = BuildLevel<TutorialGameManager, TutorialPotSpawner>();
            Transform canvas = tutorial.WhiteCover.transform.parent;
            // The tutorial keeps the game's buttons and best score out of sight.
            foreach (Component hidden in new Component[] { tutorial.HighScoreText, tutorial.BackBtn, tutorial.DesktopRetryBtn, tutorial.MobileRetryBtn })
                hidden.gameObject.SetActive(false);
            // The tutorial manager uses the same InputManager that BuildLevel gave the
            // PopcornManager.
            tutorial.InputManager = tutorial.PopcornManager.InputManager;

            // Each dialog's startup clip is named after the dialog, so Intro loads the Intro clip.
            tutorial.Intro = Dialog("Intro", canvas, "Welcome to the kitchen! Fill the pot with kernels, then let them pop.");
            tutorial.SuccessfulFill = Dialog("SuccessfulFill", canvas, "Well done! Every mark saw a popcorn and nothing spilled.");
            tutorial.Examples = Dialog("Examples", canvas, "Examples: pour from one side of the pot to the other, and stop before it overflows.");
            tutorial.Outro = Dialog("Outro", canvas, "You are ready. Fill as many pots as you can!");

            // Both the desktop and the mobile press-and-hold labels are built under the tip, and
            // the pointing hand is a child of the tip rather than of the canvas.
            var addKernels = Tip<AddKernelsTutorial>("AddKernels", canvas, "PourPrompt");
            addKernels.PointingHand = Hand(addKernels.transform);
            addKernels.DesktopPressHold = Label("DesktopPressHold", addKernels.transform, "Press and hold on the pot's opening, move across it, release");
            addKernels.MobilePressHold = Label("MobilePressHold", addKernels.transform, "Press and hold, slide across, release");
            addKernels.SpeechBubble = Ui<Image>("SpeechBubble", addKernels.transform);
            addKernels.SpeechBubbleText = Label("SpeechBubbleText", addKernels.SpeechBubble.transform, "");
            addKernels.Character = Ui<Image>("Character", addKernels.transform);
            addKernels.MistakeImage = Ui<Image>("MistakeImage", addKernels.transform);
            addKernels.TutorialGameManager = tutorial;
            addKernels.PopcornManager = tutorial.PopcornManager;
            addKernels.FaultAudioClip = Resources.Load<AudioClip>("Fault");
            tutorial.AddKernels = addKernels;

            var checking = Tip<TutorialTip>("CheckingFill", canvas, "Checking");
            // This label is only shown; unlike the StopAdding label, it is not stored in a field.
            Label("Message", checking.transform, "Let's see if every mark gets a popcorn...");
            tutorial.CheckingFill = checking.gameObject;
            var stop = Tip<StopAddingTip>("StopAdding", canvas, "Stop");
            stop.Text = Label("Message", stop.transform, "Stop adding!");
            tutorial.StopAdding = stop.gameObject;
        }

        /// <summary>What the Game and Tutorial scenes share: camera, managers, table, prefabs and buttons.</summary>
        private static TManager BuildLevel<TManager, TSpawner>() where TManager : GameManager where TSpawner : PotSpawner
        {
            // Callers pass the types their scene needs: GameManager and PotSpawner for Game,
            // TutorialGameManager and TutorialPotSpawner for Tutorial.
            MakeCamera();
            var game = Add<TManager>("GameManager");
            // The kernels pop as the fire goes out, so the detectors have seen them before all have popped.
            game.PopDelay = game.StoveOnDuration;
            // One InputManager serves both the GameManager link and the PopcornManager.
            var input = Add<InputManager>("InputManager");
            input.GameManager = game;

            game.PopcornManager = Add<PopcornManager>("PopcornManager");
            game.PopcornManager.InputManager = input;
            game.PopcornManager.KernelFlowAudioSource = Sound(game.PopcornManager.gameObject, "KernelFlow");
            game.PopcornManager.PlopAudioSource = Sound(game.PopcornManager.gameObject, "Plop");
            // Each level build makes one popcorn prefab and hands it to every pot prefab of that
            // build.
            game.PopcornManager.PopcornPrefab = PopcornPrefab();

            game.LevelEvaluationManager = Add<LevelEvaluationManager>("LevelEvaluationManager");
            // LevelEvaluationManager and ScoreManager share one cover tracker.
            var tracker = Add<PotCoverPosTracker>("PotCoverPosTracker");
            tracker.GameManager = game;
            game.LevelEvaluationManager.PotCoverPosTracker = tracker;
            game.LevelEvaluationManager.PopcornManager = game.PopcornManager;
            game.ScoreManager = Add<ScoreManager>("ScoreManager");
            game.ScoreManager.LevelEvaluationManager = game.LevelEvaluationManager;
            game.ScoreManager.PotCoverPosTracker = tracker;

            game.PotSpawner = Add<TSpawner>("PotSpawner");
            game.PotSpawner.ScoreManager = game.ScoreManager;
            // The selection pool holds the plain pot; the unlockable list starts empty and only
            // Game fills it.
            game.PotSpawner.SelectionPool = new List<Pot> { PotPrefab(false, game.PopcornManager.PopcornPrefab) };
            game.PotSpawner.UnlockablePots = new List<Pot>();
            game.StoveManager = Add<StoveManager>("StoveManager");
            game.StoveManager.StovePrefab = StovePrefab();
            game.BackgroundManager = Add<BackgroundManager>("BackgroundManager");
            game.BackgroundManager.BackgroundPrefab = BackgroundPrefab();
            game.PopcornPopper = Add<PopcornPopper>("PopcornPopper");
            var timeScale = Add<TimeScaleManager>("TimeScaleManager");
            timeScale.PopcornPopper = game.PopcornPopper;
            timeScale.LevelEvaluationManager = game.LevelEvaluationManager;

            // The table has no parent and sits at world y -0.5. Its 100000 by 1 trigger spans y -1
            // to 0 and reaches far past any pot on either side.
            var table = Add<SpillDetector>("Table", null, 0, -0.5f);
            table.tag = "Table";
            var tableCollider = table.gameObject.AddComponent<BoxCollider2D>();
            tableCollider.size = new Vector2(100000, 1);
            tableCollider.isTrigger = true;

            // The canvas is made last; BuildGame and BuildTutorial find it again as WhiteCover's
            // parent.
            var canvas = Ui<RectTransform>("Canvas", null);
            game.HighScoreText = Label("HighScoreText", canvas, "");
            game.BackBtn = Btn("BackBtn", canvas, "Back");
            game.DesktopRetryBtn = Btn("DesktopRetryBtn", canvas, "Retry");
            game.MobileRetryBtn = Btn("MobileRetryBtn", canvas, "Retry");
            game.WhiteCover = Ui<Image>("WhiteCover", canvas);
            return game;
        }

        /// <summary>
        /// A pot 2 x 4 units before scaling: three body sections, a detector line and the opening (the
        /// spawn region) just below the rim, and two covers on the rim.
        /// </summary>
        private static Pot PotPrefab(bool resizable, Popcorn popcornPrefab)
        {
            // The plain and the resizable pot share this layout; only the component type differs,
            // and only the resizable one keeps its sections.
            var root = Make(resizable ? "ResizablePot" : "Pot");
            Pot pot = resizable ? root.AddComponent<ResizablePot>() : root.AddComponent<Pot>();
            root.AddComponent<BoxCollider2D>().size = new Vector2(2, 4);
            // Three 2-wide body sections stack without gaps: bottom from y -2 to -1, middle from
            // -1 to 1 and top from 1 to 2, matching the root's 4-unit box.
            BoxCollider2D top = Section("TopBodySection", root, 1.5f, 1), mid = Section("MidBodySection", root, 0, 2), bottom = Section("BottomBodySection", root, -1.5f, 1);
            if (resizable)
            {
                var resizablePot = (ResizablePot)pot;
                resizablePot.TopBodySection = top;
                resizablePot.MidBodySection = mid;
                resizablePot.BottomBodySection = bottom;
            }

            // The detector line is centred at y 1.2 and measures 1.8 by 0.5, so it spans x -0.9 to
            // 0.9 and y 0.95 to 1.45, inside the 2-wide walls.
            var generator = Add<PopcornDetectorGenerator>("PopcornDetectorGenerator", root.transform, 0, 1.2f);
            generator.PopcornDetectorPrefab = DetectorPrefab();
            var line = generator.gameObject.AddComponent<BoxCollider2D>();
            line.size = new Vector2(1.8f, 0.5f);
            line.isTrigger = true;
            pot.PopcornDetectorGenerators = new List<PopcornDetectorGenerator> { generator };

            // The spawn region runs from y 1.0 to 1.2 and has the detector line's 1.8 width, so a
            // pour from one end of it to the other crosses the whole line.
            var region = Make("SpawnRegion", root.transform, 0, 1.1f).AddComponent<BoxCollider2D>();
            region.tag = "SpawnRegion";
            region.size = new Vector2(1.8f, 0.2f);
            region.isTrigger = true;
            // The spawn point sits at the middle of the region.
            pot.SpawnPoint = Make("SpawnPoint", root.transform, 0, 1.1f).transform;

            // The two covers sit at x -0.75 and 0.75. Their 0.4 by 0.2 boxes span y 2.05 to 2.25,
            // just above the top section's edge at 2, and each has a Rigidbody2D so physics can
            // move it.
            foreach (float x in new[] { -0.75f, 0.75f })
            {
                var cover = Make("PotCover", root.transform, x, 2.15f);
                cover.tag = "PotCover";
                cover.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-0.2f, -0.1f), new Vector2(0.2f, -0.1f), new Vector2(0.2f, 0.1f), new Vector2(-0.2f, 0.1f) };
                cover.AddComponent<Rigidbody2D>();
                cover.AddComponent<AudioSource>();
                cover.AddComponent<PotCover>();
            }
            return Asset(pot);
        }

        private static BoxCollider2D Section(string name, GameObject pot, float y, float height)
        {
            var section = Make(name, pot.transform, 0, y).AddComponent<BoxCollider2D>();
            // All three sections carry the PotBody tag.
            section.tag = "PotBody";
            section.size = new Vector2(2, height);
            return section;
        }

        private static PopcornDetector DetectorPrefab()
        {
            // A detector is a trigger collider plus a child visualizer holding the tick sound and
            // the tick and question sprites.
            var detector = Add<PopcornDetector>("PopcornDetector");
            detector.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            var visualizer = Add<SpriteRenderer>("Visualizer", detector.transform).gameObject;
            Sound(visualizer, "Tick");
            var view = visualizer.AddComponent<PopcornDetectorVisualizer>();
            view.TickSprite = Resources.Load<Sprite>("Tick");
            view.QuestionSprite = Resources.Load<Sprite>("Question");
            return Asset(detector);
        }

        /// <summary>A kernel whose collider is small enough that one spot reaches only one detector.</summary>
        private static Popcorn PopcornPrefab()
        {
            var popcorn = Add<Popcorn>("Popcorn");
            popcorn.tag = "Popcorn";
            popcorn.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.03f, 0.03f);
            popcorn.Rigidbody = popcorn.gameObject.AddComponent<Rigidbody2D>();
            popcorn.UnpoppedPopcorn = Add<SpriteRenderer>("UnpoppedPopcorn", popcorn.transform).gameObject;
            popcorn.PoppedPopcorn = Add<SpriteRenderer>("PoppedPopcorn", popcorn.transform).gameObject;
            // Popped popcorn has two sprites and two colours; Clips below likewise loads numbered
            // pairs.
            popcorn.PopcornSprites = new List<Sprite> { Resources.Load<Sprite>("Popcorn1"), Resources.Load<Sprite>("Popcorn2") };
            popcorn.GiantKernel = Resources.Load<Sprite>("GiantKernel");
            popcorn.PopcornColors = new List<Color> { Color.white, new Color(1f, 0.95f, 0.8f) };

            // Kernel and popcorn hit sounds each get a pair of AudioSources, and the pop sound
            // gets one more: five sources on the popcorn object.
            var kernelHit = popcorn.gameObject.AddComponent<KernelHitAudio>();
            kernelHit.MetalHitSounds = Clips("MetalHit");
            kernelHit.SelfHitSounds = Clips("KernelHit");
            kernelHit.MetalHitAudioSource = popcorn.gameObject.AddComponent<AudioSource>();
            kernelHit.SelfHitAudioSource = popcorn.gameObject.AddComponent<AudioSource>();
            var popcornHit = popcorn.gameObject.AddComponent<PopcornHitAudio>();
            popcornHit.TableHitSounds = Clips("TableHit");
            popcornHit.SelfHitSounds = Clips("PopcornHit");
            popcornHit.TableHitAudioSource = popcorn.gameObject.AddComponent<AudioSource>();
            popcornHit.SelfHitAudioSource = popcorn.gameObject.AddComponent<AudioSource>();
            var pop = popcorn.gameObject.AddComponent<PopcornPopAudio>();
            pop.Popcorn = popcorn;
            pop.PopSounds = Clips("Pop");
            pop.AudioSource = popcorn.gameObject.AddComponent<AudioSource>();
            return Asset(popcorn);
        }

        /// <summary>A stove whose box (the tutorial's touch area) covers the lower part of the screen.</summary>
        private static Stove StovePrefab()
        {
            var stove = Add<Stove>("Stove");
            var area = stove.gameObject.AddComponent<BoxCollider2D>();
            // Offset (0, 2) and size 5.625 by 6 place the box from y -1 to 5 and x -2.8125 to
            // 2.8125, relative to the stove.
            area.offset = new Vector2(0, 2);
            area.size = new Vector2(5.625f, 6);
            // The body sprite sits half a unit below the stove's origin; the gas fire has its own
            // sprite renderer and the Gas sound.
            stove.Body = Add<SpriteRenderer>("Body", stove.transform, 0, -0.5f);
            stove.Body.sprite = Resources.Load<Sprite>("Stove");
            stove.GasFire = Add<GasFire>("GasFire", stove.transform);
            stove.GasFire.SpriteRenderer = stove.GasFire.gameObject.AddComponent<SpriteRenderer>();
            stove.GasFire.AudioSource = Sound(stove.GasFire.gameObject, "Gas");
            return Asset(stove);
        }

        private static BoxCollider2D BackgroundPrefab()
        {
            // Centred at y 4 like the camera, the 8 by 12 box spans x -4 to 4 and y -2 to 10.
            var background = Add<BoxCollider2D>("Background", null, 0, 4);
            background.size = new Vector2(8, 12);
            background.gameObject.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Background");
            return Asset(background);
        }

        private static MessageBox MessageBoxPrefab()
        {
            // The message box has no parent, and its text and both button labels start blank.
            var box = Ui<MessageBox>("MessageBox", null);
            box.text = Label("text", box.transform, "");
            box.leftButton = Btn("leftButton", box.transform, "");
            box.rightButton = Btn("rightButton", box.transform, "");
            return Asset(box);
        }

        private static PointingHand Hand(Transform parent)
        {
            var hand = Ui<PointingHand>("PointingHand", parent);
            hand.HandImage = Ui<Image>("HandImage", hand.transform);
            return hand;
        }

        private static TutorialDialog Dialog(string name, Transform parent, string message)
        {
            var dialog = Tip<TutorialDialog>(name, parent, name);
            Label("Message", dialog.transform, message);
            dialog.CloseButton = Btn("CloseButton", dialog.transform, "OK");
            // The close button gets its own CanvasGroup besides the dialog's.
            dialog.CloseButton.gameObject.AddComponent<CanvasGroup>();
            return dialog;
        }

        private static T Tip<T>(string name, Transform parent, string clip) where T : TutorialTip
        {
            // Every tip starts inactive with its own CanvasGroup, AudioSource and startup clip;
            // while it is inactive, the host's click command cannot find its buttons.
            var tip = Ui<T>(name, parent);
            tip.CanvasGroup = tip.gameObject.AddComponent<CanvasGroup>();
            tip.AudioSource = tip.gameObject.AddComponent<AudioSource>();
            tip.StartupAudioClip = Resources.Load<AudioClip>(clip);
            tip.gameObject.SetActive(false);
            return tip;
        }

        private static void MakeCamera()
        {
            // The MainCamera tag makes Camera.main return this camera; z -10 puts it in front of
            // the objects at z 0, centred at y 4.
            var camera = Add<Camera>("Main Camera", null, 0, 4);
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 4, -10);
            // Each scene gets its own EventSystem with a standalone input module for UI events.
            new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        }

        private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool ui = false)
        {
            // UI objects get a RectTransform when created. The parent is set before localPosition,
            // so the position is relative to the parent, or is the world position when there is
            // none.
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        private static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
        {
            return Make(name, parent, x, y).AddComponent<T>();
        }

        private static T Ui<T>(string name, Transform parent) where T : Component
        {
            GameObject go = Make(name, parent, 0, 0, true);
            // A GameObject holds only one Transform and the RectTransform already exists, so it is
            // fetched rather than added.
            return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
        }

        /// <summary>A menu panel that fades in each time it opens.</summary>
        private static T Panel<T>(string name, Transform parent) where T : Component
        {
            var panel = Ui<T>(name, parent);
            panel.gameObject.AddComponent<CanvasGroup>();
            panel.gameObject.AddComponent<ScreenIntroAnimator>();
            return panel;
        }

        private static Text Label(string name, Transform parent, string text)
        {
            var label = Ui<Text>(name, parent);
            label.text = text;
            return label;
        }

        private static Button Btn(string name, Transform parent, string text)
        {
            var button = Ui<Button>(name, parent);
            // A button is an Image plus a child Text named Label; Program.Show leaves such labels
            // out of the plain texts and prints them with their buttons.
            button.gameObject.AddComponent<Image>();
            Label("Label", button.transform, text);
            return button;
        }

        private static AudioSource Sound(GameObject go, string clip)
        {
            var source = go.AddComponent<AudioSource>();
            // A null clip name leaves the source without a clip.
            source.clip = clip == null ? null : Resources.Load<AudioClip>(clip);
            return source;
        }

        private static List<AudioClip> Clips(string name)
        {
            // Loads a numbered pair: "Pop" gives Pop1 and Pop2.
            return new List<AudioClip> { Resources.Load<AudioClip>(name + "1"), Resources.Load<AudioClip>(name + "2") };
        }

        private static AudioMixer Mixer(string name, string volumeParameter)
        {
            // Each mixer gets its name, and its volume parameter starts at 0.
            var mixer = new AudioMixer { name = name };
            mixer.SetFloat(volumeParameter, 0);
            return mixer;
        }

        private static T Asset<T>(T prefab) where T : Component
        {
            // Registers the object through Engine.MakeAsset and returns the same component, so
            // callers can store it in a field directly.
            Engine.MakeAsset(prefab.gameObject);
            return prefab;
        }
    }
}
