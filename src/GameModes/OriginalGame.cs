/*
 * Runs the original four-answer mode with the same timing and locking flow as FourUp. Update
 * counts seconds while lockTime is false. A direction handler reports the choice through OnAnswer
 * and sets the lock, and UIAnswerAnimationFinished computes the next level and question. Unlike
 * the other modes, it updates CurrentScore_RuntimeValue only after the level has changed. GameEnd
 * registers the peak level with HighScore and resets the run state.
 */
using MathMVP.Data;
using MathMVP.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MathMVP.GameModes
{
    public class OriginalGame : BasicMode
    {
        /// <summary>
        /// Shared gate between Update, the direction handlers and the animation callbacks. While it
        /// is true, the clock stops and presses are ignored.
        /// </summary>
        private bool lockTime;
        private bool wasLastQuestionRight;
        public bool isStarted;

        public Auxiliary.AnswerGameEvent OnAnswer;

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            if(!lockTime)
                timeToAnswer += Time.deltaTime;
        }

        /// <summary>
        /// The first question is the one whose level matches the starting level; if there is none,
        /// the game does not start.
        /// </summary>
        public void StartGame()
        {
            // Level, timer and peak are reset before the first lookup, so a restart begins from
            // the configured starting level.
            currentDificultyLevel = Settings.StartingDificultyLevel_RuntimeValue;
            timeToAnswer = 0;
            lockTime = false;
            highScore = 0;

            QuestionDatabase.SetQuestion(QuestionDatabase.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel), SetAnswerSchemeForNewQuestion(4));
            if (QuestionDatabase.GetQuestion() == null)
                return;
            wasLastQuestionRight = false;
            isStarted = true;
            OnStart.Raise();
        }

        /// <summary>
        /// As in FourUp and ThreeUp, only the first press of a question counts, so a held button or
        /// stick does not raise another answer and overwrite the result.
        /// </summary>
        public void UpSelected()
        {
            if (!lockTime)
            {
                // For the answer listeners, 1 is up, 2 left, 3 right and 4 down.
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Up, 1);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Up;
            }
            lockTime = true;
        }
        public void DownSelected()
        {
            if (!lockTime)
            {
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Down, 4);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Down;
            }
            lockTime = true;
        }
        
        public void RightSelected()
        {
            if (!lockTime)
            {
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Right, 3);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Right;
            }
            lockTime = true;
        }
        public void LeftSelected()
        {
            if (!lockTime)
            {
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Left, 2);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Left;
            }
            lockTime = true;
        }

        public void UIAnswerAnimationFinished()
        {
            if(!isStarted)
                return;
            
            Debug.Log("Current time:" + timeToAnswer);
            
            // Uses the time of the answer just given. The timer and lock are reset afterwards, so
            // the new question is timed from zero.
            var question = DiscoverNextQuestion(timeToAnswer, wasLastQuestionRight);
            
            Debug.Log($"Question Changed!");
            timeToAnswer = 0;
            lockTime = false;

            QuestionDatabase.SetQuestion(question, SetAnswerSchemeForNewQuestion(4));
            Debug.Log("Raised");
            
            // Records the new level as the run's score when it is higher. For example, a level
            // rising from 4 to 6 sets the score to 6 if it was lower.
            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
        }
        

        public void UIQuestionDisplayAnimationFinished()
        {
            if(!isStarted)
                return;

            Debug.Log($"Question Changed!");
            timeToAnswer = 0;
            lockTime = false;
        }

        public void GameEnd()
        {
            // This check means repeated calls, such as a time-up event raised every frame,
            // register the score only once.
            if (isStarted)
            {
                Debug.Log($"End game..");
                Score.RegisterScore(highScore, CurrentPlayerName.text);
                
                isStarted = false;
                timeToAnswer = 0;
                highScore = 0;
                lockTime = true;
                currentDificultyLevel = Settings.StartingDificultyLevel_RuntimeValue;
            }
        }
    }
}
