/*
 * Replays this object's Animation from the beginning over and over, waiting a random delay between
 * MinimumStartTime and MaxStartTime before each play.
 */
using UnityEngine;

public class AnimationStarter : MonoBehaviour {

    private Animation _animation;

    public float MinimumStartTime = 8f;
    public float MaxStartTime = 16f;

    void Awake()
    {
        _animation = GetComponent<Animation>();
    }

	void Start ()    
    {
	    // The delay is the minimum plus a random extra of up to the difference, so 8 and 16 give 8
	    // to 16 seconds.
	    Invoke("StartAnimation", MinimumStartTime + Random.Range(0f, MaxStartTime - MinimumStartTime));
        
	}
    void StartAnimation()
    {
        _animation.Stop();
        _animation.Rewind();
        _animation.Play();

        Invoke("StartAnimation", MinimumStartTime + Random.Range(0f, MaxStartTime - MinimumStartTime)); 
    }
}
