// Stand-in for the BeauRoutine coroutine library: a routine runs through at once, nested ones too.
using System.Collections;
using UnityEngine;

namespace BeauRoutine {
    static public class Routine {
        static public void Start(MonoBehaviour host, IEnumerator routine) {
            while (routine.MoveNext()) {
                if (routine.Current is IEnumerator nested)
                    Start(host, nested);
            }
        }
    }
}
