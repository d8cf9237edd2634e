namespace DesertPaintCodex.Services;

/// <summary>
/// A list of constants that contain keys for settings
/// </summary>
public static class SettingKey {
    /// <summary>
    /// Settings are stored under these strings; renaming one loses values saved earlier.
    /// </summary>
    public const string PixelMultiplier = "pixelmultiplier";
    public const string ScreenIndex = "screenindex";
    public const string ScreenX = "screenx";
    public const string ScreenY = "screeny";
    public const string ScreenWidth = "screenwidth";
    public const string ScreenHeight = "screenheight";
}
