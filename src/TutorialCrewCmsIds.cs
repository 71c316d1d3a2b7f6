/*
 * Four tutorial crew members, each mapped to a three-digit CMS id string.
 */
using System;
using UnityEngine;

public static class TutorialCrewCmsIds
{
    public const String Pilot = "002";
    public const String Engineer = "006";
    public const String Gunner = "096";
    public const String BountySister = "089";
}
