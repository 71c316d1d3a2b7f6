/*
 * Four identity kinds, with Unknown as 0, the default value.
 */
using System;

namespace BountyStars.Api.State.Sessions
{
    public enum IdentityType
    {
        Unknown,
        Facebook,
        Guid,
        Lcd
    }
}
