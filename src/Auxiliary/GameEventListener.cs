/*
 * Connects a GameEvent asset to a UnityEvent set in the Inspector. OnEnable subscribes the
 * component and OnDisable removes it. Each Raise of the event invokes Response with no arguments.
 * A missing Event at enable only logs a warning, so code can assign Event later and call Register.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MathMVP.Auxiliary
{
    public class GameEventListener : MonoBehaviour
    {
        [Tooltip("Event to register with.")]
        public GameEvent Event;

        [Tooltip("Response to invoke when Event is raised.")]
        public UnityEvent Response;
        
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

        public void OnEventRaised()
        {
            Response.Invoke();
        }
        
        /// <summary>
        /// Event must be assigned first. A repeated call adds no duplicate entry.
        /// </summary>
        public void Register()
        {
            Event.RegisterListener(this);
        }
        
    }
}
