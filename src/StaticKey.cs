// PlayerPrefs key names
public static class StaticKey
{
    /// <summary>
    /// Renaming any of these strings loses what was saved under the old name, since reads then fall
    /// back to their default values.
    /// </summary>
    public const string LevelToPlay = "LevelToPlay";
    public const string AutoFire = "AutoFire";
    public const string LevelCompleteByUser = "LevelCompleteByUser";

    // Guns bought in the store
    public const string Product_MP5 = "Product_MP5";
    public const string Product_ShootGun = "Product_ShootGun";
    public const string Product_AK47 = "Product_AK47";

    public const string Cash = "Cash";
    public const string MusicVolume = "MusicVolume";
    public const string SoundVolume = "SoundVolume";
}
