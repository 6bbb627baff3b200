/*
 * Logs that a map was loaded, with its name appended directly after the base prefix.
 */
using System;

public class LoadMapLogEvent : LogEvent
{
    public string MapName;

    public LoadMapLogEvent(string mapName)
    {
        this.eventID = "LDMAP";
        this.MapName = mapName;
        this.timeStamp = DateTime.Now;
    }

    public override string ToString()
    {
        return base.ToString() + MapName;
    }
}
