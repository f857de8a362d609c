/*
 * Holds the logic the game modes share: choosing which direction holds the correct answer, and
 * picking the next question from answer speed and correctness. Subclasses time each answer and
 * call DiscoverNextQuestion with the elapsed seconds. They then pass its result and a fresh scheme
 * to QuestionDatabase.SetQuestion. currentDificultyLevel and highScore carry over between
 * questions until a subclass resets them.
 */
using System;
using MathMVP.Data;
using MathMVP.Managers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace MathMVP.GameModes
{
    public class BasicMode : MonoBehaviour
    {
        public AppSettings Settings;
        public QuestionDatabase QuestionDatabase;
        public HighScore Score;
        public Auxiliary.GameEvent OnStart;
        public SoundManager SoundManager;

        public Text DebugDificulty;
        public Text CurrentPlayerName;
        
        /// <summary>
        /// Highest level reached in the current game. The modes register this value as the high
        /// score.
        /// </summary>
        protected int highScore;
        protected float timeToAnswer;
        protected int currentDificultyLevel = 1;

        /// <summary>
        /// Exactly one flag is set for amounts 1 to 4: index 0 is Up, 1 Left, 2 Right and 3 Down.
        /// The int form of Random.Range excludes its upper bound, so passing 3 never picks Down.
        /// </summary>
        protected Question.AnswerScheme SetAnswerSchemeForNewQuestion(int amountOfAnswers)
        {
            Question.AnswerScheme scheme = new Question.AnswerScheme();
            scheme.Up = false;
            scheme.Down = false;
            scheme.Left = false;
            scheme.Right = false;
            int index = Random.Range(0, amountOfAnswers);

            if (index == 0)
            {
                scheme.Up = true;
            }
            else if (index == 1)
            {
                scheme.Left = true;
            }
            else if (index == 2)
            {
                scheme.Right = true;
            }
            else if (index == 3)
            {
                scheme.Down = true;
            }

            return scheme;
        }

        /// <summary>
        /// Time bands, shown with an optimum of 3 s and a margin of 0.5 s: up to 2.5 s is super
        /// quick, above 2.5 to 3 is quick, above 3 to 3.5 is slow, and above 3.5 is really slow.
        /// Each band adds one of two configured offsets, chosen by correctness.
        /// </summary>
        protected Question DiscoverNextQuestion(float Time, bool IsCorrect)
        {
            if (Time <= Settings.OptimumSolveTime_RuntimeValue - Settings.OSTMargin_RuntimeValue)
            {
                Debug.Log($"Super Quick!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel1_RuntimeValue;
                    // Makes SoundManager play the fast-answer clip on its next positive sound.
                    SoundManager.isSuperPositive = true;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel2_RuntimeValue;
                }
            }
            else if (Time > Settings.OptimumSolveTime_RuntimeValue - Settings.OSTMargin_RuntimeValue && Time <= Settings.OptimumSolveTime_RuntimeValue)
            {
                Debug.Log($"Quick!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel3_RuntimeValue;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel4_RuntimeValue;
                }
            }
            else if (Time > Settings.OptimumSolveTime_RuntimeValue && Time <= Settings.OptimumSolveTime_RuntimeValue + Settings.OSTMargin_RuntimeValue)
            {
                Debug.Log($"Slow!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel5_RuntimeValue;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel6_RuntimeValue;
                }
            }
            else if (Time > Settings.OptimumSolveTime_RuntimeValue + Settings.OSTMargin_RuntimeValue)
            {
                Debug.Log($"Really Slow!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel7_RuntimeValue;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel8_RuntimeValue;
                }
            }
            else
            {
                Debug.Log($"Something went off!");
            }

            // Keeps the level at 1 or more. For example, level 5 plus an offset of -10 gives -5,
            // which is reset to 1.
            if (currentDificultyLevel <= 0)
            {
                currentDificultyLevel = 1;
                Debug.Log("Dificulty went below 0 setting difficulty level to 1.");
            }

            if (currentDificultyLevel > highScore)
            {
                highScore = currentDificultyLevel;
            }
            
            // Takes the first question whose Difficulty equals the level exactly. If none has that
            // level the result is null, and SetQuestion then raises OnRunOutOfQuestions.
            var question  = QuestionDatabase.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel);
            if (question == null)
                Debug.LogError("Not enought questions..");

            DebugDificulty.text = "  Current Difficulty: " + currentDificultyLevel;
            return question;
        }
    }
}
