using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MathMVP.Data;
using UnityEngine;

namespace MathMVP.Utils
{
    /// <summary>
    /// Reads and writes the questions and the settings as CSV. Numbers are in the invariant culture
    /// and blank lines are skipped.
    /// </summary>
    public static class CSVImporter
    {
        /// <summary>
        /// The first line is a header; each other line is Difficulty, QuestionText, CorrectAnswer,
        /// then each WrongAnswer. The questions read replace the loaded ones and are saved to the
        /// questions file.
        /// </summary>
        public static void ImportQuestions(string fileUri, char separator, AppSettings settings)
        {
            var questions = new List<Question>();
            foreach (var line in ReadLines(fileUri).Skip(1))
            {
                var cells = line.Split(separator);
                questions.Add(new Question
                {
                    Difficulty = int.Parse(cells[0], CultureInfo.InvariantCulture),
                    QuestionText = cells[1],
                    CorrectAnswer = float.Parse(cells[2], CultureInfo.InvariantCulture),
                    WrongAnswer = cells.Skip(3).Select(c => float.Parse(c, CultureInfo.InvariantCulture)).ToArray()
                });
            }

            settings.LoadedQuestions = questions;
            settings.SaveValues();
        }

        /// <summary>
        /// Each line is a setting's name, as AppSettings names it without "_InitialValue", then its
        /// value. The initial values are saved and loaded again, so the runtime values follow.
        /// </summary>
        public static void ImportConfig(string fileUri, char separator, AppSettings settings)
        {
            foreach (var line in ReadLines(fileUri))
            {
                var cells = line.Split(separator);
                var field = typeof(AppSettings).GetField(cells[0].Trim() + "_InitialValue");
                if (field == null)
                {
                    Debug.LogWarning("Unknown setting: " + cells[0]);
                    continue;
                }
                field.SetValue(settings, Convert.ChangeType(cells[1].Trim(), field.FieldType, CultureInfo.InvariantCulture));
            }

            settings.SaveValues();
            settings.LoadFromJson();
        }

        /// <summary>
        /// Writes the questions in the form that ImportQuestions reads.
        /// </summary>
        public static void SaveQuestions(char separator, List<Question> questions, string path)
        {
            var lines = new List<string> { string.Join(separator, "Difficulty", "QuestionText", "CorrectAnswer", "WrongAnswer") };
            foreach (var question in questions)
            {
                var cells = new List<string>
                {
                    question.Difficulty.ToString(CultureInfo.InvariantCulture),
                    question.QuestionText,
                    question.CorrectAnswer.ToString(CultureInfo.InvariantCulture)
                };
                cells.AddRange(question.WrongAnswer.Select(a => a.ToString(CultureInfo.InvariantCulture)));
                lines.Add(string.Join(separator, cells));
            }

            File.WriteAllLines(path, lines);
        }

        private static IEnumerable<string> ReadLines(string fileUri)
        {
            return File.ReadAllLines(new Uri(fileUri).LocalPath).Where(l => l.Trim().Length > 0);
        }
    }
}
