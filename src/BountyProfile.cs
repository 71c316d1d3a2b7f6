using System.Collections.Generic;
using BountyStars.Api.State.Bounties.Responses;
using CMS;
using Random = UnityEngine.Random;

/// <summary>
/// A wanted bounty as the player sees it: a name, the sector it hides in, its crime and its looks.
/// The name and crime are drawn from the global Random, so seeding it first gives the same bounty
/// for the same seed.
/// </summary>
public class BountyProfile
{
    public string Forename;
    public string Nickname;
    public string Surname;
    public Sector Sector;
    public BountyCrime Crime;
    public BountyVisuals BountyVisuals;

    public static BountyProfile CreateFromResponse(string sectorId, BountyAppearanceResponse appearance)
    {
        CMSData cmsData = MainController.Instance.CMSData;
        BountyNames names = cmsData.BountyNames;
        var crimes = new List<BountyCrime>(cmsData.BountyCrimesData.Values);
        var profile = new BountyProfile
        {
            Forename = names.Forenames[Random.Range(0, names.Forenames.Length)],
            Nickname = names.Nicknames[Random.Range(0, names.Nicknames.Length)],
            Surname = names.Surnames[Random.Range(0, names.Surnames.Length)],
            Crime = crimes[Random.Range(0, crimes.Count)],
            Sector = cmsData.SectorsData[sectorId]
        };
        profile.BountyVisuals = BountyVisuals.CreateFromResponse(appearance);
        return profile;
    }

    /// <summary>
    /// This bounty's display name, as GetDisplayName below builds it from its three names.
    /// </summary>
    public string GetDisplayName(string forenameSeparator, string nicknameSeparator, string nicknameColour)
    {
        return GetDisplayName(Forename, Nickname, Surname, forenameSeparator, nicknameSeparator, nicknameColour);
    }

    /// <summary>
    /// The forename, the quoted nickname in the given colour and the surname, with the given
    /// separators between them; for example Vex, "The Knife", Morrow with "\n", "\n", "#FFFFFF"
    /// gives Vex\n&lt;color=#FFFFFF&gt;"The Knife"&lt;/color&gt;\nMorrow.
    /// </summary>
    public static string GetDisplayName(string forename, string nickname, string surname, string forenameSeparator, string nicknameSeparator, string nicknameColour)
    {
        return forename + forenameSeparator + "<color=" + nicknameColour + ">\"" + nickname + "\"</color>" + nicknameSeparator + surname;
    }
}
