/*
 * Holds an inspector-chosen GameObject and index; Start and Update do nothing.
 */
using UnityEngine;

public class AGUITween : MonoBehaviour{
    public GameObject ChosenTweenObject;
    public int ChoiceIndex;
    
    private void Start(){
    }

    private void Update(){
    }
}
