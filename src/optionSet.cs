/*
 * Data record holding a save version, level times, death count and unlocked level.
 */
using System.Collections.Generic;

public struct optionSet
{
    public int SaveVersion;
    public List<int> LevelTimes;
    public int Deaths;
    public int UnlockedLevel;
}
