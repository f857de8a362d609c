/*
 * Drives the scene that Scene.Build makes through text commands and 0.125s frames, then checks UI
 * text, sounds, difficulty, scores and the files in the temporary folder. Start, Answer and Upload
 * wrap the usual command sequences. Key turns a question's answer scheme into a direction key for
 * a right or a wrong answer. Output captures what an action prints. Frames, input and the console
 * are shared static state, so each test sets the input it needs before the command that reads it.
 */
using System;
using System.IO;
using MathMVP.Data;
using MathMVP.Example;
using MathMVP.Managers;
using UnityEngine;
using Xunit;

namespace MathMVP.Tests
{
    /// <summary>
    /// Plays the scene that the example builds, with frames of 0.125s; the answer animation takes 0.5s.
    /// </summary>
    public class GameTests : TempAssets
    {
        /// <summary>
        /// Eight calls make one second of game time, so four calls cover the 0.5s answer animation.
        /// </summary>
        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Host.Frame(0.125f);
        }

        private static Scene Start(string mode, string playerName = "")
        {
            var scene = Scene.Build(mode);
            Frames(1);
            // An empty player name still sends "name " with the separator.
            scene.Command("name " + playerName);
            scene.Command("start");
            return scene;
        }

        /// <summary>
        /// A right answer presses the key of the scheme's direction, checked in the order up, left,
        /// right, then down as the fallback. A wrong answer presses "a" when the answer is up and
        /// "w" otherwise, which is never the right key. For example, a Right scheme gives "d" when
        /// right and "w" when wrong.
        /// </summary>
        private static string Key(Question.AnswerScheme scheme, bool correct)
        {
            if (!correct)
                return scheme.Up ? "a" : "w";
            return scheme.Up ? "w" : scheme.Left ? "a" : scheme.Right ? "d" : "s";
        }

        /// <summary>
        /// Waits, answers, and runs the frames until the answer animation is over.
        /// </summary>
        private static void Answer(Scene scene, bool correct, int framesToWait = 0)
        {
            // The wait counts eighths of a second, so 14 frames is 1.75s before the key is
            // pressed.
            Frames(framesToWait);
            scene.Command(Key(scene.QuestionDatabase.GetQuestion().Scheme, correct));
            Frames(4);
        }

        private static int Level(Scene scene)
        {
            return scene.QuestionDatabase.GetQuestion().Difficulty;
        }

        private static string Sound(Scene scene)
        {
            // Gives null when no clip has been set.
            return scene.Mode.SoundManager.Player.clip?.name;
        }

        /// <summary>
        /// What the action prints, the engine's logged exceptions included.
        /// </summary>
        private static string Output(Action action)
        {
            // The writer is put back in finally, so a throwing action cannot leave later tests
            // writing into this buffer.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        private static void Upload(Scene scene, string command, string csv, params string[] lines)
        {
            File.WriteAllLines(csv, lines);
            // The file path is the dialog's reply on Console.In, so it has to be queued before the
            // command that opens the dialog.
            Console.SetIn(new StringReader(csv));
            scene.Command(command);
        }

        [Fact]
        public void FourUpShowsTheQuestionAndMovesTheLevelByTheAnswer()
        {
            var scene = Start("FourUp");
            var question = scene.QuestionDatabase.GetQuestion();
            var ui = scene.GameUIManager;
            var scheme = question.Scheme;

            Assert.Equal(1, question.Difficulty);
            Assert.Equal(question.QuestionText, ui.QuestionText.text);
            // Finds the answer box with the same order of checks as Key, so it is the box the
            // right key selects.
            var correctText = scheme.Up ? ui.UpAnswer : scheme.Left ? ui.LeftAnswer : scheme.Right ? ui.RightAnswer : ui.DownAnswer;
            Assert.Equal(question.CorrectAnswer.ToString(), correctText.text);

            scene.Command(Key(scheme, true));
            Frames(1);
            Assert.Equal("PositiveSound", Sound(scene));
            // This wrong key is sent one frame into the 0.5s animation. The level after the
            // animation and the positive sound show that it was not counted.
            scene.Command(Key(scheme, false));
            Frames(2);
            Assert.Equal(1, Level(scene));
            // The fourth frame ends the animation, and only then does the level move from 1 to 3
            // for the fast right answer.
            Frames(1);

            Assert.Equal("PositiveSound", Sound(scene));
            Assert.Equal(3, Level(scene));
        }

        [Fact]
        public void TheTimeBandAndCorrectnessGiveTheNextLevel()
        {
            var scene = Start("FourUp");

            // The waits are 1.75s, 2s, 2.25s, 2.5s and 2.625s. They give +1, +1 and 0 for right
            // answers and -1 for the wrong one. The last right answer, at 2.625s, also gives -1,
            // so a slow enough answer lowers the level even when it is right.
            Answer(scene, true, 14);
            Assert.Equal(2, Level(scene));
            Answer(scene, true, 16);
            Assert.Equal(3, Level(scene));
            Answer(scene, true, 18);
            Assert.Equal(3, Level(scene));
            Answer(scene, false, 20);
            Assert.Equal(2, Level(scene));
            Answer(scene, true, 21);
            Assert.Equal(1, Level(scene));
        }

        [Fact]
        public void ThreeUpNeverPutsTheAnswerDownAndAWrongAnswerLowersTheLevelToOne()
        {
            var scene = Start("ThreeUp");
            Assert.Null(scene.GameUIManager.DownAnswer);
            // A fast right answer first lifts the level from 1 to 3.
            Answer(scene, true);

            // Eight wrong answers in a row lower the level by one each time. It stops at 1 from
            // the third answer on.
            for (int level = 3; level > -5; level--)
            {
                Assert.Equal(Math.Max(level, 1), Level(scene));
                Assert.False(scene.QuestionDatabase.GetQuestion().Scheme.Down);
                Answer(scene, false);
                Assert.Equal("NegativeSound", Sound(scene));
            }
        }

        [Fact]
        public void OriginalGameRaisesTheCurrentScoreAfterTheAnswerAnimation()
        {
            var scene = Start("OriginalGame");
            var scheme = scene.QuestionDatabase.GetQuestion().Scheme;

            scene.Command(Key(scheme, true));
            Frames(1);
            scene.Command(Key(scheme, false));
            Frames(2);
            // The score is still 0 three frames into the animation, and the wrong key sent during
            // it is ignored.
            Assert.Equal(0, scene.Settings.CurrentScore_RuntimeValue);
            Frames(1);

            Assert.Equal("PositiveSound", Sound(scene));
            Assert.Equal(3, scene.Settings.CurrentScore_RuntimeValue);
        }

        [Fact]
        public void AtTimeUpThePeakLevelIsSavedUnderThePlayersNameAndShown()
        {
            var scene = Start("FourUp", "Ann");
            var ui = scene.UIManager;
            Assert.Equal("Noname", ui.HighScorePlayer.text);
            // The level goes 1 to 3, then 3 to 2. The value saved is the peak of 3, not the final
            // 2.
            Answer(scene, true);
            Answer(scene, false);
            // Sixty seconds of frames run the game clock out.
            Frames(60 * 8);

            Assert.False(scene.Controller.isStarted);
            Assert.Equal("{\"Score\":3,\"Name\":\"Ann\"}", File.ReadAllText(Path.Combine(Folder, "highscore")));
            Assert.Equal("Ann", ui.HighScorePlayer.text);
            Assert.Equal("3", ui.HighScore.text);

            // With no name, the stored and shown name falls back to "Noname", and the better score
            // of 5 (from 1 to 3 to 5) replaces the 3.
            scene.Command("name");
            scene.Command("start");
            Answer(scene, true);
            Answer(scene, true);
            Frames(60 * 8);

            Assert.Equal("Noname", ui.HighScorePlayer.text);
            Assert.Equal("5", ui.HighScore.text);
        }

        [Fact]
        public void RunningOutOfQuestionsEndsTheGameOrKeepsItFromStarting()
        {
            var scene = Scene.Build("FourUp");
            Frames(1);
            var csv = Path.Combine(Folder, "dialog.csv");
            // The uploaded data holds a single question at difficulty 1.
            Upload(scene, "upload-data", csv, "Difficulty,QuestionText,CorrectAnswer,WrongAnswer", "1,6 * 7,42,41,40,24");
            Upload(scene, "upload-settings", csv, "StartingDificultyLevel,2");

            // A starting level of 2 has no question to show, so start leaves the game stopped
            // without printing an exception.
            var output = Output(() => scene.Command("start"));
            Assert.DoesNotContain("Exception", output);
            Assert.False(scene.Controller.isStarted);

            Upload(scene, "upload-settings", csv, "StartingDificultyLevel,1");
            scene.Command("start");
            // Answering the only question ends the game at once, and its level of 3 becomes the
            // high score.
            Answer(scene, true);

            Assert.False(scene.Controller.isStarted);
            Assert.Equal("3", scene.UIManager.HighScore.text);
        }

        [Fact]
        public void AListenerWithNoEventIsDisabledWhenTheSceneUnloads()
        {
            Scene.Build("FourUp");
            // Neither listener has an event assigned. Building the scene again unloads these
            // objects, and that must print nothing.
            new GameObject("Listener").AddComponent<Auxiliary.GameEventListener>();
            new GameObject("AnswerListener").AddComponent<Auxiliary.AnswerGameEventListener>();
            Frames(1);

            Assert.DoesNotContain("Exception", Output(() => Scene.Build("FourUp")));
        }

        [Fact]
        public void TheMenuDropdownsSetTheAnswerTimeAndTheNextGamesLength()
        {
            var scene = Scene.Build("FourUp");
            Frames(1);

            // Menu option 2 gives an optimum solve time of 2.25s, and length option 1 gives 120s.
            scene.Command("ost 2");
            scene.Command("length 1");
            scene.Command("start");
            // One frame before the 960th, the game is still running. The next frame ends it.
            Frames(120 * 8 - 1);
            Assert.True(scene.Controller.isStarted);
            Frames(1);

            Assert.False(scene.Controller.isStarted);
            Assert.Equal(2.25f, scene.Settings.OptimumSolveTime_RuntimeValue);
            Assert.Equal(120, scene.Settings.GameLenght_RuntimeValue);
        }

        [Fact]
        public void TheMenuButtonsGoThroughTheDialogToTheCsvFiles()
        {
            var scene = Scene.Build("FourUp");
            Frames(1);
            var csv = Path.Combine(Folder, "dialog.csv");
            var questionsFile = Path.Combine(Folder, "questions");

            Console.SetIn(new StringReader(csv));
            scene.Command("download");
            // Download writes 101 lines to the chosen file.
            Assert.Equal(101, File.ReadAllLines(csv).Length);

            Upload(scene, "upload-data", csv, "Difficulty,QuestionText,CorrectAnswer,WrongAnswer", "1,6 * 7,42,41,40,24");
            scene.Command("start");
            Assert.Equal("6 * 7", scene.GameUIManager.QuestionText.text);

            Upload(scene, "upload-settings", csv, "GameLenght,90");
            Assert.Equal(90, scene.Settings.GameLenght_RuntimeValue);

            var saved = File.ReadAllText(questionsFile);
            foreach (var command in new[] { "upload-data", "upload-settings", "download" })
            {
                // An empty reply stands for a cancelled dialog. None of the three commands may
                // change the questions file or the single loaded question.
                Console.SetIn(new StringReader(""));
                scene.Command(command);
            }
            Assert.Equal(saved, File.ReadAllText(questionsFile));
            Assert.Single(scene.Settings.LoadedQuestions);

            bool quit = false;
            Action onQuit = () => quit = true;
            // The handler is removed again so that it does not outlive this test.
            Application.quitting += onQuit;
            scene.Command("close");
            Application.quitting -= onQuit;
            Assert.True(quit);
        }

        [Fact]
        public void TheControllerPrefersUpAndNeedsAStickPastSevenTenths()
        {
            var scene = Start("FourUp");
            var player = scene.Mode.SoundManager.Player;
            scene.QuestionDatabase.GetQuestion().Scheme = new Question.AnswerScheme { Up = true };

            // The Y button is held while "s" is sent for an Up question, and the answer counts as
            // right.
            Input.SetButton("Y", true);
            scene.Command("s");
            Frames(1);
            Assert.Equal("PositiveSound", Sound(scene));
            Input.SetButton("Y", false);
            // These frames finish the 0.5s animation before the scheme changes.
            Frames(3);

            scene.QuestionDatabase.GetQuestion().Scheme = new Question.AnswerScheme { Right = true };
            player.clip = null;
            // An axis value of exactly 0.7 answers nothing, while 0.71 answers Right.
            Input.SetAxis("Horizontal", 0.7f);
            Frames(1);
            Assert.Null(player.clip);
            Input.SetAxis("Horizontal", 0.71f);
            Frames(1);
            Assert.StartsWith("Positive", Sound(scene));
        }
    }
}
