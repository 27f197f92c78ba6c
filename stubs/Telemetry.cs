// Stand-in for the maker's online telemetry service, which can't be had here: each event is
// written to the program's log as one line and nothing is sent.

/// <summary>
/// Records one telemetry event a line in the log. Log.logError itself calls SendTelemetry, so
/// this writes at info level and never back through logError.
/// </summary>
public class Telemetry
{
    public void SendTelemetry(string sType, string sData)
    {
        Log.logInfo("Telemetry [" + sType + "] " + sData);
    }
}
