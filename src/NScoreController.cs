using UnityEngine;
using System.Collections;

public class NScoreController : MonoBehaviour
{
	//animations
	public UILabel ScoreLabel;
	public UILabel AddScoreLabel;
	public UILabel ComboScoreLabel;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// No effect: score is handled in NGuiHud.
	/// </summary>
	public void AddScore(int value, int combo = 0)
	{

	}

	IEnumerator AddScoreAnimation()
	{
		yield return 0;
	}
}
