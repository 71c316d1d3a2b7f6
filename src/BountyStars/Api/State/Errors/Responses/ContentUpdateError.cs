namespace BountyStars.Api.State.Errors.Responses
{
    /// <summary>
    ///     Information about a failure to update state using the API
    ///     <note type="warning">
    ///         This model will be returned in an <see cref="T:System.Net.HttpStatusCode.InternalServerError" /> exception.
    ///         It has to be backwards compatible with old clients or they will be unable to update and will crash.
    ///     </note>
    /// </summary>
    public class ContentUpdateError
    {
        /// <summary>
        ///     Requirement: If it is possible to make a client update state which the server is not happy with, then
        ///     a response should inform the client what went wrong.
        /// </summary>
        public string Location { get; set; }
    }
}
