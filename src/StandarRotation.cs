/*
 * Each frame sets a slow wobble of the local rotation: pitch swings between −7° and −3°, yaw stays
 * within ±2° of 180°, and roll within ±1°.
 */
using UnityEngine;

public class StandarRotation : MonoBehaviour{
    private void Update(){
        transform.localRotation = Quaternion.Euler(new Vector3(Mathf.Sin(Time.time * 0.5f * 1.57f) * 2f - 5f
                                                             , 180f + Mathf.Sin(Time.time * 1f * 1.57f) * 2f
                                                             , Mathf.Sin(Time.time * 0.25f * 1.57f)));
    }   
}
