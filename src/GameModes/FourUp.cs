/*
 * Runs the four-answer mode. Update adds up answer time while unlocked. A direction method reports
 * the choice through OnAnswer and locks the timer. UIAnswerAnimationFinished then works out the
 * next level from time and correctness and publishes the next question. lockTime ties these steps
 * together: it ignores later presses until the next question is set and pauses the clock during
 * the answer animation. GameEnd stores the peak level as the high score and resets the run.
 */
using MathMVP.Data;
using MathMVP.Managers;
using UnityEngine;

namespace MathMVP.GameModes
{
    public class FourUp : BasicMode
    {
        /// <summary>
        /// True while an answer awaits its animation or the game has ended. While true, the timer
        /// is paused and direction presses are ignored.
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
        /// The first question is looked up by the starting level alone; if no question has that
        /// level, the game does not start.
        /// </summary>
        public void StartGame()
        {
            currentDificultyLevel = Settings.StartingDificultyLevel_RuntimeValue;
            timeToAnswer = 0;
            lockTime = false;
            highScore = 0;

            // Four answer slots, so the correct answer can be in any of the four directions.
            QuestionDatabase.SetQuestion(QuestionDatabase.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel), SetAnswerSchemeForNewQuestion(4));
            if (QuestionDatabase.GetQuestion() == null)
                return;
            wasLastQuestionRight = false;
            isStarted = true;
            OnStart.Raise();
        }

        public void UpSelected()
        {
            if (!lockTime)
            {
                // The int tells listeners which direction was pressed: 1 up, 2 left, 3 right, 4
                // down, the same in every handler.
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Up, 1);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Up;
            }
                
            lockTime = true;
            
            // Keeps CurrentScore_RuntimeValue at the highest level seen. This runs on every press,
            // including presses the lock ignored.
            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
        }
        
        public void RightSelected()
        {
            if (!lockTime)
            {
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Right, 3);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Right;
            }
            
            lockTime = true;
            
            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
        }
        
        public void LeftSelected()
        {
            if (!lockTime)
            {
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Left, 2);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Left;
            }
            
            lockTime = true;
            
            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
        }
        public void DownSelected()
        {
            if (!lockTime)
            {
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Down, 4);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Down;
            }
            
            lockTime = true;
            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
        }

        public void UIAnswerAnimationFinished()
        {
            if(!isStarted)
                return;

            Debug.Log("Current time:" + timeToAnswer);
            
            // Uses the level and time of the question just answered. The new question then starts
            // from zero time with the lock released.
            var question = DiscoverNextQuestion(timeToAnswer, wasLastQuestionRight);
            
            Debug.Log($"Question Changed!");
            timeToAnswer = 0;
            lockTime = false;

            QuestionDatabase.SetQuestion(question, SetAnswerSchemeForNewQuestion(4));

            
            Debug.Log("CurrentDificulty" + currentDificultyLevel);
        }
        

        /// <summary>
        /// Resets the clock after the display animation, so time spent animating is not counted
        /// toward the answer.
        /// </summary>
        public void UIQuestionDisplayAnimationFinished()
        {
            if(!isStarted)
                return;

            Debug.Log($"Question Changed!");
            timeToAnswer = 0;
            lockTime = false;
        }

        /// <summary>
        /// Acts only on a running game, so a time-up event raised repeatedly registers the score
        /// only once.
        /// </summary>
        public void GameEnd()
        {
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
