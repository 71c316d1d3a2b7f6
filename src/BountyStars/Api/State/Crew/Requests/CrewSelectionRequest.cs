/*
 * Selects a ship and crew for each of four slots; only the mothership is marked Required, so ships
 * one to three may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace BountyStars.Api.State.Crew.Requests
{
    public class CrewSelectionRequest
    {
        [Required]
        public CrewSelectionShipRequest Mothership { get; set; }
        public CrewSelectionShipRequest Ship1 { get; set; }
        public CrewSelectionShipRequest Ship2 { get; set; }
        public CrewSelectionShipRequest Ship3 { get; set; }
    }
}
