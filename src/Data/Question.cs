/*
 * One JSON-serializable quiz item whose Difficulty is matched against the game's current level.
 * Scheme is left out of serialization and marks which direction holds the correct answer.
 */
using System;

namespace MathMVP.Data
{
    [Serializable]
    public class Question
    {
        public int Difficulty;
        public string QuestionText;
        
        public float CorrectAnswer;
        public float [] WrongAnswer;

        [NonSerialized]
        public AnswerScheme Scheme;

        public Question()
        {
            Scheme = new AnswerScheme();
        }
        
        public class AnswerScheme
        {
            public bool Up;
            public bool Down;
            public bool Right;
            public bool Left;
        }
    }
}
