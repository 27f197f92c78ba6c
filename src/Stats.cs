using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Named usage counters. The log's writer thread and the folder watcher call in too, so every
/// access takes the lock.
/// </summary>
public static class Stats
{
    private static Dictionary<string, long> Counters = new Dictionary<string, long>();

    public static void IncreaseCounter(string sName, long lValue)
    {
        lock (Counters)
        {
            long lCurrent;
            Counters.TryGetValue(sName, out lCurrent);
            Counters[sName] = lCurrent + lValue;
        }
    }

    public static void UpdateCounter(string sName, long lValue)
    {
        lock (Counters)
            Counters[sName] = lValue;
    }

    public static long GetCounter(string sName)
    {
        long lValue;
        lock (Counters)
            Counters.TryGetValue(sName, out lValue);
        return lValue;
    }

    /// <summary>
    /// One "NAME=value" line a counter, joined by "\r\n".
    /// </summary>
    public static string GetCounters()
    {
        lock (Counters)
            return string.Join("\r\n", Counters.Select(c => c.Key + "=" + c.Value));
    }
}
