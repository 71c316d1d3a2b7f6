using System.Collections.Generic;

namespace Rennelor.Tools.Net
{
    /// <summary>
    /// An event an EventBuffer keeps until it is sent; it saves itself as JSON.
    /// </summary>
    public interface IBufferedEvent
    {
        Dictionary<string, object> GenerateJsonForSaving();
    }
}
