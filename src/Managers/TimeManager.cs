/*
 * Counts seconds since the last reset and raises OnTimesUp once they reach the game length from
 * the settings. The event is raised again on every later frame until ResetTimer is called.
 */
using MathMVP.Data;
using UnityEngine;

namespace MathMVP.Managers
{
    public class TimeManager : MonoBehaviour
    {
        public AppSettings Settings;
        public Auxiliary.GameEvent OnTimesUp;

        private float timeCounter;
        private float Totaltime;

        // Start is called before the first frame update
        void Start()
        {
            ResetTimer();
        }

        // Update is called once per frame
        void Update()
        {
            timeCounter += Time.deltaTime;
            if (timeCounter >= Totaltime)
            {
                OnTimesUp.Raise();
            }
        }

        public void ResetTimer()
        {
            timeCounter = 0;
            Totaltime = Settings.GameLenght_RuntimeValue;
        }
    }
}
