/*
 * Wraps a coroutine so code outside it can end it. Stop sets a flag, and the next MoveNext then
 * returns false without advancing the inner enumerator. Current passes the inner value through.
 */
using System.Collections;
using UnityEngine;

namespace WarWings.Utils
{
    public class StopableCoroutine : IEnumerator
    {
        private IEnumerator _baseCoroutine;
        private bool _stopCoroutine;

        public StopableCoroutine(IEnumerator baseCoroutine)
        {
            _baseCoroutine = baseCoroutine;
        }

        public bool MoveNext()
        {
            // A yield already in progress, such as a wait, still finishes before this check ends
            // the run.
            return !_stopCoroutine && _baseCoroutine.MoveNext();
        }

        public void Reset()
        {
            _baseCoroutine.Reset();
        }

        public object Current
        {
            get { return _baseCoroutine.Current; }
        }

        public void Stop()
        {
            _stopCoroutine = true;
        }

        public bool isStopped
        {
            get { return _stopCoroutine; }
        }
    }

    public static class StopableCoroutineExt
    {
        public static StopableCoroutine StartStopableCoroutine(this MonoBehaviour mb, IEnumerator coroutine)
        {
            var res = new StopableCoroutine(coroutine);
            // With a null MonoBehaviour the wrapper is still returned but never started.
            if (mb != null)
            {
                mb.StartCoroutine(res);
            }

            return res;
        }
    }
}
