using System;
using System.Collections.Generic;
using System.IO;
using MathMVP.Auxiliary;
using UnityEngine;

namespace MathMVP.Data
{
    public class QuestionDatabase : ScriptableObject
    {
        /// <summary>
        /// All questions that had been loaded.
        /// </summary>
        public List<Question> LoadedQuestions;
        
        [NonSerialized]
        private Question currentQuestion;

        public GameEvent OnCurrentQuestionUpdated;
        public GameEvent OnRunOutOfQuestions;
        
        /// <summary>
        /// ReadAllText sits outside the try, so a missing questions file throws. Bad JSON is
        /// logged and leaves the list empty.
        /// </summary>
        public void OnEnable()
        {
            LoadedQuestions = new List<Question>();
            LoadFromJson();
        }

        public void SaveValues()
        {
            File.WriteAllText(Application.streamingAssetsPath + "/questions", JsonUtility.ToJson(this));
        }

        /// <summary>
        /// Load json data from the streaming asset folder.
        /// </summary>
        public void LoadFromJson()
        {
            String JSON = File.ReadAllText(Application.streamingAssetsPath + "/questions");
            try
            {
                JsonUtility.FromJsonOverwrite(JSON, this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// The scheme is written onto the shared Question object itself, so the same question drawn
        /// again is given its new scheme. With no question, OnRunOutOfQuestions is raised instead.
        /// </summary>
        public void SetQuestion(Question newQuestion, Question.AnswerScheme scheme)
        {
            currentQuestion = newQuestion;
            if (currentQuestion == null)
            {
                OnRunOutOfQuestions.Raise();
                return;
            }
            currentQuestion.Scheme = scheme;
            OnCurrentQuestionUpdated.Raise();
        }

        public Question GetQuestion()
        {
            return currentQuestion;
        }
    }
}
