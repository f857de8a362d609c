/*
 * Connects an AnswerGameEvent asset to a scene object. While the component is enabled it sits in
 * the event's listener list. Each Raise passes the answer's correctness flag and position number
 * to the Response set in the Inspector. Register lets code subscribe the component when Event was
 * assigned after OnEnable had already run.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MathMVP.Auxiliary
{
    public class AnswerGameEventListener : MonoBehaviour
    {
        [Tooltip("Event to register with.")]
        public AnswerGameEvent Event;

        [Tooltip("Response to invoke when Event is raised.")]
        public UnityEvent<bool, int> Response;
        
        private void OnEnable()
        {
            if (Event != null)
            { 
                Event.RegisterListener(this);
            }
            else
            {
                Debug.LogWarning("Friendly warning that this event from:" + gameObject.name + ", is not being register through startup. This may be an expected behaviour as it could be initialized through code.");
            }
        }

        /// <summary>
        /// Unregisters only when an event was assigned, as OnEnable allows a listener without one.
        /// </summary>
        private void OnDisable()
        {
            if (Event != null)
            {
                Event.UnregisterListener(this);
            }
        }

        /// <summary>
        /// Called by AnswerGameEvent.Raise, which passes both arguments on unchanged.
        /// </summary>
        public void OnEventRaised(bool isCorrect, int Pos)
        {
            Response.Invoke(isCorrect, Pos);
        }

        /// <summary>
        /// Event must be assigned before this is called. Calling it again adds no duplicate,
        /// because RegisterListener checks Contains first.
        /// </summary>
        public void Register()
        {
            Event.RegisterListener(this);
        }
        
    }
}
