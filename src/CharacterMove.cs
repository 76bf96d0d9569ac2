using UnityEngine;

/// <summary>
/// Player character movement script; Start and Update currently do nothing.
/// </summary>
public class CharacterMove: MonoBehaviour {
    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    }
}
