/*
 * Waits on a growing set of Addressables handles, keeping one done flag per joined handle. It runs
 * the callback on each completion that finds every flag set, so a handle joined after that point
 * leads to a second call.
 */
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Prinetix.WelsaTix
{
    public class AsyncOperationCollection
    {
        private readonly List<bool> handlesDone;
        private readonly Action onComplete;

        public AsyncOperationCollection(Action onComplete)
        {
            handlesDone = new List<bool>();
            this.onComplete = onComplete;
        }

        public void Join(AsyncOperationHandle handle)
        {
            handlesDone.Add(false);
            // The slot index is captured, so each handle's completion marks only its own flag.
            int index = handlesDone.Count - 1;
            handle.Completed += _ =>
            {
                handlesDone[index] = true;
                OnHandleCompleted();
            };
        }

        private void OnHandleCompleted()
        {
            foreach (bool done in handlesDone)
            {
                if (!done)
                    return;
            }

            onComplete?.Invoke();
        }
    }
}
