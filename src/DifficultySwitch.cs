/*
 * Toggles the saved difficulty between 0 and 1 and shows the matching info object.
 */
using UnityEngine;

public class DifficultySwitch : MonoBehaviour {

    private bool isHard;
    public GameObject HardInfoObject;
    public GameObject EasyInfoObject;

	void Start () {
        // Start reapplies the stored level through Swap: level 1 gives isHard false, so Swap sets
        // 1 again; any other stored value ends as 0.
        isHard = UserData.difficultyLevel == 1 ? false : true;
        Swap();
	}
	
    public void Swap()
    {
        if (isHard)
        {
            UserData.difficultyLevel = 0;
            HardInfoObject.SetActive(false);
            EasyInfoObject.SetActive(true);
        }
        else
        {
            UserData.difficultyLevel = 1;
            HardInfoObject.SetActive(true);
            EasyInfoObject.SetActive(false);
        }

        isHard = !isHard;
        UserData.Save();
    }
}
