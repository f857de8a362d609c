using System.Collections.Generic;
using UnityEngine;

namespace MathMVP.Auxiliary
{
    /// <summary>
    /// A tutorial tested Version of a GameEvent.
    /// https://unity3d.com/learn/tutorials/topics/scripting/introduction-scriptableobjects
    /// </summary>
    
    [CreateAssetMenu(fileName = "AnswerGameEvent", menuName = "MathMVP/Auxiliary/AnswerGameEvent", order = 0)]
    public class AnswerGameEvent : ScriptableObject
    {
        /// <summary>
        /// The list of listeners that this event will notify if it is raised.
        /// </summary>
        private readonly List<AnswerGameEventListener> eventListeners = 
            new List<AnswerGameEventListener>();

        /// <summary>
        /// Listeners are notified from last to first, so a listener that unregisters itself during
        /// its response does not shift the ones still to be called.
        /// </summary>
        public void Raise(bool isCorrect, int Pos)
        {
            for(int i = eventListeners.Count -1; i >= 0; i--)
                eventListeners[i].OnEventRaised(isCorrect,Pos);
        }

        public void RegisterListener(AnswerGameEventListener listener)
        {
            // A listener is held at most once, so enabling the same component twice still gives
            // one call per raise.
            if (!eventListeners.Contains(listener))
                eventListeners.Add(listener);
        }

        public void UnregisterListener(AnswerGameEventListener listener)
        {
            if (eventListeners.Contains(listener))
                eventListeners.Remove(listener);
        }
    }
}
