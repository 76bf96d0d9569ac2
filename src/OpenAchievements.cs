/*
 * Clicking this object opens the achievements screen through GooglePlayServicesController.
 */
using UnityEngine;

public class OpenAchievements : MonoBehaviour {
	void OnClick() {
		SingletonBehaviour<GooglePlayServicesController>.Instance.ShowAchievements();
	}
	
}
