// Stand-in for PlayFab's request plumbing (PlayFab.Internal): answers reach the game on the engine's main loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayFab.Internal
{
    /// <summary>The server's refusal of a request: the code and message the error callback receives.</summary>
    internal class RefusedException : Exception
    {
        public readonly PlayFabErrorCode code;

        public RefusedException(PlayFabErrorCode code, string message) : base(message)
        {
            this.code = code;
        }
    }

    /// <summary>
    /// Requests wait here until the next frame (EngineLoop.frameUpdate); then the server handles each in
    /// order and its callback runs. A callback that throws is logged, as the engine logs it, and the
    /// others still run.
    /// </summary>
    internal static class CallbackQueue
    {
        private static readonly List<Action> s_pending = new List<Action>();

        static CallbackQueue()
        {
            EngineLoop.frameUpdate += (scaled, unscaled) => runPending();
        }

        public static void send<T>(string api, Func<T> handle, Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            s_pending.Add(() =>
            {
                T result;
                try
                {
                    result = handle();
                }
                catch (RefusedException refused)
                {
                    errorCallback?.Invoke(new PlayFabError(api, refused.code, refused.Message));
                    return;
                }
                resultCallback?.Invoke(result);
            });
        }

        public static void clear()
        {
            s_pending.Clear();
        }

        private static void runPending()
        {
            List<Action> due = new List<Action>(s_pending);
            s_pending.Clear();
            foreach (Action answer in due)
            {
                try
                {
                    answer();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
