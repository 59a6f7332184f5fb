// Stand-in for the Amplitude SDK (the global Amplitude class), written from the game's calls:
// nothing is sent anywhere. Every call is recorded in Calls, the events in Events and the user
// properties set in UserProperties, so a run can read back what Amplitude was given.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class Amplitude
{
    private static Amplitude s_Instance;

    private bool m_Logging;

    public static Amplitude Instance
    {
        get { return s_Instance ?? (s_Instance = new Amplitude()); }
    }

    /// <summary>Stand-in only: every call made, as "member(arg, ...)".</summary>
    public List<string> Calls { get; } = new List<string>();

    /// <summary>Stand-in only: the events logged, in order, with a copy of their properties (null when none).</summary>
    public List<KeyValuePair<string, Dictionary<string, object>>> Events { get; } = new List<KeyValuePair<string, Dictionary<string, object>>>();

    /// <summary>Stand-in only: the user properties given to setUserProperties, the latest value per key.</summary>
    public Dictionary<string, object> UserProperties { get; } = new Dictionary<string, object>();

    /// <summary>Stand-in only: the API key given to init; null before.</summary>
    public string ApiKey { get; private set; }

    public bool logging
    {
        get { return m_Logging; }
        set
        {
            m_Logging = value;
            Record("logging=", value);
        }
    }

    public void init(string apiKey)
    {
        ApiKey = apiKey;
        Record("init", apiKey);
    }

    public void setTrackingOptions(IDictionary options) => Record("setTrackingOptions", options);

    public void trackSessionEvents(bool track) => Record("trackSessionEvents", track);

    public void logEvent(string eventName) => logEvent(eventName, null);

    public void logEvent(string eventName, IDictionary<string, object> eventProperties)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, eventProperties != null ? new Dictionary<string, object>(eventProperties) : null));
        Record("logEvent", eventName, eventProperties);
    }

    public void setUserProperties(IDictionary<string, object> properties)
    {
        foreach (KeyValuePair<string, object> property in properties)
        {
            UserProperties[property.Key] = property.Value;
        }
        Record("setUserProperties", properties);
    }

    public void setOnceUserProperty(string property, string value) => Record("setOnceUserProperty", property, value);

    public void addUserProperty(string property, int value) => Record("addUserProperty", property, value);

    public void addUserProperty(string property, string value) => Record("addUserProperty", property, value);

    public void addUserProperty(string property, IDictionary<string, object> values) => Record("addUserProperty", property, values);

    public void appendUserProperty(string property, IDictionary<string, object> values) => Record("appendUserProperty", property, values);

    public void logRevenue(string productId, int quantity, double price, string receipt, string transactionId, string receiptSignature, IDictionary<string, object> eventProperties)
    {
        Record("logRevenue", productId, quantity, price, receipt, transactionId, receiptSignature, eventProperties);
    }

    internal static void Reset() => s_Instance = null;

    private void Record(string member, params object[] args)
    {
        var parts = new List<string>();
        foreach (object arg in args)
        {
            parts.Add(Format(arg));
        }
        Calls.Add(member + "(" + string.Join(", ", parts) + ")");
    }

    private static string Format(object value)
    {
        if (value == null)
        {
            return "null";
        }
        var dictionary = value as IDictionary;
        if (dictionary != null)
        {
            var entries = new List<string>();
            foreach (DictionaryEntry entry in dictionary)
            {
                entries.Add(entry.Key + "=" + Format(entry.Value));
            }
            return "{" + string.Join(", ", entries) + "}";
        }
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
