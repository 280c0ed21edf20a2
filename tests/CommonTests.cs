/*
 * Checks the shared level table: the default lock value for each truck, the default time, an empty
 * result past the last level, and that writes and reloads pass through PlayerPrefs.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CommonTests
{
    [Fact]
    public void LockTableAndTimesDefaultPerTruckAndChangesAreSavedAndReadBack()
    {
        EngineHost.Reset();
        // Level 0 starts unlocked for every truck and level 28 starts locked; level 30 has no
        // entry, so the lookup returns an empty string.
        for (int t = 0; t < Common.totalPlayerTrucks; t++)
        {
            Assert.Equal("no", Common.getGameDictionaryData("level0player" + t + "locked"));
            Assert.Equal("yes", Common.getGameDictionaryData("level28player" + t + "locked"));
        }
        Assert.Equal("120", Common.getGameDictionaryData("level29time"));
        Assert.Equal("", Common.getGameDictionaryData("level30player0locked"));

        Common.savePlayerData();
        Assert.Equal("yes", PlayerPrefs.GetString("level28player3locked"));
        // changeGameDictionary writes to PlayerPrefs straight away, with no extra savePlayerData
        // call.
        Common.changeGameDictionary("level28player3locked", "no");
        Assert.Equal("no", PlayerPrefs.GetString("level28player3locked"));
        PlayerPrefs.SetString("level28player3locked", "yes");
        // getPlayerData reloads the prefs over the in-memory table, so the "yes" written behind
        // its back wins.
        Common.getPlayerData();
        Assert.Equal("yes", Common.getGameDictionaryData("level28player3locked"));
    }
}
