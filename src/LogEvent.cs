/*
 * Base for logged events; the text form starts with the timestamp and event code, tab-separated.
 */
using System;

public abstract class LogEvent
{
	public string eventID;	
	public DateTime timeStamp;
	public bool written;

    public override string ToString()
    {
		return string.Format("{0}\t{1}\t", timeStamp, eventID);
    }
}
