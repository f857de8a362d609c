/*
 * Connects the menu UI to the settings and high score assets. It shows the stored record and maps
 * dropdown choices to game length and solve time. It also imports or exports CSV files through a
 * file dialog and quits the application. OnScoreChanged re-reads the record when HighScore raises
 * its event.
 */
using MathMVP.Data;
using MathMVP.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace MathMVP.Managers
{
    public class UIManager : MonoBehaviour
    {
        public AppSettings Settings;
        public HighScore Score;

        public Dropdown LenghtDropdown;
        public Dropdown OstDropdown;
        
        public Text HighScorePlayer;
        public Text HighScore;

        private void Awake()
        {
            HighScorePlayer.text = Score.GetScoreName();
            HighScore.text = Score.GetScoreValues().ToString();
        }

        public void OnDropboxValueChange(string DropdownName)
        {
            // Maps dropdown index to value. Solve time is 1.75 s plus 0.25 s per step, so index 2
            // gives 2.25 s. Length is 60 s plus 60 s per step, so index 2 gives 180 s.
            if (DropdownName == "OST")
                Settings.OptimumSolveTime_RuntimeValue = 1.75f + (0.25f * OstDropdown.value);
            else if (DropdownName == "GameLenght")
                Settings.GameLenght_RuntimeValue = 60 + 60 * LenghtDropdown.value;
        }

        public void OnClickUploadData()
        {
            var paths = SFB.StandaloneFileBrowser.OpenFilePanel("", "", "csv", false);
            if (paths.Length > 0)
            {
                // The chosen path is passed as an absolute file URI with a comma separator, and
                // the import writes into Settings.
                CSVImporter.ImportQuestions((new System.Uri(paths[0]).AbsoluteUri), ',', Settings);
            }
            else
            {
                Debug.Log("Unable to open file");   
            }
        }
        
        public void OnClickUploadSettings()
        {
            var paths = SFB.StandaloneFileBrowser.OpenFilePanel("", "", "csv", false);
            if (paths.Length > 0)
            {
               CSVImporter.ImportConfig((new System.Uri(paths[0]).AbsoluteUri), ',', Settings);
            }
            else
            {
                Debug.Log("Unable to open file");   
            }
        }
        
        public void OnClickDownloadData()
        {
            var path = SFB.StandaloneFileBrowser.SaveFilePanel("", "", "Questions", "csv");
            if (path.Length > 0)
            {
                // Exports the questions held in Settings, not those in QuestionDatabase.
                CSVImporter.SaveQuestions(',', Settings.LoadedQuestions, path);
            }
            else
            {
                Debug.Log("Unable to open file");   
            }

        }

        public void OnClickClose()
        {
            Application.Quit();
        }

        public void OnScoreChanged()
        {
            HighScorePlayer.text = Score.GetScoreName();
            HighScore.text = Score.GetScoreValues().ToString();
        }
            
    }
}
