/*
 * Keeps the nextpeerGame flag for a running tournament game; ending it, by EndGame or a player
 * exit, clears the flag and stops ReportScoreCoroutine, which hands NGuiHud.Score to
 * BroadcastScore every three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NextPeerController : SingletonBehaviour<NextPeerController>
{
    public bool nextpeerGame = false;
    public string gameKey = "YOUR_NEXTPEER_GAME_KEY";


	// Use this for initialization
	void Start ()
    {
    }

    void OnDisable()
    {
    }


    public void LaunchNextpeerGame()
    {
    }

    public void EndGame()
    {
        StopReportingScore();
        nextpeerGame = false;
    }

    public void PlayerExitsTournament(uint finalScore)
    {
        if (!nextpeerGame)
            return;
        nextpeerGame = false;
        StopReportingScore();

    }

    private void BroadcastScore(uint score)
    {
        if (!nextpeerGame)
            return;
    }

    IEnumerator ReportScoreCoroutine()
    {
        while (true) {
            yield return new WaitForSeconds(3);
            BroadcastScore((uint)NGuiHud.Score);
        }
    }

    void StopReportingScore()
    {
        // Stopping by name reaches only a coroutine started by name, with
        // StartCoroutine("ReportScoreCoroutine").
        StopCoroutine("ReportScoreCoroutine");
    }

    
    
}
