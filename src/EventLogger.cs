/*
 * Keeps an in-memory list of log events in a singleton created on first access. Callers can fetch
 * or count the events of one exact type, and the events can be written to a text file as one
 * ToString line each.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class EventLogger {
        
	private static EventLogger instanceInternal;
	public static EventLogger instance {
		get{

			if (instanceInternal == null) {
				instanceInternal = new EventLogger ();
			}
			return instanceInternal;
		}
	}

	private List<LogEvent> loggedEvents = new List<LogEvent> ();

	public void LogEvent(LogEvent log){
		loggedEvents.Add (log);
	}

	public List<T> GetLogEvents<T>() where T : LogEvent{
		List<T> requestedEvents= new List<T> ();
		foreach (LogEvent le in loggedEvents) {
			// This is an exact type match, so events of a subclass of T are not returned.
			if( le.GetType() == typeof(T))
			{
				requestedEvents.Add((T)le);
			}
		}
		return requestedEvents;
	}

	public int GetLogEventCount<T>() where T : LogEvent{
		int res = 0;
		foreach (LogEvent le in loggedEvents) {
			if( le.GetType() == typeof(T))
			{
				res++;
			}
		}
		return res;
	}

	public void OutputLogfile(string path, bool forceRewrite = false){

		// Append mode writes only events not yet marked written, so repeated calls add each event
		// to the file once. The rewrite branch writes every event again.
		if(!forceRewrite)
		{
			if(!File.Exists(path))
			{
				File.Create(path).Close();
			}

			StreamWriter sw = new StreamWriter(path, true);
			
			foreach(LogEvent le in loggedEvents)
			{
				if(!le.written)
				{
				sw.WriteLine(le.ToString());
				le.written = true;

				}
				
			}
			sw.Close();

		}
		else
		{
		
			File.Delete(path);
			File.Create(path).Close();
			
			
			StreamWriter sw = new StreamWriter(path);
			
			foreach(LogEvent le in loggedEvents)
			{
				sw.WriteLine(le.ToString());
				le.written = true;

			}
			sw.Close();
		}
	}

}
