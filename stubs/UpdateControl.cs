// Stand-in for the maker's online update service, which can't be had here: a version check is
// only logged, and the program is never changed.

public static class UpdateControl
{
    /// <summary>
    /// Nothing updates the program here, so it never has just been updated.
    /// </summary>
    public static bool bJustUpdated = false;

    public static void CheckVersion(bool bCheck, bool bAutoUpdate, bool bBeta)
    {
        if (!bCheck)
            return;
        Log.logInfo("Version check requested (auto update=" + bAutoUpdate + ", beta=" + bBeta + "): no update service is reachable here");
    }
}
