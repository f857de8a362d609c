/*
 * Runs a three-answer variant in which the correct answer is only ever placed Up, Left or Right.
 * It has handlers for just those three directions. Otherwise the flow matches the four-answer
 * modes: time builds up while unlocked, the first press raises OnAnswer and locks, and
 * UIAnswerAnimationFinished picks the next question from time and correctness. GameEnd registers
 * the peak level and resets the run.
 */
using MathMVP.Data;
using MathMVP.Managers;
using UnityEngine;

namespace MathMVP.GameModes
{
    public class ThreeUp : BasicMode
    {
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

        public void StartGame()
        {
            if (Settings == null)
                Debug.LogError("Can't find settings..");
            if (QuestionDatabase == null)
                Debug.LogError("Can't find questions..");
            currentDificultyLevel = Settings.StartingDificultyLevel_RuntimeValue;
            timeToAnswer = 0;
            lockTime = false;
            highScore = 0;

            // Passing 3 makes Random.Range pick 0 to 2, so the correct answer is Up, Left or
            // Right, matching the three handlers below.
            QuestionDatabase.SetQuestion(QuestionDatabase.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel), SetAnswerSchemeForNewQuestion(3));
            if (QuestionDatabase.GetQuestion() == null)
                return;
            
            wasLastQuestionRight = false;
            isStarted = true;
            Debug.Log("Error on event raise");
            OnStart.Raise();
        }

        public void UpSelected()
        {
            if (!lockTime)
            {
                // For the answer listeners, 1 is up, 2 left and 3 right, the same numbering the
                // four-answer modes use.
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Up, 1);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Up;
            }
            
            // Set even when already locked, so presses between the answer and the next question
            // have no effect.
            lockTime = true;

            // The score tracks the highest level reached. It is checked on each press, before the
            // level changes for the next question.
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
       
        public void UIAnswerAnimationFinished()
        {
            if(!isStarted)
                return;
            Debug.Log("Current time:" + timeToAnswer);
            
            // Works from the time and correctness of the answer just locked in. The reset comes
            // after, so the next question is timed from zero.
            var question = DiscoverNextQuestion(timeToAnswer, wasLastQuestionRight);
            
            Debug.Log($"Question Changed!");
            timeToAnswer = 0;
            lockTime = false;

            // If the question here is null, QuestionDatabase raises OnRunOutOfQuestions instead of
            // a question update.
            QuestionDatabase.SetQuestion(question, SetAnswerSchemeForNewQuestion(3));
            
            Debug.Log("CurrentDificulty" + currentDificultyLevel);
        }
        

        public void UIQuestionDisplayAnimationFinished()
        {
            if(!isStarted)
                return;

            Debug.Log($"Question Changed!");
            timeToAnswer = 0;
            lockTime = false;
        }

        /// <summary>
        /// The isStarted guard makes repeated time-up events register one score. The lock then
        /// stops Update from counting time.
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
