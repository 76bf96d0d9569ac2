using UnityEngine;

public class BonusLevelController : MonoBehaviour {
    /// <summary>
    /// Static so the clip can resume at a time set before this scene object starts.
    /// </summary>
    static public float animationTime = 0;
    
    // Use this for initialization
    void Start ()
    {
        GetComponent<Animation>()["Take 001"].time = animationTime;
    }

    // Update is called once per frame
    void Update () {
	
	}
}
