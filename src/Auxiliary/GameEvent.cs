using System.Collections.Generic;
using UnityEngine;

namespace MathMVP.Auxiliary
{
    /// <summary>
    /// A tutorial tested Version of a GameEvent.
    /// https://unity3d.com/learn/tutorials/topics/scripting/introduction-scriptableobjects
    /// </summary>
    
    [CreateAssetMenu(fileName = "GameEvent", menuName = "MathMVP/Auxiliary/GameEvent", order = 1)]
    public class GameEvent : ScriptableObject
    {
        /// <summary>
        /// The list of listeners that this event will notify if it is raised.
        /// </summary>
        private readonly List<GameEventListener> eventListeners = 
            new List<GameEventListener>();

        /// <summary>
        /// Listeners are notified from last to first, so one that unregisters itself during its
        /// response does not make the loop skip another listener.
        /// </summary>
        public void Raise()
        {
            for(int i = eventListeners.Count -1; i >= 0; i--)
                eventListeners[i].OnEventRaised();
        }

        /// <summary>
        /// Duplicate registrations are ignored, so each listener is called once per raise.
        /// </summary>
        public void RegisterListener(GameEventListener listener)
        {
            if (!eventListeners.Contains(listener))
                eventListeners.Add(listener);
        }

        public void UnregisterListener(GameEventListener listener)
        {
            if (eventListeners.Contains(listener))
                eventListeners.Remove(listener);
        }
    }
}
