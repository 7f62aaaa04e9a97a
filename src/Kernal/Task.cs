using System.Collections;
using UnityEngine;

namespace Kernal
{
    /// <summary>
    /// Runs a routine as a coroutine of the scene without a component of the caller's: every task
    /// runs on one hidden MonoBehaviour that is made on first use.
    /// </summary>
    public class Task : MonoBehaviour
    {
        private static Task runner;

        /// <summary>
        /// The routine starts at once when autoStart is set; nothing here starts it later.
        /// </summary>
        public static Coroutine CreateTask(IEnumerator routine, bool autoStart)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("Kernal.Task");
                runner = go.AddComponent<Task>();
            }
            return autoStart ? runner.StartCoroutine(routine) : null;
        }
    }
}
