/*
 * Base for touch-reactive objects; the position-taking OnTouch and OnHold default to the
 * parameterless ones, and subclasses must implement OnTouch().
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
public abstract class Touchable : MonoBehaviour {

    public bool Locked;
    public virtual void OnTouchEnd() { }

    public virtual void OnTouch(Vector3 position) {
        OnTouch();
    }

    public virtual void OnHold() {
    }

    public virtual void OnHold(Vector3 position) {
        OnHold();
    }

    public abstract void OnTouch();


}
