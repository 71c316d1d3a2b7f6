namespace BountyStars.Api.State.Errors.Responses
{
    /// <summary>
    ///     A common error contract that can be used across all backend services
    /// </summary>
    public class Error
    {
        /// <summary>
        /// Explicit empty constructor.
        /// </summary>
        public Error() { }
        
        public string Category { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
