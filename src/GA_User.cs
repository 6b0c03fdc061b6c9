using UnityEngine;
using System.Collections;

/// <summary>
/// User class handles all operations that should occur with the User event type
/// </summary>
public class GA_User {
	
	/// <summary>
	/// Unknown is the default value (0) and adds no gender field to the event.
	/// </summary>
	public enum Gender
	{
		Unknown = 0,
		Male,
		Female,
	}
	
	#region Public Methods
	
	/// <summary>
	/// NewUser adds a NewUser event to the event queue
	/// Event will contain user's birth year, friend count
	/// </summary>
	/// <param name="gender">
	/// Gender/sex of the user. Enter Male or Female.
	/// Enter <code>Unknown</code> to omit gender from the event.
	/// </param>
	/// <param name="birth_year">
	/// The user's birth year
	/// </param>
	/// <param name="friend_count">
	/// The user's friend count
	/// </param>
	public void NewUser(Gender gender, int? birth_year, int? friend_count)
	{
		// Passes null for every device, install and Facebook field, so only gender, birth year and
		// friend count can reach the event.
		CreateNewUser(gender, birth_year, friend_count, null, null, null, null, null, null, null, null, null, null, null, null,null,null, null);
	}
	
	/// <summary>
	/// NewUser adds a NewUser event to the event queue
	/// Event will contain user's birth year, friend count
	/// </summary>
	/// <param name="gender">
	/// Gender/sex of the user. Enter Male or Female.
	/// Enter <code>Unknown</code> to omit gender from the event.
	/// </param>
	/// <param name="birth_year">
	/// The user's birth year
	/// </param>
	/// <param name="friend_count">
	/// The user's friend count
	/// </param>
	/// <param name="ios_id">
	/// Pass the iOS identifier. Using the <code>UDID</code> is not an official Apple-sanctioned Distribution
	/// Identifier. Unless your app is sold outside the App Store, this will prevent you from releasing
	/// your app for the iPhone. 
	/// </param>
	/// <param name="android_id">
	/// The Android 2.3 Serial ID is available on all Android 2.3+ devices and is a unique ID for a device.
	/// </param>
	/// <param name="platform">
	/// The platform on the client device
	/// </param>
	/// <param name="device">
	/// The name of the client device
	/// </param>
	/// <param name="os">
	/// The base OS name of the operating system running on the device
	/// </param>
	/// <param name="osVersion">
	/// The version of the operating system on the device
	/// </param>
	/// <param name="sdk">
	/// The SDK version the game is using to track events
	/// </param>
	public void NewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string android_adID)
	{
		// Install-source fields and the Facebook ID are passed as null and so left out of the
		// event.
		CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, null, null, null, null, null, null, null, android_adID);
	}
	
	/// <summary>
	/// NewUser adds a NewUser event to the event queue
	/// Event will contain user's birth year, friend count
	/// </summary>
	/// <param name="gender">
	/// Gender/sex of the user. Enter Male or Female.
	/// Enter <code>Unknown</code> to omit gender from the event.
	/// </param>
	/// <param name="birth_year">
	/// The user's birth year
	/// </param>
	/// <param name="friend_count">
	/// The user's friend count
	/// </param>
	/// <param name="ios_id">
	/// Pass the iOS identifier. Using the <code>UDID</code> is not an official Apple-sanctioned Distribution
	/// Identifier. Unless your app is sold outside the App Store, this will prevent you from releasing
	/// your app for the iPhone. 
	/// </param>
	/// <param name="android_id">
	/// The Android 2.3 Serial ID is available on all Android 2.3+ devices and is a unique ID for a device.
	/// </param>
	/// <param name="platform">
	/// The platform on the client device
	/// </param>
	/// <param name="device">
	/// The name of the client device
	/// </param>
	/// <param name="os">
	/// The base OS name of the operating system running on the device
	/// </param>
	/// <param name="osVersion">
	/// The version of the operating system on the device
	/// </param>
	/// <param name="sdk">
	/// The SDK version the game is using to track events
	/// </param>
	/// <param name="installPublisher">
	/// Publisher of the player's initial acquisition
	/// </param>
	/// <param name="installSite">
	/// Site of the player's initial acquisition
	/// </param>
	/// <param name="installCampaign">
	/// Campaign of the player's initial acquisition
	/// </param>
	/// <param name="installAdgroup">
	/// Adgroup of the player's initial acquisition
	/// </param>
	/// <param name="installAd">
	/// Ad of the player's initial acquisition
	/// </param>
	/// <param name="installKeyword">
	/// Keyword of the player's initial acquisition
	/// </param>
	/// <param name="facebookID">
	/// Facebook Identifier for the player. Facebook-assigned GraphAPI id for the user.
	/// </param>
	/// <param name="android_adID">
	/// Optional. The Android advertising id of the client
	/// </param>
	public void NewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword,string facebookID,string android_adID)
	{
		CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, installPublisher, installSite, installCampaign, installAdgroup, installAd, installKeyword,facebookID, android_adID);
	}
	
	#endregion
	
	#region Private Methods
	
	/// <summary>
	/// CreateNewUser method
	/// </summary>
	/// <param name="gender">
	/// Gender/sex of the user. Enter Male or Female.
	/// Enter <code>Unknown</code> to omit gender from the event.
	/// </param>
	/// <param name="birth_year">
	/// The user's birth year
	/// </param>
	/// <param name="friend_count">
	/// The user's friend count
	/// </param>
	/// <param name="ios_id">
	/// Pass the iOS identifier. Using the <code>UDID</code> is not an official Apple-sanctioned Distribution
	/// Identifier. Unless your app is sold outside the App Store, this will prevent you from releasing
	/// your app for the iPhone. 
	/// </param>
	/// <param name="android_id">
	/// The Android 2.3 Serial ID is available on all Android 2.3+ devices and is a unique ID for a device.
	/// </param>
	/// <param name="platform">
	/// The platform on the client device
	/// </param>
	/// <param name="device">
	/// The name of the client device
	/// </param>
	/// <param name="os">
	/// The base OS name of the operating system running on the device
	/// </param>
	/// <param name="osVersion">
	/// The version of the operating system on the device
	/// </param>
	/// <param name="sdk">
	/// The SDK version the game is using to track events
	/// </param>
	/// <param name="installPublisher">
	/// Publisher of the player's initial acquisition
	/// </param>
	/// <param name="installSite">
	/// Site of the player's initial acquisition
	/// </param>
	/// <param name="installCampaign">
	/// Campaign of the player's initial acquisition
	/// </param>
	/// <param name="installAdgroup">
	/// Adgroup of the player's initial acquisition
	/// </param>
	/// <param name="installAd">
	/// Ad of the player's initial acquisition
	/// </param>
	/// <param name="installKeyword">
	/// Keyword of the player's initial acquisition
	/// </param>
	/// <param name="facebookID">
	/// Facebook Identifier for the player. Facebook-assigned GraphAPI id for the user.
	/// </param>
	private void CreateNewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID, string android_adID)
	{
		// Only values actually given are added, keyed by server field name; a missing value is
		// left out entirely, never sent as empty.
		var data = new Hashtable();
		
		// Gender is sent as a single character, 'M' or 'F'; Unknown matches neither branch and
		// adds nothing.
		if (gender == Gender.Male)
		{
			data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'M');
		}
		else if (gender == Gender.Female)
		{
			data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'F');
		}
		
		// A birth year of 0 counts as not given, e.g. NewUser(Gender.Unknown, 0, null) adds
		// nothing here.
		if (birth_year != null && birth_year != 0)
		{
			data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Birth_year], birth_year.ToString());
		}
		
		// Unlike birth year, a friend count of 0 is still sent, as "0".
		if (friend_count != null)
		{
			data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Friend_Count], friend_count.ToString());
		}
		
		// String fields are checked only for null, so an empty string is still added.
		if (ios_id != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Ios_id], ios_id);
		}
		
		if (android_id != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Android_id], android_id);
		}
		
		if (platform != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Platform], platform);
		}
		
		if (device != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Device], device);
		}
		
		if (os != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Os], os);
		}
		
		if (osVersion != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.OsVersion], osVersion);
		}
		
		if (sdk != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Sdk], sdk);
		}
		
		if (installPublisher != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallPublisher], installPublisher);
		}
		
		if (installSite != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallSite], installSite);
		}
		
		if (installCampaign != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallCampaign], installCampaign);
		}
		
		if (installAdgroup != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAdgroup], installAdgroup);
		}
		
		if (installAd != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAd], installAd);
		}
		
		if (installKeyword != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallKeyword], installKeyword);
		}
		
		if (facebookID != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.FacebookID], facebookID);
		}
		
		if (android_adID != null)
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.AndroidAdID], android_adID);
		}
		
		// If every argument was null, Unknown or a zero birth year, nothing is queued and only a
		// warning is logged.
		if (data.Count == 0)
		{
			GA.LogWarning("GA: No data to send with NewUser event; event will not be added to queue");
			return;
		}
		
		// Reached only with at least one field set, so an empty user event is never queued.
		GA_Queue.AddItem(data, GA_Submit.CategoryType.GA_User, false);
	}
	
	#endregion
}
