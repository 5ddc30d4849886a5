// Stand-in for the part of the analytics SDK that GA_User.cs and RoketControl.cs call (global
// namespace): field names, the event queue and design events. The analytics server can't be had,
// so events are queued in memory and nothing is sent. Written from the callers, not from the SDK.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class GA_ServerFieldTypes
{
    public enum FieldType
    {
        Gender, Birth_year, Friend_Count, Ios_id, Android_id, Platform, Device, Os, OsVersion, Sdk,
        InstallPublisher, InstallSite, InstallCampaign, InstallAdgroup, InstallAd, InstallKeyword, FacebookID,
        EventID, Value
    }

    // Each field's name as sent, in lower case: "birth_year", "os_version", "event_id", ...
    public static readonly Dictionary<FieldType, string> Fields = Enum.GetValues<FieldType>()
        .ToDictionary(f => f, f => Regex.Replace(f.ToString(), "(?<=[a-z])(?=[A-Z])", "_").ToLower());
}

public class GA_Submit
{
    public enum CategoryType
    {
        GA_User,
        GA_Event
    }
}

public static class GA_Queue
{
    // (host) What has been queued, in order.
    public static readonly List<(Hashtable item, GA_Submit.CategoryType category)> Items = new List<(Hashtable, GA_Submit.CategoryType)>();

    public static void AddItem(Hashtable item, GA_Submit.CategoryType category, bool stack)
    {
        Items.Add((item, category));
    }
}

public static class GA
{
    public static readonly GA_API API = new GA_API();

    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }
}

public class GA_API
{
    public readonly GA_Design Design = new GA_Design();
}

public class GA_Design
{
    public void NewEvent(string eventName)
    {
        NewEvent(eventName, null);
    }

    public void NewEvent(string eventName, float? eventValue)
    {
        Hashtable item = new Hashtable();
        item.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.EventID], eventName);
        if (eventValue != null)
            item.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Value], eventValue);
        GA_Queue.AddItem(item, GA_Submit.CategoryType.GA_Event, false);
    }
}
