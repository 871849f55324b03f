/*
 * Stores save data shared by the whole game: the version it was written with and whether the intro
 * has been seen.
 */
using UnityEngine;

public class PublicSaveData
{
    public string gameVersion = "0.0.0";
    public bool isViewIntro;

    /// <summary>
    /// Stamps the running application version and marks the intro as unseen.
    /// </summary>
    public void InitData()
    {
        gameVersion = Application.version;
        isViewIntro = false;
    }
}
