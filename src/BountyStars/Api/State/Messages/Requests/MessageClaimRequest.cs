namespace BountyStars.Api.State.Messages.Requests
{
    /// <summary>
    /// Claims a message: its rewards go to the user and the message is gone.
    /// </summary>
    public class MessageClaimRequest
    {
        public string MessageId { get; set; }
    }
}
