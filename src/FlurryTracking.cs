using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Extends <c>MonoBehaviour</c>.
/// Represents an object that only contains Flurry related methods.
/// There should only exist a singleton instance of this script.
/// </summary>
public class FlurryTracking : MonoBehaviour
{
    // Stores the instance of this script
    private static FlurryTracking m_Instance = null;
    
    // Indicates whether the Flurry SDK has been initialized
    private bool m_IsInitialized;
    
    // Used to limit the frequency of the log each time a method is called without Flurry having been initialized
    private bool m_IsNotInitializedLogged;

    /// <summary>
    /// Gets the instance of the FlurryTracking script.
    /// </summary>
    public static FlurryTracking Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // Find instance
                m_Instance = FindObjectOfType(typeof(FlurryTracking)) as FlurryTracking;

                if (m_Instance == null)
                {
                    GameObject gameObject = new GameObject(typeof(FlurryTracking).Name);
                    m_Instance = gameObject.AddComponent<FlurryTracking>();
				}
            }

            return m_Instance;
        }
    }

    public static bool IsInstanceNull
    {
        get
        {
            return (m_Instance == null);
        }
    }

    /// <summary>
    /// Gets the value of the private m_IsInitialized variable.
    /// </summary>
    public bool IsInitialized
    {
        get { return m_IsInitialized; }
    }

    /// <summary>
    /// Called when the script is loaded.
    /// Names the object after this script and keeps it alive across scene loads. A second
    /// tracker, such as one placed in a reloaded scene, gives way to the instance.
    /// </summary>
    void Awake()
    {
        if (m_Instance != null)
        {
            Destroy(this);
            return;
        }

        gameObject.name = GetType().Name;

        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Called when this object is going to be destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (m_Instance != this)
        {
            return;
        }

#if UNITY_ANDROID
        FlurryTracking_Android.Cleanup();
#endif
        m_Instance = null;
    }

    /// <summary>
    /// Called when the application is paused of unpaused.
    /// </summary>
    /// <param name="pause">True if the application has been paused. Otherwise false.</param>
    void OnApplicationPause(bool pause)
    {
        FlurryTracking_Android.OnApplicationPause(pause);
    }


    /// <summary>
    /// Called when the player is quiting.
    /// </summary>
    void OnApplicationQuit()
    {
        FlurryTracking_Android.OnApplicationQuit();
    }

    /// <summary>
    /// Call this method to initialize the Flurry SDKs.
    /// This method should be the first one to be called and only once.
    /// </summary>
    /// <param name="flurryKey">The corresponding Flurry key based on the platform.</param>
    public void Initialize(string flurryKey)
    {
        if (m_IsInitialized)
        {
            return;
        }

        m_IsInitialized = true;

#if UNITY_ANDROID
        FlurryTracking_Android.Initialize(flurryKey);
#endif
    }

    /// <summary>
    /// Call this method to track a Flurry event.
    /// </summary>
    /// <param name="eventName">The name of the event to be tracked.</param>
    /// <param name="parameters">Optional parameters for the event.</param>
    public void LogEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        if (!CheckInitialization())
        {
            return;
        }

#if UNITY_ANDROID
        FlurryTracking_Android.LogEvent(eventName, parameters);
#endif
    }

    /// <summary>
    /// Call this method to track a Flurry timed event.
    /// </summary>
    /// <param name="eventName">The name of the timed event to be started.</param>
    /// <param name="parameters">Optional parameters to be logged for the timed event.</param>
    public void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        if(!CheckInitialization())
        {
            return;
        }

#if UNITY_ANDROID
        FlurryTracking_Android.StartTimedEvent(eventName, parameters);
#endif
    }

    /// <summary>
    /// Call this method to end tracking a Flurry timed event.
    /// </summary>
    /// <param name="eventName">The name of the timed event to be ended.</param>
    /// <param name="parameters">Optional parameters to be logged for the event.</param>
    public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        if (!CheckInitialization())
        {
            return;
        }

#if UNITY_ANDROID
        FlurryTracking_Android.EndTimedEvent(eventName, parameters);
#endif
    }

    /// <summary>
    /// Call this method to log a Flurry error.
    /// </summary>
    /// <param name="errorName">The name of the error event.</param>
    /// <param name="message">The message to be accompanying the error event.</param>
    public void LogError(string errorName, string message)
    {
        if (!CheckInitialization())
        {
            return;
        }

#if UNITY_ANDROID
        FlurryTracking_Android.LogError(errorName, message);
#endif
    }

    public void LogPageView()
    {
#if UNITY_ANDROID
        FlurryTracking_Android.LogPageView();
#endif
    }
    
    /// <summary>
    /// Used to check whether the Flurry SDKs have been intialiazed.
    /// Also, logs a single instance of a <c>UnityEngine.Debug.LogError</c> message if the check is false.
    /// </summary>
    private bool CheckInitialization()
    {
        if (!m_IsInitialized && !m_IsNotInitializedLogged)
        {
            m_IsNotInitializedLogged = true;
            Debug.LogError("Flurry hasn't been initialized. Please call Initialize(flurryKey)");
        }
        
        return m_IsInitialized;
    }
}
