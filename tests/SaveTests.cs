/*
 * Checks the SaveService fallback: it reports ready only after IsReadySteamCloud, then saves,
 * loads and deletes a PublicSaveData under one key, with each load answering through its callback
 * within two frames.
 */
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void SaveServiceFallsBackToPlayerPrefsAndRoundTrips()
    {
        Host.Frame(); // runs SaveService's start-up hook, as the player does before the first scene
        Assert.False(SaveService.IsReady()); // Steam Cloud: no client here
        SaveService.IsReadySteamCloud();
        Assert.True(SaveService.IsReady());

        SaveService.Save("Public", new PublicSaveData { gameVersion = "1.2.3", isViewIntro = true });
        PublicSaveData loaded = null;
        // Nullable, so a callback that never ran fails both Assert.True and Assert.False.
        bool? found = null;
        SaveService.Load<PublicSaveData>("Public", (ok, data) => { found = ok; loaded = data; });
        Host.Frames(2);

        Assert.True(found);
        Assert.Equal("1.2.3", loaded.gameVersion);
        Assert.True(loaded.isViewIntro);

        // After the deletion, the same load reports nothing found.
        SaveService.Delete("Public");
        SaveService.Load<PublicSaveData>("Public", (ok, data) => found = ok);
        Host.Frames(2);
        Assert.False(found);
    }
}
