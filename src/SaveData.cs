/*
 * Player save state: currency, lives, per-level stars, time badges and personal bests, volumes and
 * play statistics. The constructor sets starting values: 200 collectables, 32 lives, both
 * first-time flags set and full volumes. levelStars does double duty: a missing key means locked
 * or not completed, and any positive value counts as completed. Unlock methods write 4, which also
 * marks the level completed. GetTotalNumberOfStars maps stored values to star counts, so the
 * stored value is not itself a star total.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;

[Serializable]
public class SaveData
{
	public Currency currency;

	public int currentLives = 0;
	public int currentMaxLives = 0;
	public float currentWaitLifeTime;
	public Dictionary<int, int> levelStars = new Dictionary<int, int>();

	public bool firstTimeOpen = false;
	public bool firstScreenWrap = false;

    public Dictionary<int, int> levelTimeBadges = new Dictionary<int, int>();
	public Dictionary<int, float> levelPersonalBests = new Dictionary<int, float>();

    public DateTime savedExitTime;
    public float sfxVolume = 1;
    public float musicVolume = 1;
    public float timeSpentPlaying;

    public int totalDeaths;
    public int totalCompletions;
    public int adsWatched;

    public SaveData()
    {
        currency = new Currency();
        currency.collectables = 200;
        firstTimeOpen = true;
        firstScreenWrap = true;
        currentMaxLives = 32;
        currentLives = currentMaxLives;
        currentWaitLifeTime = 500;
        levelStars = new Dictionary<int, int>();
        levelTimeBadges = new Dictionary<int, int>();
        levelPersonalBests = new Dictionary<int, float>();
        savedExitTime = new DateTime();
        sfxVolume = 1;
        musicVolume = 1;
        timeSpentPlaying = 0;
    }
    /// <summary>
    /// Runs after deserialization so that these two dictionaries are never left null.
    /// </summary>
    [OnDeserialized]
    private void DeserializeCallback(StreamingContext context)
    {
        if (levelPersonalBests == null)
        {
            levelPersonalBests = new Dictionary<int, float>();
        }
        if (levelTimeBadges == null)
        {
            levelTimeBadges = new Dictionary<int, int>();
        }
    }

    /// <summary>
    /// A negative index reads level 0; a missing key returns 0.
    /// </summary>
    public int ValidateLevelStars(int levelIndex)
    {
        int numStars = 0;

        if(levelIndex < 0)
        {
            levelIndex = 0;
        }
        if (levelStars.TryGetValue(levelIndex, out numStars))
        {
            numStars = levelStars[levelIndex];
        }
        return numStars;
    }

    /// <summary>
    /// Mapping: 1 gives 1, 2 gives 2, 3 gives 2, 4 gives 3, and any other value gives 0. For
    /// example, stored values 1, 3 and 4 total 6.
    /// </summary>
    public int GetTotalNumberOfStars()
    {
        int count = 0;
        var starList = levelStars.Values;
        foreach (var numStars in starList)
        {
            switch (numStars)
            {
                case 1:
                    count += 1;
                    break;
                case 2:
                    count += 2;
                    break;
                case 3:
                    count += 2;
                    break;
                case 4:
                    count += 3;
                    break;
                default:
                    break;
            }
        }
        return count;
    }
    public void UnlockLevel(int levelIndex)
    {
        levelStars[levelIndex] = 4;
    }
    /// <summary>
    /// Removing the key makes IsLevelCompleted return false for that level.
    /// </summary>
    public void LockLevel(int levelIndex)
    {
        int numStars = 0;
        if(levelStars.TryGetValue(levelIndex, out numStars))
        {
            levelStars.Remove(levelIndex);//if it exists
        }
    }

    public void UnlockAllLevels(int totalLevels)
    {
        for (int i = 0; i < totalLevels; i++)
        {
            levelStars[i] = 4;
        }
    }
    /// <summary>
    /// Covers indices 0 through totalLevels inclusive.
    /// </summary>
    public void LockAllLevels(int totalLevels)
    {
        int numStars = 0;
        for (int i = totalLevels; i >= 0; i--)
        {
            if (levelStars.TryGetValue(i, out numStars))
            {
                levelStars.Remove(i);//if it exists
            }
        }
    }

    /// <summary>
    /// Any positive value counts, including the 4 written by the unlock methods.
    /// </summary>
    public bool IsLevelCompleted(int levelIndex)
    {
        if(!levelStars.ContainsKey(levelIndex))
        {
            return false;
        }
        return levelStars[levelIndex] > 0;
    }
}
