/*
 * A throwable noodle prop whose start-up is exactly that of ThrowObject.
 */
using UnityEngine;

public class NoodleEvent : ThrowObject {

    public override void Start() {
        base.Start();
    }
}
