using System;
using System.Collections.Generic;
using System.IO;
using MathMVP.Utils;
using UnityEngine;

namespace MathMVP.Data
{
    /// <summary>
    /// The main settings used by the game, load on the first frame and accessible from everywhere.
    /// CAREFUL: When deleting this settings make sure that this settings don't on the start frame.
    /// The _InitialValue are the initiation values of the itens. The _RuntimeValue are the dynamic itens used on game to save changes.
    /// </summary>
    /// 
    [CreateAssetMenu(fileName = "Settings", menuName = "MathMVP/Settings", order = 0)]
    public class AppSettings : ScriptableObject, ISerializationCallbackReceiver
    {
        /// <summary>
        /// The time between the game start and the game ends.
        /// </summary>
        public int GameLenght_InitialValue;

        /// <summary>
        /// The time estimated to an average user to answer an question.
        /// </summary>
        public float OptimumSolveTime_InitialValue;
        
        /// <summary>
        /// All questions that had been loaded.
        /// </summary>
        public List<Question> LoadedQuestions;
        
        /// <summary>
        /// The score used on runtime.
        /// </summary>
        [NonSerialized]
        public int CurrentScore_RuntimeValue;
        
        /// <summary>
        /// The length used on runtime.
        /// </summary>
        [NonSerialized]
        public int GameLenght_RuntimeValue;
        
        /// <summary>
        /// The optimumSolveTime used on runtime.
        /// </summary>
        [NonSerialized]
        public float OptimumSolveTime_RuntimeValue;
        
        /// <summary>
        /// These eight values are added to the current difficulty level by
        /// BasicMode.DiscoverNextQuestion, one for each pair of speed band and correctness: levels
        /// 1 and 2 are super quick right and wrong, 3 and 4 quick, 5 and 6 slow, 7 and 8 really
        /// slow.
        /// </summary>
        public int DificultyLevel1_InitialValue = 97;
        
        public int DificultyLevel2_InitialValue = -32;
        
        public int DificultyLevel3_InitialValue = 13;
        
        public int DificultyLevel4_InitialValue = -41;
        
        public int DificultyLevel5_InitialValue = -3;
        
        public int DificultyLevel6_InitialValue = -62;
        
        public int DificultyLevel7_InitialValue = -25;
        
        public int DificultyLevel8_InitialValue = -67;
        
        [NonSerialized]
        public int DificultyLevel1_RuntimeValue;
        
        [NonSerialized]
        public int DificultyLevel2_RuntimeValue;
        
        [NonSerialized]
        public int DificultyLevel3_RuntimeValue;
        
        [NonSerialized]
        public int DificultyLevel4_RuntimeValue;
        
        [NonSerialized]
        public int DificultyLevel5_RuntimeValue;
        
        [NonSerialized]
        public int DificultyLevel6_RuntimeValue;
        
        [NonSerialized]
        public int DificultyLevel7_RuntimeValue;
        
        [NonSerialized]
        public int DificultyLevel8_RuntimeValue;

        /// <summary>
        /// Width of the speed bands around OptimumSolveTime. With 2.0 and 0.5, an answer up to 1.5s
        /// is super quick, up to 2.0s quick, up to 2.5s slow, and beyond that really slow.
        /// </summary>
        public float OSTMargin_InitialValue = 0.5f;
        
        [NonSerialized]
        public float OSTMargin_RuntimeValue;
        
        public int StartingDificultyLevel_InitialValue = 1;
        
        [NonSerialized]
        public int StartingDificultyLevel_RuntimeValue;

        [NonSerialized]
        public Question CurrentQuestion;
        
        [NonSerialized]
        public Question.AnswerScheme CurrentAnswerScheme;
        
        [NonSerialized]
        public string Log = String.Empty;


        /// <summary>
        /// The list is cleared before loading so that, if the file cannot be parsed, no questions
        /// from the asset remain. ReadAllText is outside the try, so a missing questions file
        /// throws here.
        /// </summary>
        public void OnEnable()
        {
            LoadedQuestions = new List<Question>();
            LoadFromJson();
        }

        /// <summary>
        /// Every deserialization, including the JSON overwrite in LoadFromJson, copies the initial
        /// values into the runtime fields. Any runtime change, such as the dropdown settings, is
        /// therefore lost on the next load.
        /// </summary>
        public void OnAfterDeserialize()
        {
            GameLenght_RuntimeValue = GameLenght_InitialValue;
            OptimumSolveTime_RuntimeValue = OptimumSolveTime_InitialValue;
            StartingDificultyLevel_RuntimeValue = StartingDificultyLevel_InitialValue;
            OSTMargin_RuntimeValue = OSTMargin_InitialValue;
            
            DificultyLevel1_RuntimeValue = DificultyLevel1_InitialValue;
            DificultyLevel2_RuntimeValue = DificultyLevel2_InitialValue;
            DificultyLevel3_RuntimeValue = DificultyLevel3_InitialValue;
            DificultyLevel4_RuntimeValue = DificultyLevel4_InitialValue;
            DificultyLevel5_RuntimeValue = DificultyLevel5_InitialValue;
            DificultyLevel6_RuntimeValue = DificultyLevel6_InitialValue;
            DificultyLevel7_RuntimeValue = DificultyLevel7_InitialValue;
            DificultyLevel8_RuntimeValue = DificultyLevel8_InitialValue;

            CurrentQuestion = new Question();
            CurrentAnswerScheme = new Question.AnswerScheme();
        }

        public void OnBeforeSerialize()
        { }

        /// <summary>
        /// Writes the same questions file that QuestionDatabase reads and writes, so whichever of
        /// the two saves last decides its contents.
        /// </summary>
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
                // A parse failure is logged and leaves the fields as they were.
                JsonUtility.FromJsonOverwrite(JSON, this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
