// Stand-in for the AppMetrica (Yandex) analytics SDK: written from its callers in src/.
// Nothing is sent anywhere: each event is recorded in Events and logged.
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One reported event: its name and a copy of its parameters (empty when it had none).
/// </summary>
public class AppMetricaEvent
{
    public string Name;
    public Hashtable Parameters;

    public AppMetricaEvent(string name, Hashtable parameters)
    {
        Name = name;
        Parameters = parameters;
    }

    public override string ToString()
    {
        var keys = new List<string>();
        foreach (var key in Parameters.Keys) keys.Add(key.ToString());
        keys.Sort(System.StringComparer.Ordinal);
        var sb = new StringBuilder();
        sb.Append(Name).Append(" {");
        for (int i = 0; i < keys.Count; i++)
        {
            if (i > 0) sb.Append(", ");
            sb.Append(keys[i]).Append(": ").Append(System.Convert.ToString(Parameters[keys[i]], System.Globalization.CultureInfo.InvariantCulture));
        }
        sb.Append("}");
        return sb.ToString();
    }
}

public class AppMetrica
{
    private static AppMetrica _instance;

    public static AppMetrica Instance
    {
        get
        {
            if (_instance == null) _instance = new AppMetrica();
            return _instance;
        }
    }

    /// <summary>Every event reported, in order.</summary>
    public readonly List<AppMetricaEvent> Events = new List<AppMetricaEvent>();

    /// <summary>Forgets the recorded events (the host calls it between tests).</summary>
    public static void Reset()
    {
        Instance.Events.Clear();
    }

    public void ReportEvent(string message)
    {
        ReportEvent(message, null);
    }

    public void ReportEvent(string message, Hashtable parameters)
    {
        var e = new AppMetricaEvent(message, parameters != null ? new Hashtable(parameters) : new Hashtable());
        Events.Add(e);
        Debug.Log("AppMetrica: " + e);
    }
}
