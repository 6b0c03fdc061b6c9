// Stand-in for the GameAnalytics SDK, an analytics service: nothing is sent anywhere. Queued events
// are kept in GA_Queue.items, and warnings go to the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GA
{
	public static void LogWarning(string message)
	{
		Debug.Log("GA Warning: " + message);
	}
}

public static class GA_Queue
{
	/// <summary>
	/// Every event queued, with its category, in order.
	/// </summary>
	public static readonly List<KeyValuePair<GA_Submit.CategoryType, Hashtable>> items = new List<KeyValuePair<GA_Submit.CategoryType, Hashtable>>();

	public static void AddItem(Hashtable parameters, GA_Submit.CategoryType type, bool stack)
	{
		items.Add(new KeyValuePair<GA_Submit.CategoryType, Hashtable>(type, parameters));
	}
}

public static class GA_Submit
{
	public enum CategoryType { GA_User }
}

public static class GA_ServerFieldTypes
{
	public enum FieldType
	{
		Gender, Birth_year, Friend_Count, Ios_id, Android_id, Platform, Device, Os, OsVersion, Sdk,
		InstallPublisher, InstallSite, InstallCampaign, InstallAdgroup, InstallAd, InstallKeyword, FacebookID, AndroidAdID
	}

	/// <summary>
	/// Each field's name in the event: the field type's name in lower case.
	/// </summary>
	public static readonly Dictionary<FieldType, string> Fields = Enum.GetValues(typeof(FieldType)).Cast<FieldType>().ToDictionary(f => f, f => f.ToString().ToLowerInvariant());
}
