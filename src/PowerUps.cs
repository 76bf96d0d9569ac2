/*
 * Serializable power-up spawn settings: an overall probability, relative weights for six power-up
 * types, their prefabs and a parent transform. Normalize turns the six weights into ascending
 * cumulative thresholds ending at 1, so one uniform draw in [0,1) can be matched against the first
 * threshold it falls below.
 */
using UnityEngine;
using System;

[Serializable]
public class PowerUps
{
    public bool IsTowerSpawn = false;
    public float Probability = 0.1f;
    public float LifeSpawnProbability = 0.25f;
    public float BonusLevelSpawnProbability = 0.5f;
    public float DoublePointsSpawnProbability = 0.75f;
    public float CollectAllSpawnProbability = 1.0f;
    public float DailyChallangeProbability = 1.0f;
    public float MysteryBoxProbability = 1.0f;

    public float[] TowerSpawnProbability = new float[] { 0.0f, 0.5f, 0.8f };

    public GameObject PrefabPowerUpLife = null;
    public GameObject PrefabPowerUpBonus = null;
    public GameObject PrefabCollectAll = null;
    public GameObject PrefabDoublePoints = null;
    public GameObject PrefabChallange = null;
    public GameObject PrefabMysteryBox = null;
    public GameObject PrefabTower = null;

    public Transform PowerUpParent = null;

    /// <summary>
    /// Divides each weight by the total and adds the running sum. With the defaults 0.25, 0.5,
    /// 0.75, 1, 1, 1 (sum 4.5) the results are about 0.056, 0.167, 0.333, 0.556, 0.778 and 1.0.
    /// Running it again on values that are already cumulative yields different thresholds, and a
    /// zero total gives NaN.
    /// </summary>
    public void Normalize()
    {
        float sum = LifeSpawnProbability +
                    BonusLevelSpawnProbability +
                    DoublePointsSpawnProbability +
                    CollectAllSpawnProbability +
                    DailyChallangeProbability + 
                    MysteryBoxProbability;

        float s = 0.0f;
        LifeSpawnProbability = LifeSpawnProbability / sum;
        s = LifeSpawnProbability;

        BonusLevelSpawnProbability = s + (BonusLevelSpawnProbability / sum);
        s = BonusLevelSpawnProbability;

        DoublePointsSpawnProbability = s + (DoublePointsSpawnProbability / sum);
        s = DoublePointsSpawnProbability;

        CollectAllSpawnProbability = s + (CollectAllSpawnProbability / sum);
        s = CollectAllSpawnProbability;

        DailyChallangeProbability = s + (DailyChallangeProbability / sum);
        s = DailyChallangeProbability;

        MysteryBoxProbability = s + (MysteryBoxProbability / sum);
    }
}
