/*
 * Replays the child UITweeners whose tweenGroup equals group, either forward from their start or
 * in reverse from their end, and can snap every child tweener to its end state. The world position
 * found on the first call to either method is cached, and ResetPosition restores it.
 */
using UnityEngine;

public class AGUIPlayTween : MonoBehaviour{
    /// <summary>
    /// Nullable so that only the first call captures a position, and later calls keep that original
    /// one.
    /// </summary>
    private Vector3?    startPos;
    public  int         group;

    [ExecuteInEditMode]
    public void PlayTweens(bool forward = false){
        if (startPos == null) startPos = transform.position;

        
        UITweener[] tweens = GetComponentsInChildren<UITweener>();
        foreach(UITweener t in tweens){
            if (t.tweenGroup == group){
                if (forward){
                    // Sampling at the start before PlayForward makes the tween begin from its
                    // first pose, not from wherever it was left.
                    t.tweenFactor = 0f;
                    t.Sample(t.tweenFactor, true);
                    t.PlayForward();
                }else{
                    t.tweenFactor = 1f;
                    t.Sample(t.tweenFactor, true);
                    t.PlayReverse();
                }
            }
        }
        


    }

    [ExecuteInEditMode]
    public void RemoveFromUpdate(){

    }

    [ExecuteInEditMode]
    public void ResetPosition(){
        if (startPos == null) startPos = transform.position;

        UITweener[] tweens = GetComponentsInChildren<UITweener>();
        foreach (UITweener t in tweens){
            // Every child tweener is sampled at its end state, whatever its group.
            t.tweenFactor = 1f;
            t.Sample(t.tweenFactor, true);
        }

        RemoveFromUpdate();
        transform.position = (Vector3) startPos;
    }
}
