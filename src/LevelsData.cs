/*
 * Asset holding the level list, shown in pages of 10.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "LevelData", menuName = "Data/Level Data", order = 1)]
public class LevelsData : SerializedScriptableObject
{
    [ListDrawerSettings(NumberOfItemsPerPage = 10)]
    public List<Level> levels;
}
