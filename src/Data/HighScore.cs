/*
 * Keeps one best score and player name in a JSON file in the streaming assets folder. The file is
 * reloaded before every read or update, so the asset matches it. A higher score overwrites the
 * record, saves it and raises OnScoreChanged so the UI can refresh.
 */
using System;
using System.IO;
using MathMVP.Auxiliary;
using UnityEngine;

namespace MathMVP.Data
{
    [CreateAssetMenu(fileName = "HighScoreData", menuName = "MathMVP/HighScoreData", order = 2)]
    public class HighScore : ScriptableObject
    {
        public int Score;
        public string Name = string.Empty;

        public GameEvent OnScoreChanged;
        
        public void RegisterScore(int score, string name)
        {
            Load();
            
            // The comparison is strictly greater, so a tie keeps the earlier holder.
            if (score > Score)
            {
                Name = name;
                Score = score;
                Save();
                OnScoreChanged.Raise();
            }
        }

        public string GetScoreName()
        {
            Load();
            if (Name == string.Empty)
                return "Noname";
            return Name;
        }

        public int GetScoreValues()
        {
            Load();
            return Score;
        }
        
        private void Save()
        {
            File.WriteAllText(Application.streamingAssetsPath + "/highscore", JsonUtility.ToJson(this));
        }

        private void Load()
        {
            // Any read or parse failure, such as a missing file, resets the record to Noname and 0
            // and writes that new file.
            try
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(Application.streamingAssetsPath + "/highscore"), this);
            }
            catch (Exception)
            {
                Name = "Noname";
                Score = 0;
                Save();
            }
        }
    }
}
