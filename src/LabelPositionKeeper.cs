/*
 * Moves its object left by half of the attached UILabel's local width, keeping y and z, and offers
 * editor context-menu actions that replay its UIPlayTween and TweenScale components.
 */
using UnityEngine;
[ExecuteInEditMode]
public class LabelPositionKeeper : MonoBehaviour
{
    private UILabel _label;

    void Awake()
    {
        _label = GetComponent<UILabel>();
    }


    public void UpdatePosition()
    {
        if (_label != null)
        {
            Vector3 pos = transform.localPosition;
            // A label 240 units wide gives x = -120.
            pos.x = -_label.localSize.x / 2;
            transform.localPosition = pos;
        }
    }

    [ContextMenu("PlayTween")]
    public void PlayTweenAnim()
    {
        GetComponent<UIPlayTween>().Play(true);
    }
    
    [ContextMenu("PlayTweenScale")]
    public void PlayTweenCoins()
    {
        GetComponent<TweenScale>().ResetToBeginning();
        GetComponent<TweenScale>().PlayForward();
    }
}
