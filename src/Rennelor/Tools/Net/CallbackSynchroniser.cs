/*
 * Queues actions from any thread and runs them on Unity's main thread during Update, at most one
 * frame after they are added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rennelor.Tools.Net
{
    public class CallbackSynchroniser : MonoBehaviour
    {
        private UnityEngine.Object m_lock = new UnityEngine.Object();
        private List<Action> m_callbacks = new List<Action>();

        public void AddCallback(Action callback)
        {
            lock (m_lock)
            {
                m_callbacks.Add(callback);
            }
        }

        void Update()
        {
            // Clear out callbacks from the main thread
            List<Action> qcopy;
            lock (m_lock)
            {
                // Copying and clearing under the lock lets the callbacks run outside it. Any
                // callback added while they run goes into the cleared list and runs next frame.
                qcopy = new List<Action>(m_callbacks);
                m_callbacks.Clear();
            }

            foreach (var callback in qcopy)
            {
                callback();
            }
        }
    }
}
