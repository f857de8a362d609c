/*
 * Checks the data assets against the files they keep, in the folder that TempAssets gives as
 * Folder. Questions saved by SaveQuestions and read back by ImportQuestions must match, both in
 * the settings and in a new QuestionDatabase. An imported config must reach the runtime values and
 * persist, HighScore must keep only a strictly higher score, and new settings must start with the
 * values their file holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MathMVP.Auxiliary;
using MathMVP.Data;
using MathMVP.Utils;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace MathMVP.Tests
{
    public class DataTests : TempAssets
    {
        [Fact]
        public void SavedQuestionsImportBackUnchangedIntoTheQuestionsFile()
        {
            var settings = ScriptableObject.CreateInstance<AppSettings>();
            var questions = new List<Question>
            {
                new Question { Difficulty = 1, QuestionText = "5 / 2", CorrectAnswer = 2.5f, WrongAnswer = new[] { 3f, -2.5f, 0.1f } },
                new Question { Difficulty = 2, QuestionText = "7 - 9", CorrectAnswer = -2f, WrongAnswer = new[] { 2f } }
            };
            var csv = Path.Combine(Folder, "questions.csv");

            CSVImporter.SaveQuestions(',', questions, csv);
            // ImportQuestions takes a URI and reads its LocalPath, so the path is passed as a file
            // URI.
            CSVImporter.ImportQuestions(new Uri(csv).AbsoluteUri, ',', settings);

            Assert.Equivalent(questions, settings.LoadedQuestions, true);
            // A new database reads only what was saved, so this checks the questions file, not the
            // list in memory.
            Assert.Equivalent(questions, ScriptableObject.CreateInstance<QuestionDatabase>().LoadedQuestions, true);
        }

        [Fact]
        public void ImportedConfigSetsTheRuntimeValuesAndSkipsUnknownNames()
        {
            var settings = ScriptableObject.CreateInstance<AppSettings>();
            var csv = Path.Combine(Folder, "settings.csv");
            // "Colour" names no setting and is skipped with a warning, and the blank line is
            // dropped before splitting.
            File.WriteAllLines(csv, new[] { "GameLenght,90", "Colour,blue", "", "OSTMargin,0.25", "DificultyLevel3,4" });

            CSVImporter.ImportConfig(new Uri(csv).AbsoluteUri, ',', settings);

            Assert.Equal(90, settings.GameLenght_RuntimeValue);
            Assert.Equal(0.25f, settings.OSTMargin_RuntimeValue);
            Assert.Equal(4, settings.DificultyLevel3_RuntimeValue);
            // OptimumSolveTime is not in the file, so it keeps 2, the value that the last test
            // expects.
            Assert.Equal(2f, settings.OptimumSolveTime_RuntimeValue);
            // A new AppSettings reads 90 as well, so the import was saved.
            Assert.Equal(90, ScriptableObject.CreateInstance<AppSettings>().GameLenght_RuntimeValue);
        }

        [Fact]
        public void OnlyAStrictlyHigherScoreReplacesTheStoredOne()
        {
            var score = ScriptableObject.CreateInstance<HighScore>();
            score.OnScoreChanged = ScriptableObject.CreateInstance<GameEvent>();
            var listener = new GameObject("Listener").AddComponent<GameEventListener>();
            int raised = 0;
            listener.Event = score.OnScoreChanged;
            listener.Response = new UnityEvent();
            listener.Response.AddListener(() => raised++);
            // No Host.Frame runs here, so the listener is registered by hand.
            listener.Register();

            Assert.Equal("Noname", score.GetScoreName());
            Assert.Equal(0, score.GetScoreValues());
            Assert.True(File.Exists(Path.Combine(Folder, "highscore")));

            // Only the first call raises the event: 5 for Bob equals the stored 5, and 4 is lower,
            // so raised ends at 1 and the name stays Ann.
            score.RegisterScore(5, "Ann");
            score.RegisterScore(5, "Bob");
            score.RegisterScore(4, "Bob");

            Assert.Equal(1, raised);
            Assert.Equal("Ann", ScriptableObject.CreateInstance<HighScore>().GetScoreName());
            Assert.Equal(5, score.GetScoreValues());
        }

        [Fact]
        public void TheInitialValuesInTheQuestionsFileBecomeTheRuntimeValues()
        {
            var settings = ScriptableObject.CreateInstance<AppSettings>();

            Assert.Equal(60, settings.GameLenght_RuntimeValue);
            Assert.Equal(2f, settings.OptimumSolveTime_RuntimeValue);
            Assert.Equal(0.5f, settings.OSTMargin_RuntimeValue);
            Assert.Equal(1, settings.StartingDificultyLevel_RuntimeValue);
            Assert.Equal(2, settings.DificultyLevel1_RuntimeValue);
            Assert.Equal(-2, settings.DificultyLevel8_RuntimeValue);
            Assert.Equal(100, settings.LoadedQuestions.Count);
        }
    }
}
