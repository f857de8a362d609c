// The start: this console program does the engine's and the scene's part. It builds the scene of one
// game mode from the real classes, joins them as a saved scene would, runs the frames and turns typed
// lines into keys and menu buttons.
using System;
using System.Threading;
using MathMVP.Auxiliary;
using MathMVP.Data;
using MathMVP.GameModes;
using MathMVP.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MathMVP.Example
{
    /// <summary>
    /// The scene of one game mode, and the typed commands that act on it.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Build keeps these so that Command can reach them; the other objects it makes are held by
        /// the components and listeners that AddComponent puts in Host's list.
        /// </summary>
        public AppSettings Settings;
        public QuestionDatabase QuestionDatabase;
        public BasicMode Mode;
        public Controller Controller;
        public UIManager UIManager;
        public GameUIManager GameUIManager;
        public Text CurrentPlayerName;

        /// <summary>
        /// Builds the scene of FourUp, ThreeUp or OriginalGame, with every field and listener set.
        /// Its components wake in the next Host.Frame.
        /// </summary>
        public static Scene Build(string modeName)
        {
            // Clear disables the components of any earlier scene and drops them with all pending
            // input, so the previous scene's listeners no longer answer the events.
            Host.Clear();
            var scene = new Scene();
            // CreateInstance runs each asset's OnEnable at once, while a component's Awake and
            // OnEnable wait for the next frame, so the assets are ready before any component
            // wakes.
            var settings = scene.Settings = Asset<AppSettings>("Settings");
            var database = scene.QuestionDatabase = Asset<QuestionDatabase>("QuestionDatabase");
            var score = Asset<HighScore>("HighScoreData");
            var onStart = Asset<GameEvent>("OnStart");
            var onTimesUp = Asset<GameEvent>("OnTimesUp");
            var onAnswer = Asset<AnswerGameEvent>("OnAnswer");
            database.OnCurrentQuestionUpdated = Asset<GameEvent>("OnCurrentQuestionUpdated");
            database.OnRunOutOfQuestions = Asset<GameEvent>("OnRunOutOfQuestions");
            score.OnScoreChanged = Asset<GameEvent>("OnScoreChanged");

            // The fields set below are in place before Awake and OnEnable run in the first
            // Host.Frame.
            var controller = scene.Controller = new GameObject("Controller").AddComponent<Controller>();
            controller.OnUpSelected = Asset<GameEvent>("OnUpSelected");
            controller.OnDownSelected = Asset<GameEvent>("OnDownSelected");
            controller.OnLeftSelected = Asset<GameEvent>("OnLeftSelected");
            controller.OnRightSelected = Asset<GameEvent>("OnRightSelected");

            var timeManager = new GameObject("TimeManager").AddComponent<TimeManager>();
            timeManager.Settings = settings;
            timeManager.OnTimesUp = onTimesUp;

            var soundObject = new GameObject("SoundManager");
            var sound = soundObject.AddComponent<SoundManager>();
            sound.Player = soundObject.AddComponent<AudioSource>();
            sound.PositiveSound = new AudioClip { name = "PositiveSound" };
            sound.PositiveSuperFastSound = new AudioClip { name = "PositiveSuperFastSound" };
            sound.NegativeSound = new AudioClip { name = "NegativeSound" };

            var ui = scene.UIManager = new GameObject("UIManager").AddComponent<UIManager>();
            ui.Settings = settings;
            ui.Score = score;
            ui.LenghtDropdown = new GameObject("LenghtDropdown").AddComponent<Dropdown>();
            ui.OstDropdown = new GameObject("OstDropdown").AddComponent<Dropdown>();
            ui.HighScorePlayer = Label("HighScorePlayer");
            ui.HighScore = Label("HighScore");

            var gameObject = new GameObject(modeName);
            // Any other name throws here, and Main does not catch it, so the program stops before
            // a frame runs.
            BasicMode mode = modeName switch
            {
                "FourUp" => gameObject.AddComponent<FourUp>(),
                "ThreeUp" => gameObject.AddComponent<ThreeUp>(),
                "OriginalGame" => gameObject.AddComponent<OriginalGame>(),
                _ => throw new ArgumentException("Unknown game mode: " + modeName)
            };
            scene.Mode = mode;
            mode.Settings = settings;
            mode.QuestionDatabase = database;
            mode.Score = score;
            mode.OnStart = onStart;
            mode.SoundManager = sound;
            mode.DebugDificulty = Label("DebugDificulty");
            mode.CurrentPlayerName = scene.CurrentPlayerName = Label("CurrentPlayerName");
            // The field is looked up on the mode's runtime type (FourUp, ThreeUp or OriginalGame),
            // so it need not be declared on BasicMode.
            mode.GetType().GetField("OnAnswer").SetValue(mode, onAnswer);

            var gameUI = scene.GameUIManager = new GameObject("GameUIManager").AddComponent<GameUIManager>();
            gameUI.QuestionDatabase = database;
            gameUI.SoundManager = sound;
            gameUI.QuestionText = Label("Question");
            gameUI.UpAnswer = Label("UpAnswer");
            gameUI.LeftAnswer = Label("LeftAnswer");
            gameUI.RightAnswer = Label("RightAnswer");
            // For ThreeUp, DownAnswer stays null, which GameUIManager.OnCurrentQuestionUpdated
            // skips when it places the wrong answers.
            if (modeName != "ThreeUp")
                gameUI.DownAnswer = Label("DownAnswer");
            // GameUIManager.Update counts this down by each frame's real deltaTime, so with 20 ms
            // sleeps it ends after about 25 frames, fewer if frames run slower.
            gameUI.AnswerAnimationTime = 0.5f;
            // Call binds by name here in Build, so a misspelt method throws while the scene is
            // built, not when the event fires.
            gameUI.OnQuestionDisplayAnimationFinished = Response(Call(mode, "UIQuestionDisplayAnimationFinished"));
            gameUI.OnAnswerAnimationFinished = Response(Call(mode, "UIAnswerAnimationFinished"));

            // The calls run in the order given: the controller starts, then the timer is reset.
            Listen(onStart, controller.StartController, timeManager.ResetTimer);
            // Time running out and running out of questions end the game the same way: GameEnd,
            // then the controller stops.
            Listen(onTimesUp, Call(mode, "GameEnd"), controller.StopController);
            Listen(database.OnRunOutOfQuestions, Call(mode, "GameEnd"), controller.StopController);
            Listen(controller.OnUpSelected, Call(mode, "UpSelected"));
            Listen(controller.OnLeftSelected, Call(mode, "LeftSelected"));
            Listen(controller.OnRightSelected, Call(mode, "RightSelected"));
            // For ThreeUp the OnDownSelected asset still exists but has no listener, so a down
            // press does nothing.
            if (modeName != "ThreeUp")
                Listen(controller.OnDownSelected, Call(mode, "DownSelected"));
            // GameUIManager then invokes OnQuestionDisplayAnimationFinished, which calls the
            // mode's UIQuestionDisplayAnimationFinished.
            Listen(database.OnCurrentQuestionUpdated, gameUI.OnCurrentQuestionUpdated);
            Listen(score.OnScoreChanged, ui.OnScoreChanged);
            // OnAnswer carries a bool and an int, so it needs its own listener type instead of
            // Listen; gameUI.OnAnswer plays the sound and starts the animation that ends in the
            // mode's UIAnswerAnimationFinished.
            var answerListener = new GameObject("OnAnswerListener").AddComponent<AnswerGameEventListener>();
            answerListener.Event = onAnswer;
            answerListener.Response = new UnityEvent<bool, int>();
            answerListener.Response.AddListener(gameUI.OnAnswer);
            return scene;
        }

        /// <summary>
        /// Handles one typed line: a key name releases that key for the next frame; the other words
        /// are the menu's buttons. What a command throws is logged, as the engine logs a button's.
        /// </summary>
        public void Command(string line)
        {
            // The first word is the command, and the rest stays whole as the argument, so "name
            // Ann Lee" sets the name "Ann Lee"; a blank line gives one empty word.
            var words = line.Trim().Split(' ', 2);
            var argument = words.Length > 1 ? words[1] : "";
            try
            {
                // Commands ignore case, and so do key names, which Enum.Parse reads with
                // ignoreCase set.
                switch (words[0].ToLowerInvariant())
                {
                    case "":
                        break;
                    case "start":
                        QuestionDatabase.LoadFromJson();
                        Call(Mode, "StartGame")();
                        break;
                    case "name":
                        CurrentPlayerName.text = argument;
                        break;
                    case "ost":
                        // The dropdown's value is set before the change handler is called, as a
                        // dropdown holds its new value when its change fires; a non-number throws
                        // FormatException, which is logged.
                        UIManager.OstDropdown.value = int.Parse(argument);
                        UIManager.OnDropboxValueChange("OST");
                        break;
                    case "length":
                        UIManager.LenghtDropdown.value = int.Parse(argument);
                        UIManager.OnDropboxValueChange("GameLenght");
                        break;
                    case "upload-data":
                        UIManager.OnClickUploadData();
                        break;
                    case "upload-settings":
                        UIManager.OnClickUploadSettings();
                        break;
                    case "download":
                        UIManager.OnClickDownloadData();
                        break;
                    case "close":
                        UIManager.OnClickClose();
                        break;
                    default:
                        // A number also parses, for example "0" as UpArrow; an unknown word throws
                        // ArgumentException. The key reads as released only in the next
                        // Host.Frame, which clears ReleasedKeys at its end.
                        Input.ReleaseKey(Enum.Parse<KeyCode>(words[0], true));
                        break;
                }
            }
            catch (Exception e)
            {
                // Only the type and the message are printed, and the input loop goes on with the
                // next line.
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// The asset's OnEnable has already run inside CreateInstance when the name is set, so
        /// OnEnable sees no name.
        /// </summary>
        private static T Asset<T>(string name) where T : ScriptableObject, new()
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// A Text prints its name with each new text, so every output line shows which label
        /// changed, for example "Question: 5 / 2".
        /// </summary>
        private static Text Label(string name)
        {
            return new GameObject(name).AddComponent<Text>();
        }

        /// <summary>
        /// A persistent call: the target's public method of that name.
        /// </summary>
        private static UnityAction Call(object target, string method)
        {
            return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method);
        }

        /// <summary>
        /// The calls run in the order given, since the stub's UnityEvent chains them with +=.
        /// </summary>
        private static UnityEvent Response(params UnityAction[] calls)
        {
            var response = new UnityEvent();
            foreach (var call in calls)
                response.AddListener(call);
            return response;
        }

        /// <summary>
        /// The listener is a component, so, like every component, it wakes in the next Host.Frame.
        /// </summary>
        private static void Listen(GameEvent gameEvent, params UnityAction[] calls)
        {
            var listener = new GameObject(gameEvent.name + "Listener").AddComponent<GameEventListener>();
            listener.Event = gameEvent;
            listener.Response = Response(calls);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Runs the frames on their own thread about every 20 ms, and each typed line between two
        /// frames, until the game quits or the input ends.
        /// </summary>
        public static void Main(string[] args)
        {
            // With no argument, the scene is built for FourUp.
            var scene = Scene.Build(args.Length > 0 ? args[0] : "FourUp");
            // The lock keeps a frame and a command from running at the same time, so each command
            // falls between two frames.
            var frameLock = new object();
            // Application.Quit raises quitting, which sets this flag, and both loops check it.
            var quit = new ManualResetEventSlim();
            Application.quitting += quit.Set;

            new Thread(() =>
            {
                var clock = System.Diagnostics.Stopwatch.StartNew();
                // Each deltaTime is the real time since the previous frame, so it includes the
                // sleep and any wait for the lock.
                var last = clock.Elapsed;
                while (!quit.IsSet)
                {
                    lock (frameLock)
                    {
                        var now = clock.Elapsed;
                        Host.Frame((float)(now - last).TotalSeconds);
                        last = now;
                    }
                    // The sleep is outside the lock, so a waiting command can run between frames.
                    Thread.Sleep(20);
                }
            }) { IsBackground = true }.Start();

            string line;
            // ReadLine blocks, so a quit raised while it waits is noticed only after the next line
            // or the end of input.
            while (!quit.IsSet && (line = Console.ReadLine()) != null)
            {
                lock (frameLock)
                    scene.Command(line);
            }
        }
    }
}
