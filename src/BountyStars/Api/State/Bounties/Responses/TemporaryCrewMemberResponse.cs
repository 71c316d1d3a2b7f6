namespace BountyStars.Api.State.Bounties.Responses
{
    public class TemporaryCrewMemberResponse
    {
        /// <summary>
        /// This is not a real crew member instance id, but the client can use it as if it is a real crew member instance id.
        /// That way the client can send it back, but the api can drop it if it identifies it as a temporary/fake crew member.
        /// </summary>
        public string FakeInstanceId { get; set; }

        /// <summary>
        /// Same fields as TemporaryCrewMemberRequest apart from FakeInstanceId.
        /// </summary>
        public string ContentId { get; set; }
        public BountyCrewPosition Position { get; set; }
        public int Hp { get; set; }
        public int Level { get; set; }
    }
}
