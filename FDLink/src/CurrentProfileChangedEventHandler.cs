namespace FDLink
{
    /// <summary>
    /// Handler receiving three untyped objects: recognizer, user manager and user settings.
    /// </summary>
    public delegate void CurrentProfileChangedEventHandler(object recognizer, object userManager, object userSettings);
}
