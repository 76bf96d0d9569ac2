/*
 * Keeps the game's achievement tiers and rotating three-goal missions in static state and stores
 * them with PlayerPrefs. The static constructor of AchievementLibrary builds dict, keyed 0 to 15
 * in EAchivmentType order, where each AchievementSet holds three Achievement tiers with
 * thresholds. A set's progress counters are compared with each tier's MaxValue in
 * RecalculateAchivments, which marks reached tiers Done and records the next active tier for
 * global and for local tiers separately. Load restores counters and then Done/Used flags, and Save
 * writes both back. GetAchievements, OnAchievementDone and SyncAchievements all walk dict.Values
 * and each Elements array in the same way, so an element's position there is also its unlock index
 * and its slot in the cloud array.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Achievement
{
    /// <summary>
    /// The int value of each member is used as a dict key, both in MissionPresets and in Get, so
    /// the member order must match the literal keys 0 to 15 in the static constructor.
    /// </summary>
    public enum EAchivmentType
    {
        Coins,
        Points,
        Skeleton,
        CaveSkeleton,
        King,
        PerfectKill,
        DoubleKill,
        ThrowKill,
        Obstacle,
        Banner,
        Item,
        Distance,
        Combo,
        WinInCards,
        Collect,
        Social,
    }

    [HideInInspector]
    public string Name;
    public string Description;

    /// <summary>
    /// Set when RecalculateAchivments finds the threshold reached, or by SetDone, the mission
    /// skips, a cloud sync or Load; Save stores it together with Used.
    /// </summary>
    public bool Done;
    public bool Used;

    /// <summary>
    /// Chooses the counter a tier is measured against: GlobalValue when true, LocalValue when
    /// false. It also chooses which active index tracks the tier.
    /// </summary>
    public bool Global;

    /// <summary>
    /// Threshold: a tier counts as reached once its counter is greater than or equal to this value.
    /// </summary>
    public int MaxValue;

    public Achievement(string name, string description, int maxValue, bool isGlobal = false, bool done = false, bool used = false)
    {
        Name = name;
        Description = description;

        Done = done;
        Global = isGlobal;
        MaxValue = maxValue;
        Used = used;
    }
}

/// <summary>
/// A set is one kind of achievement. Its tiers are walked in array order, separately for global and
/// local tiers, with one progress counter and one active index for each kind.
/// </summary>
[System.Serializable]
public class AchievementSet
{
    [HideInInspector]
    public string Name = string.Empty;

    public Achievement[] Elements;

    /// <summary>
    /// GlobalValue is measured against global tiers and LocalValue against local tiers. Load reads
    /// both from the stored string.
    /// </summary>
    public int GlobalValue;
    public int LocalValue;

    /// <summary>
    /// This is the value for the current run. Save sets LocalValue to the larger of LocalValue and
    /// GameValue, so LocalValue keeps the best run seen.
    /// </summary>
    public int GameValue;

    /// <summary>
    /// These flags become true when no tier of that kind is left. Only Reset sets them back to
    /// false.
    /// </summary>
    public bool IsGlobalDone;
    public bool IsLocalDone;

    /// <summary>
    /// -1 means no tier of that kind is active. Otherwise the field holds the index in Elements of
    /// the first tier not yet reached.
    /// </summary>
    private int _activeLocal = -1;
    private int _activeGlobal = -1;

    /// <summary>
    /// Example: Coins tiers are 500, 5000 and 10000, all global, with GlobalValue 6000. Tiers 0 and
    /// 1 are marked Done, and tier 2 becomes _activeGlobal because 10000 &gt; 6000. The active
    /// indices are not cleared first, so a kind that already has an active tier is left untouched;
    /// Reset clears them before a fresh pass.
    /// </summary>
    public void RecalculateAchivments()
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            if (Elements[i].Global)
            {
                // Once an active tier has been found for this kind, later tiers of the same kind
                // are not checked at all.
                if (_activeGlobal == -1)
                {
                    if (Elements[i].MaxValue <= GlobalValue)
                    {
                        Elements[i].Done = true;
                    }
                    else
                    {
                        _activeGlobal = i;
                    }
                }
            }
            else
            {
                if (_activeLocal == -1)
                {
                    if (Elements[i].MaxValue <= LocalValue)
                    {
                        Elements[i].Done = true;
                    }
                    else
                    {
                        _activeLocal = i;
                    }
                }
            }
        }

        // A set with no local tiers, such as Coins, ends here with IsLocalDone true even though no
        // counter was compared.
        if (_activeLocal == -1)
        {
            IsLocalDone = true;
        }

        if (_activeGlobal == -1)
        {
            IsGlobalDone = true;
        }
    }

    /// <summary>
    /// Returns null when no tier of the requested kind is active, that is, when the index is -1.
    /// </summary>
    public Achievement GetActive(bool global = false)
    {
        int index = GetActiveIndex(global);
        Achievement toReturn = index == -1 ? null : Elements[index];

        return toReturn;
    }

    public int GetActiveIndex(bool global = false)
    {
        return global ? _activeGlobal : _activeLocal;
    }

    /// <summary>
    /// Marks the active tier Done and moves the active index to the next tier of the same kind
    /// after it. Example: with _activeGlobal 0 and tiers 1 and 2 global, SetDone(true) leaves
    /// _activeGlobal at 1. The active index must not be -1 here, because it is used to index
    /// Elements directly.
    /// </summary>
    public void SetDone(bool global = false)
    {
        bool noMoreYet = true;
        int activeIndex = global ? _activeGlobal : _activeLocal;
        Elements[activeIndex].Done = true;

        // The search only moves forward, so tiers before the active one are never made active
        // again.
        for (int i = activeIndex + 1; i < Elements.Length; i++)
        {
            if (Elements[i].Global == global)
            {
                activeIndex = i;
                noMoreYet = false;

                break;
            }
        }

        // When no later tier of this kind exists, the done flag is raised and the index goes to
        // -1, so GetActive returns null from then on.
        if (noMoreYet)
        {
            if (global)
            {
                IsGlobalDone = true;
                _activeGlobal = -1;
            }
            else
            {
                IsLocalDone = true;
                _activeLocal = -1;
            }
        }
        else
        {
            if(global)
            {
                activeIndex = _activeGlobal = activeIndex;
            }
            else
            {
                activeIndex = _activeLocal = activeIndex;
            }
        }
    }

    /// <summary>
    /// Clears the counters, done flags and active indices but not the Done or Used flags of the
    /// tiers. RecalculateAchivments has to run afterwards to choose active tiers again.
    /// </summary>
    internal void Reset()
    {
        GlobalValue = 0;
        LocalValue = 0;

        GameValue = 0;

        IsGlobalDone = false;
        IsLocalDone = false;

        _activeLocal = -1;
        _activeGlobal = -1;
    }
}

public static class AchievementLibrary
{
    /// <summary>
    /// Index into MissionPresets for the current mission. NextMissions moves it forward and Reset
    /// sets it back to 0.
    /// </summary>
    public static int ActiveMission = 0;
    /// <summary>
    /// Each preset holds rows of {set key in dict, tier index in that set}; a mission is complete
    /// when every row's tier is Done. Coins and Points hold three tiers, so the later presets take
    /// their top tier again.
    /// </summary>
    public static List<int[,]> MissionPresets;

    /// <summary>
    /// The static constructor runs before the class is first used, so MissionPresets and dict exist
    /// before Load, Save or any lookup touches them.
    /// </summary>
    static AchievementLibrary()
    {
        MissionPresets = new List<int[,]>()
        {
            new int[3,2] //0
            {
                {(int) Achievement.EAchivmentType.Coins, 0},
                {(int) Achievement.EAchivmentType.King, 0},
                {(int) Achievement.EAchivmentType.PerfectKill, 0}
            },
            new int[3, 2] //1
            {
                {(int) Achievement.EAchivmentType.Coins, 1},
                {(int) Achievement.EAchivmentType.Points, 0},
                {(int) Achievement.EAchivmentType.DoubleKill, 0}
            },
            new int[3, 2] //2
            {
                {(int) Achievement.EAchivmentType.King, 1},
                {(int) Achievement.EAchivmentType.Points, 1},
                {(int) Achievement.EAchivmentType.PerfectKill, 1}
            },
            new int[3, 2] //3
            {
                {(int) Achievement.EAchivmentType.Coins, 2},
                {(int) Achievement.EAchivmentType.CaveSkeleton, 0},
                {(int) Achievement.EAchivmentType.DoubleKill, 1}
            },
            new int[3, 2] //4
            {
                {(int) Achievement.EAchivmentType.Coins, 2},
                {(int) Achievement.EAchivmentType.Points, 2},
                {(int) Achievement.EAchivmentType.ThrowKill, 0}
            },
            new int[3, 2] //5
            {
                {(int) Achievement.EAchivmentType.Skeleton, 0},
                {(int) Achievement.EAchivmentType.ThrowKill, 1},
                {(int) Achievement.EAchivmentType.Obstacle, 0}
            },
            new int[3, 2] //6
            {
                {(int) Achievement.EAchivmentType.Obstacle, 1},
                {(int) Achievement.EAchivmentType.Banner, 0},
                {(int) Achievement.EAchivmentType.Points, 2}
            },
            new int[3, 2] //7
            {
                {(int) Achievement.EAchivmentType.Coins, 2},
                {(int) Achievement.EAchivmentType.Points, 2},
                {(int) Achievement.EAchivmentType.Item, 0}
            },
            new int[3, 2] //8
            {
                {(int) Achievement.EAchivmentType.Skeleton, 1},
                {(int) Achievement.EAchivmentType.Banner, 1},
                {(int) Achievement.EAchivmentType.Distance, 0}
            },
            new int[3, 2] //9
            {
                {(int) Achievement.EAchivmentType.Distance, 1},
                {(int) Achievement.EAchivmentType.Combo, 0},
                {(int) Achievement.EAchivmentType.WinInCards, 0}
            }
        };

        // The literal keys must equal the int values of EAchivmentType, because presets and Get
        // reach sets by casting enum members. Load also relies on them, since it indexes dict[i]
        // for i from 0 to Count-1.
        dict = new Dictionary<int, AchievementSet>()
        {
            {0, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Coins.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Treasure of Asgard",
                                "Collect 500 Coins", 
                                500, 
                                true),
                            new Achievement(
                                "Treasure of Asgard",
                                "Collect 5000 Coins",
                                5000, 
                                true),
                            new Achievement(
                                "Treasure of Asgard",
                                "Collect 10000 Coins",
                                10000, 
                                true)
                        }
                    }
            },
            {1, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Points.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "The Best Score of Midgard",
                                "Achieve 2000 Points In One Run", 
                                2000, 
                                false),
                            new Achievement(
                                "The Best Score of Midgard",
                                "Achieve 15000 Points In One Run",
                                15000, 
                                false),
                            new Achievement(
                                "The Best Score of Midgard",
                                "Achieve 45000 Points In One Run",
                                45000,
                                false)
                        }
                    }
            },
            {2, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Skeleton.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Skeleton's Butcher",
                                "Destroy 75 Skeletons", 
                                75, 
                                true),
                            new Achievement(
                                "Skeleton's Butcher",
                                "Destroy 400 Skeletons",
                                400, 
                                true),
                            new Achievement(
                                "Skeleton's Butcher",
                                "Destroy 1500 Skeletons",
                                1500, 
                                true)
                        }
                    }
            },
            {3, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.CaveSkeleton.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Svartalfheim Enthusiast",
                                "Destroy 60 Cave Skeletons", 
                                60, 
                                true),
                            new Achievement(
                                "Svartalfheim Enthusiast",
                                "Destroy 300 Cave Skeletons",
                                300, 
                                true),
                            new Achievement(
                                "Svartalfheim Enthusiast",
                                "Destroy 1200 Cave Skeletons",
                                1200, 
                                true)
                        }
                    }
            },
            {4, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.King.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Interregnum",
                                "Destroy 55 King Skeletons", 
                                55, 
                                true),
                            new Achievement(
                                "Interregnum",
                                "Destroy 350 King Skeletons",
                                350, 
                                true),
                            new Achievement(
                                "Interregnum",
                                "Destroy 999 King Skeletons",
                                999, 
                                true)
                        }
                    }
            },
            {5, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.PerfectKill.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Lethal Vortex",
                                "Destroy 85 enemies with perfect hit", 
                                85, 
                                true),
                            new Achievement(
                                "Lethal Vortex",
                                "Destroy 550 enemies with perfect hit",
                                550, 
                                true),
                            new Achievement(
                                "Lethal Vortex",
                                "Destroy 950 enemies with perfect hit",
                                950, 
                                true)
                        }
                    }
            },
            {6, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.DoubleKill.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Prepare to Die",
                                "Make 40 Double Kills", 
                                40, 
                                true),
                            new Achievement(
                                "Prepare to Die",
                                "Make 350 Double Kills",
                                350, 
                                true),
                            new Achievement(
                                "Prepare to Die",
                                "Make 777 Double Kills",
                                777, 
                                true)
                        }
                    }
            },
            {7, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.ThrowKill.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Bullseye",
                                "Destroy 80 enemies with throw hit", 
                                80, 
                                true),
                            new Achievement(
                                "Bullseye",
                                "Destroy 500 enemies with throw hit",
                                500, 
                                true),
                            new Achievement(
                                "Bullseye",
                                "Destroy 1200 enemies with throw hit",
                                1200, 
                                true)
                        }
                    }
            },
            {8, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Obstacle.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "My Own Way",
                                "Destroy 90 Obstacles on the way ", 
                                90, 
                                true),
                            new Achievement(
                                "My Own Way",
                                "Destroy 400 Obstacles on the way",
                                400, 
                                true),
                            new Achievement(
                                "My Own Way",
                                "Destroy 1300 Obstacles on the way",
                                1300, 
                                true)
                        }
                    }
            },
            {9, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Banner.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "New Look, New Possibilities",
                                "Collect 10 Banners", 
                                10, 
                                true),
                            new Achievement(
                                "New Look, New Possibilities",
                                "Collect 20 Banners",
                                20, 
                                true),
                            new Achievement(
                                "New Look, New Possibilities",
                                "Collect ALL Banners",
                                32, 
                                true)
                        }
                    }
            },
            {10, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Item.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Good Gear for Bad Times",
                                "Unlock 5 Swords or Armors", 
                                5, 
                                true),
                            new Achievement(
                                "Good Gear for Bad Times",
                                "Unlock 10 Swords or Armors",
                                10, 
                                true),
                            new Achievement(
                                "Good Gear for Bad Times",
                                "Unlock ALL Swords and Armors",
                                14, 
                                true)
                        }
                    }
            },
            {11, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Distance.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Run Viking, Run",
                                "Reach distance of 2000 meters", 
                                2000, 
                                false),
                            new Achievement(
                                "Run Viking, Run",
                                "Reach distance of 10000 meters",
                                10000,
                                false),
                            new Achievement(
                                "Run Viking, Run",
                                "Reach distance of 27000 meters",
                                27000,
                                false)
                        }
                    }
            },
            {12, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Combo.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Search and Destroy",
                                "Collect 60 Combos",
                                60,
                                false),
                            new Achievement(
                                "Search and Destroy",
                                "Collect 250 Combos",
                                250,
                                false),
                            new Achievement(
                                "Search and Destroy",
                                "Collect 700 Combos",
                                700,
                                false)
                        }
                    }
            },
            {13, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.WinInCards.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Loki's privileged one",
                                "Win 40 Diamonds in Card Game", 
                                40, 
                                true),
                            new Achievement(
                                "Loki's privileged one",
                                "Win 100 Diamonds in Card Game",
                                100, 
                                true),
                            new Achievement(
                                "Loki's privileged one",
                                "Win 250 Diamonds in Card Game",
                                250, 
                                true)
                        }
                    }
            },
            {14, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Collect.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Great Power, Great Responsibility",
                                "Collect 60 Power-ups", 
                                60, 
                                true),
                            new Achievement(
                                "Great Power, Great Responsibility",
                                "Collect 350 Power-ups",
                                350, 
                                true),
                            new Achievement(
                                "Great Power, Great Responsibility",
                                "Collect 900 Power-ups",
                                900, 
                                true)
                        }
                    }
            },
            {15, new AchievementSet()
                {
                    Name = Achievement.EAchivmentType.Social.ToString(),
                    Elements =  new Achievement[3]
                        {
                            new Achievement(
                                "Share the Good with Others",
                                "Login To Facebook", 
                                1, 
                                true),
                            new Achievement(
                                "Share the Good with Others",
                                "Share Your Score",
                                1, 
                                true),
                            new Achievement(
                                "Share the Good with Others",
                                "Share game with Your friends",
                                1, 
                                true)
                        }
                    }
            },
        };
    }

    /// <summary>
    /// Flattens the sets in dict.Values order, tier by tier. With 16 sets of three tiers the result
    /// has 48 entries, and an entry's position is the count that OnAchievementDone and
    /// SyncAchievements use for the same element.
    /// </summary>
    public static Achievement[] GetAchievements()
    {
        List<Achievement> toConvert = new List<Achievement>();

        foreach (AchievementSet set in dict.Values)
        {
            foreach (var element in set.Elements)
            {
                toConvert.Add(element);
            }
        }
        return toConvert.ToArray();
    }

    /// <summary>
    /// Returns the sets in the same dict.Values order as GetAchievements.
    /// </summary>
    public static AchievementSet[] GetAchievementSets()
    {
        List<AchievementSet> toConvert = new List<AchievementSet>();

        foreach (AchievementSet set in dict.Values)
        {
            toConvert.Add(set);
        }
        return toConvert.ToArray();
    }

    /// <summary>
    /// In mission mode, the set is returned only while the active preset has a row for this key
    /// whose tier is not yet Done; otherwise the result is null. Example: in preset 1, Get(Coins,
    /// true) returns the Coins set until Coins tier 1 (5000) is Done. Outside mission mode the set
    /// is returned directly, and a missing key throws.
    /// </summary>
    public static AchievementSet Get(int index, bool mission)
    {
        if(mission)
        {
            for(int i=0; i<MissionPresets[ActiveMission].GetLength(0); ++i)
            {
                if(index == MissionPresets[ActiveMission][i,0])
                {
                    if(!dict[index].Elements[MissionPresets[ActiveMission][i,1]].Done)
                    {
                        return dict[index];
                    }
                }
            }

            return null;
        }
        else
            return dict[index];
    }


    /// <summary>
    /// The break leaves only the inner loop, but done stays false after it, so the result is true
    /// only if every tier in every set is Done.
    /// </summary>
    public static bool IsComplete()
    {
        bool done = true;

        foreach (AchievementSet set in dict.Values)
        {
            foreach (var element in set.Elements)
            {
                if (!element.Done)
                {
                    done = false;
                    break;
                }
            }
        }

        return done;
    }

    /// <summary>
    /// A mission is complete when every row's tier is Done. Preset 0, for example, needs tier 0 of
    /// Coins, King and PerfectKill.
    /// </summary>
    public static bool IsMissionComplete()
    {
        int[,] mission = MissionPresets[ActiveMission];

        bool ret = true;
        for(int i=0; i<mission.GetLength(0); ++i)
        {
            if(!dict[mission[i,0]].Elements[mission[i,1]].Done)
            {
                ret = false;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// The value is clamped to the last preset: with ten presets, ActiveMission stays at 9 once it
    /// gets there.
    /// </summary>
    public static void NextMissions()
    {    
        ActiveMission = Mathf.Min(ActiveMission+1, MissionPresets.Count-1);
    }

    /// <summary>
    /// Marks the first unfinished row of the active preset Done, then saves even when every row was
    /// already finished. It neither advances ActiveMission nor calls OnAchievementDone.
    /// </summary>
    public static void SkipMission()
    {
        int[,] mission = MissionPresets[ActiveMission];
        Achievement toDone = null;
        for (int i = 0; i < mission.GetLength(0); ++i)
        {
            if (!dict[mission[i, 0]].Elements[mission[i, 1]].Done)
            {
                toDone = dict[mission[i, 0]].Elements[mission[i, 1]];
                break;
            }
        }

        if (toDone != null)
        {
            toDone.Done = true;
        }

        Save();
    }

    /// <summary>
    /// i selects a row of the active preset, 0 to 2 for the three-row presets. The tier is saved
    /// and reported for unlock only if it was not already Done.
    /// </summary>
    public static void SkipMission(int i)
    {
        int[,] mission = MissionPresets[ActiveMission];
        Achievement toDone = null;
        if (!dict[mission[i, 0]].Elements[mission[i, 1]].Done)
        {
            toDone = dict[mission[i, 0]].Elements[mission[i, 1]];
        }

        if (toDone != null)
        {
            toDone.Done = true;
            Save();
            OnAchievementDone(toDone);
        }
    }

    /// <summary>
    /// Finds the element by reference while counting positions in the GetAchievements order, and
    /// passes that position to UnlockAchievement. An element that is not in dict unlocks nothing.
    /// </summary>
    public static void OnAchievementDone(Achievement completeAchievement)
    {
        int count = 0;

        foreach (AchievementSet set in dict.Values)
        {
            foreach (var element in set.Elements)
            {
                if (completeAchievement == element)
                {
                    SingletonBehaviour<GooglePlayServicesController>.Instance.UnlockAchievement(count);
                }
                count++;
            }
        }
    }

    /// <summary>
    /// Merges local and cloud flags by OR. If local is Done and cloud is not, the returned slot
    /// becomes true; if the cloud has it and local does not, the local element is marked Done. The
    /// returned array always has the cloud array's length.
    /// </summary>
    public static bool[] SyncAchievements(bool[] cloudAchievements)
    {
        int count = 0;
        bool[] toReturn = new bool[cloudAchievements.Length];

        foreach (AchievementSet set in dict.Values)
        {
            foreach (var element in set.Elements)
            {
                // Elements past the end of the cloud array are not merged; a warning is logged for
                // each one.
                if (count < toReturn.Length)
                {
                    toReturn[count] = cloudAchievements[count];

                    if (element.Done != cloudAchievements[count])
                    {
                        if(element.Done)
                        {
                            toReturn[count] = true;
                        }
                        else
                        {
                            element.Done = true;
                        }                        
                    }
                }
                else
                {
                    Debug.LogWarning("Achievements exceeded: count " + toReturn.Length);
                }
                count++;
            }
        }

        // After the merge, the result is saved and the score and menu singletons are refreshed so
        // they show the merged flags.
        Save();
        SingletonBehaviour<ScoreScript>.Instance.UpdateMissions();
        SingletonBehaviour<MenuAchivments>.Instance.setAchivments();

        return toReturn;
    }

    /// <summary>
    /// Reports whether row i of the active preset is Done.
    /// </summary>
    public static bool GetMissionStatus(int i)
    {
        int[,] mission = MissionPresets[ActiveMission];
        return dict[mission[i, 0]].Elements[mission[i, 1]].Done;
    }


    /// <summary>
    /// All sets share this dictionary. It is filled once by the static constructor and changed in
    /// place afterwards.
    /// </summary>
    public static Dictionary<int, AchievementSet> dict;

    /// <summary>
    /// Order matters: counters are restored and recalculated first, which sets Done from thresholds
    /// and picks the active tiers. The stored Done/Used flags then overwrite Done, and finally
    /// ActiveMission is moved past finished missions.
    /// </summary>
    public static void Load()
    {
        string achievementsLocal = PlayerPrefs.GetString("Achievements");
        
        // When the key is missing, GetString returns an empty string, so the split yields one
        // empty entry and the loop below does not run.
        string[] splitAchievement = achievementsLocal.Split(new char[] { ';' });

        // Save ends the string with ';', so the split leaves an empty last entry. Example:
        // "3;7;0;2;" splits into five entries, and the loop reads the pairs (3,7) for set 0 and
        // (0,2) for set 1.
        for(int i = 0; i < splitAchievement.Length - 1; i += 2)
        {
            dict[i / 2].LocalValue = int.Parse(splitAchievement[i]);
            dict[i / 2].GlobalValue = int.Parse(splitAchievement[i+1]);

            dict[i / 2].RecalculateAchivments();
        }

        string achievementCompleted = PlayerPrefs.GetString("AchievementsComplete");

        if (achievementCompleted != string.Empty)
        {
            string[] splitCompleted = achievementCompleted.Split(new char[] { ';' });

            // j walks the stored "Done;Used" pairs in the same set and tier order that Save
            // writes. The string must hold two entries for every tier, or bool.Parse or the index
            // will fail.
            for(int i = 0, j = 0; i < dict.Values.Count; i++)
            {
                for(int h = 0; h < dict[i].Elements.Length; )
                {
                    dict[i].Elements[h].Done = bool.Parse(splitCompleted[j]);
                    dict[i].Elements[h].Used = bool.Parse(splitCompleted[j+1]);
                    h++;
                    j+=2;
                }
            }
        }

        // Skips past missions that were already finished. The IsComplete check stops the loop once
        // everything is done, and the last preset stops it once every mission is done.
        while(IsMissionComplete() && !IsComplete() && ActiveMission < MissionPresets.Count - 1)
        {
            NextMissions();
        }
    }

    /// <summary>
    /// Builds "LocalValue;GlobalValue;" for each set and "Done;Used;" for each tier, in dict.Values
    /// order. Bools are written as True or False, which bool.Parse reads back in Load.
    /// </summary>
    public static void Save()
    {
        string saveGlobal = string.Empty;

        foreach (AchievementSet set in dict.Values)
        {
            // Saving has a side effect: LocalValue is raised to GameValue when GameValue is
            // larger.
            set.LocalValue = Mathf.Max(set.LocalValue, set.GameValue);

            saveGlobal += set.LocalValue + ";" + set.GlobalValue + ";";
        }

        string saveLocal = string.Empty;

        foreach (AchievementSet set in dict.Values)
        {
            foreach (var element in set.Elements)
            {
                saveLocal += element.Done + ";" + element.Used + ";";
            }
        }

        PlayerPrefs.SetString("AchievementsComplete", saveLocal);
        PlayerPrefs.SetString("Achievements", saveGlobal);        
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Clears every set and every tier and returns to mission 0. Save then overwrites the stored
    /// progress.
    /// </summary>
    public static void Reset()
    {
        foreach(AchievementSet set in dict.Values)
        {
            set.Reset();
            foreach(var element in set.Elements)
            {
                element.Done = false;
                element.Used = false;
            }

            // With the counters at zero, this makes the first tier of each kind active again,
            // since every tier defined above has a positive MaxValue.
            set.RecalculateAchivments();
        }

        ActiveMission = 0;
        Save();
    }
}
