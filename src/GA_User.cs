using UnityEngine;
using System.Collections;

/// <summary>
/// Event type to create new user. This is the first event that should
/// be sent by any implementation needing to track user events.
/// </summary>
public class GA_User
{
    #region Enums
    /// <summary>
    /// Only Male and Female are sent. Unknown adds no gender field, and the numbers match the codes
    /// in the parameter docs.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="GA_User"/> class.
    /// </summary>
    public GA_User()
    {
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Creates a new user event
    /// </summary>
    /// <param name="gender">User gender Male = 1, Female = 2 / use enum to set</param>
    /// <param name="birth_year">User's Birth year</param>
    /// <param name="friend_count">Number of friends</param>
    public void NewUser(Gender gender, int? birth_year, int? friend_count)
    {
        // Every device, install and Facebook field is passed as null, so only gender, birth year
        // and friend count can reach the event.
        CreateNewUser(gender, birth_year, friend_count, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
    }

    /// <summary>
    /// Creates a new user event with additional arguments
    /// </summary>
    /// <param name="gender">User gender Male = 1, Female = 2 / use enum to set</param>
    /// <param name="birth_year">User's Birth year</param>
    /// <param name="friend_count">Number of friends</param>
    /// <param name="ios_id">User's IDFA</param>
    /// <param name="android_id">User's UDID</param>
    /// <param name="platform">Current platform/device</param>
    /// <param name="device">Type of device</param>
    /// <param name="os">Operating system</param>
    /// <param name="osVersion">Operating system version</param>
    /// <param name="sdk">Version of GA sdk version</param>
    public void NewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk)
    {
        // The install and Facebook fields are passed as null and so are left out of the event.
        CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, null, null, null, null, null, null, null);
    }

    /// <summary>
    /// Creates a new user event with additional arguments and install meta data
    /// </summary>
    /// <param name="gender">User gender Male = 1, Female = 2 / use enum to set</param>
    /// <param name="birth_year">User's Birth year</param>
    /// <param name="friend_count">Number of friends</param>
    /// <param name="ios_id">User's IDFA</param>
    /// <param name="android_id">User's UDID</param>
    /// <param name="platform">Current platform/device</param>
    /// <param name="device">Type of device</param>
    /// <param name="os">Operating system</param>
    /// <param name="osVersion">Operating system version</param>
    /// <param name="sdk">Version of GA sdk version</param>
    /// <param name="installPublisher">Install publisher</param>
    /// <param name="installSite">Install site</param>
    /// <param name="installCampaign">Install campaign</param>
    /// <param name="installAdgroup">Install adgroup id</param>
    /// <param name="installAd">Install ad id</param>
    /// <param name="installKeyword">Install keyword</param>
    /// <param name="facebookID">Facebook id</param>
    public void NewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID)
    {
        // All seventeen values pass straight through. This is the only overload that can set the
        // install or Facebook fields.
        CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, installPublisher, installSite, installCampaign, installAdgroup, installAd, installKeyword, facebookID);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Creates the new user.
    /// </summary>
    /// <param name="gender">Gender.</param>
    /// <param name="birth_year">Birth year.</param>
    /// <param name="friend_count">Friend count.</param>
    /// <param name="ios_id">Ios identifier.</param>
    /// <param name="android_id">Android identifier.</param>
    /// <param name="platform">Platform.</param>
    /// <param name="device">Device.</param>
    /// <param name="os">Os.</param>
    /// <param name="osVersion">OS version.</param>
    /// <param name="sdk">Sdk.</param>
    /// <param name="installPublisher">Install publisher.</param>
    /// <param name="installSite">Install site.</param>
    /// <param name="installCampaign">Install campaign.</param>
    /// <param name="installAdgroup">Install adgroup.</param>
    /// <param name="installAd">Install ad.</param>
    /// <param name="installKeyword">Install keyword.</param>
    /// <param name="facebookID">Facebook I.</param>
    private void CreateNewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID)
    {
        // Holds only the fields that were supplied, so absent values are left out rather than sent
        // empty. Hashtable.Add throws on a repeated key, so each field type must be added at most
        // once.
        Hashtable dict = new Hashtable();

        // Gender goes out as a single char, 'M' or 'F', not as the enum number.
        if (gender == Gender.Male)
        {
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'M');
        }
        else if (gender == Gender.Female)
        {
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'F');
        }

        // A birth year of 0 counts as not given, the same as null.
        if (birth_year != null && birth_year != 0)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Birth_year], birth_year.ToString());

        // Unlike birth year, a friend count of 0 is still sent.
        if (friend_count != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Friend_Count], friend_count.ToString());

        // The string fields are checked only for null, so an empty string is still added.
        if (ios_id != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Ios_id], ios_id);

        if (android_id != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Android_id], android_id);

        if (platform != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Platform], platform);

        if (device != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Device], device);

        if (os != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Os], os);

        if (osVersion != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.OsVersion], osVersion);

        if (sdk != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Sdk], sdk);

        if (installPublisher != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallPublisher], installPublisher);

        if (installSite != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallSite], installSite);

        if (installCampaign != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallCampaign], installCampaign);

        if (installAdgroup != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAdgroup], installAdgroup);

        if (installAd != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAd], installAd);

        if (installKeyword != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallKeyword], installKeyword);

        if (facebookID != null)
            dict.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.FacebookID], facebookID);

        // For example, NewUser(Gender.Unknown, null, null) yields an empty table, which is logged
        // and dropped rather than queued.
        if (dict.Count == 0)
        {
            GA.LogWarning("GA: No data to send with NewUser event; event will not be added to queue");
            return;
        }

        // Queued under the GA_User category. Nothing is sent from here.
        GA_Queue.AddItem(dict, GA_Submit.CategoryType.GA_User, false);
    }
    #endregion
}
