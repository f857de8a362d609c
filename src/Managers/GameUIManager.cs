using MathMVP.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MathMVP.Managers
{
    /// <summary>
    /// Shows the current question with its answers, and plays the answer feedback: its sound, then an
    /// animation of AnswerAnimationTime seconds.
    /// </summary>
    public class GameUIManager : MonoBehaviour
    {
        public QuestionDatabase QuestionDatabase;
        public SoundManager SoundManager;

        public Text QuestionText;
        public Text UpAnswer;
        public Text LeftAnswer;
        public Text RightAnswer;
        public Text DownAnswer;

        public float AnswerAnimationTime;

        public UnityEvent OnQuestionDisplayAnimationFinished;
        public UnityEvent OnAnswerAnimationFinished;

        private float answerAnimationLeft;
        private bool isAnswerAnimationPlaying;

        /// <summary>
        /// The answer animation ends here, in a later frame than the answer that began it.
        /// </summary>
        private void Update()
        {
            if (!isAnswerAnimationPlaying)
                return;

            answerAnimationLeft -= Time.deltaTime;
            if (answerAnimationLeft <= 0)
            {
                isAnswerAnimationPlaying = false;
                OnAnswerAnimationFinished.Invoke();
            }
        }

        /// <summary>
        /// The correct answer goes to the direction that the scheme marks, and the wrong answers, in
        /// order, to the other directions that have a Text: 1 up, 2 left, 3 right, 4 down.
        /// </summary>
        public void OnCurrentQuestionUpdated()
        {
            var question = QuestionDatabase.GetQuestion();
            QuestionText.text = question.QuestionText;

            var answers = new[] { UpAnswer, LeftAnswer, RightAnswer, DownAnswer };
            var isCorrect = new[] { question.Scheme.Up, question.Scheme.Left, question.Scheme.Right, question.Scheme.Down };
            int wrongAnswer = 0;
            for (int i = 0; i < answers.Length; i++)
            {
                if (isCorrect[i])
                    answers[i].text = question.CorrectAnswer.ToString();
                else if (answers[i] != null)
                    answers[i].text = question.WrongAnswer[wrongAnswer++].ToString();
            }

            OnQuestionDisplayAnimationFinished.Invoke();
        }

        public void OnAnswer(bool isCorrect, int Pos)
        {
            if (isCorrect)
                SoundManager.PlayPositiveSound();
            else
                SoundManager.PlayNegativeSound();

            answerAnimationLeft = AnswerAnimationTime;
            isAnswerAnimationPlaying = true;
        }
    }
}
