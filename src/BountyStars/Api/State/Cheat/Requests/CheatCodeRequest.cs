/*
 * Sends a list of cheat code strings in one request.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Cheat.Requests
{
    public class CheatCodeRequest
    {
        public List<string> CheatCodes { get; set; }
    }
}
