/*
 * Forwards analytics calls from C# to a Java plugin class through a static AndroidJavaClass
 * handle. Initialize must run first: it stores the key, creates the handle, calls init and then
 * starts a session. While the handle is null, no plugin call is made. Event methods flatten their
 * dictionary into an alternating name/value string array. Pausing, resuming and quitting end or
 * restart the session, and Cleanup ends it and drops the handle.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryTracking_Android
{
	private static AndroidJavaClass m_FlurryAndroid = null;
	private static string m_FlurryKey;
	
	public FlurryTracking_Android ()
	{
	}
	
	public static void Initialize(string flurryKey) {
        m_FlurryKey = flurryKey;
		m_FlurryAndroid = new AndroidJavaClass("com.Flurry.FlurryPlugin");
		if (m_FlurryAndroid != null) {
			m_FlurryAndroid.CallStatic("init", m_FlurryKey);
		}
		
		if(m_FlurryAndroid != null) {
			m_FlurryAndroid.CallStatic("flurryOnStartSession", m_FlurryKey);
		}
    }
	
	public static void LogEvent(string eventName, Dictionary<string, string> parameters) {
		string[] paramString = BuildParameterString(parameters);
		if (m_FlurryAndroid != null) {
			m_FlurryAndroid.CallStatic("flurryLogEvent", eventName, paramString);
		}
	}
	
	public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null) {
		string[] paramString = BuildParameterString(parameters);
		if (m_FlurryAndroid != null) {
			m_FlurryAndroid.CallStatic("flurryStartTimedEvent", eventName, paramString);
		}
	}
	
	public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null) {
		string[] paramString = BuildParameterString(parameters);
		if (m_FlurryAndroid != null) {
			m_FlurryAndroid.CallStatic("flurryEndTimedEvent", eventName, paramString);
		}
	}
	
	public static void LogError(string errorName, string message) {
		if (m_FlurryAndroid != null) {
			m_FlurryAndroid.CallStatic("flurryLogError", errorName, message);
		}
	}
	
	public static void LogPageView() {
        if (m_FlurryAndroid != null) {
            m_FlurryAndroid.CallStatic("OnPageView");
        }
    }
	
	// Used to clean up on unexpected deconstruction
	public static void Cleanup() {
		if (m_FlurryAndroid != null) {
			m_FlurryAndroid.CallStatic("flurryOnEndSession");
			// Clearing the handle turns every later call into a no-op until Initialize runs again.
			m_FlurryAndroid = null;
		}
	}
	
	public static void OnApplicationPause(bool pause) {
        if(m_FlurryAndroid != null) {
            if (pause) {
                m_FlurryAndroid.CallStatic("flurryOnEndSession");
            } else {
                // Resuming starts a new session with the key stored by Initialize.
                m_FlurryAndroid.CallStatic("flurryOnStartSession", m_FlurryKey);
            }
        }
    }
    
    public static void OnApplicationQuit() {
        if (m_FlurryAndroid != null) {
            m_FlurryAndroid.CallStatic("flurryOnEndSession");
        }
    }
	
	// Parameters must be arranged in pairs, with each pair defined as (parameterName, parameterValue)
	private static string[] BuildParameterString(Dictionary<string, string> parameters)  {
		// A null or empty dictionary leaves this null, and that null is passed on to the plugin
		// call as is.
		string[] paramString = null;
		if(parameters != null && parameters.Count > 0) {
			// For example, {"level":"3","mode":"easy"} gives ["level","3","mode","easy"], length
			// 4; pair order follows the dictionary's enumeration.
			paramString = new string[parameters.Count*2];
			int paramStringCount = 0;
			foreach(KeyValuePair<string, string> kvp in parameters) {
				paramString[paramStringCount++] = kvp.Key;
				paramString[paramStringCount++] = kvp.Value;
			}
		}
		return paramString;
	}
}
