/*
 * Checks that request enums are written as names and that an error body reads back, using the same
 * two converters the connector uses. Properties are written in declaration order, and a field
 * missing from the JSON, such as DebugInfo, reads back as null.
 */
using BountyStars.Api.State.Campaigns;
using BountyStars.Api.State.Campaigns.Requests;
using BountyStars.Api.State.Errors.Responses;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xunit;

public class WireFormatTests
{
    // The converters BountyStars.Connector serialises and reads with.
    private static readonly JsonConverter[] Converters = { new StringEnumConverter(), new IsoDateTimeConverter() };

    [Fact]
    public void RequestEnumsGoOutAsNamesAndErrorBodyReadsBack()
    {
        string json = JsonConvert.SerializeObject(new CargoRequest { Type = CargoType.GoldenSchematic, ContentId = "s1" }, Converters);
        Assert.Equal("{\"Type\":\"GoldenSchematic\",\"ContentId\":\"s1\"}", json);

        var error = JsonConvert.DeserializeObject<ErrorResponse>("{\"Error\":{\"Code\":409,\"Message\":\"Out of jumps\"}}", Converters);
        Assert.Equal(409, error.Error.Code);
        Assert.Equal("Out of jumps", error.Error.Message);
        Assert.Null(error.DebugInfo);
    }
}
