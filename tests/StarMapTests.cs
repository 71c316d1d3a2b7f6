/*
 * Tests for StarMapData that build node map responses by hand, parse them against the "outer_rim"
 * sector of the shipped content, and then check the result. The checks cover the node graph, step
 * distances to the bounty, visibility, shops, points of interest, clues, zones, the round trip
 * back to a request, clue placement and moving points of interest. Each test first calls
 * LoadContent, which resets the engine, fixes the random seed and puts the content on
 * MainController before any parsing. Map, Node, Hunt, ClueHunt and Line only build responses, so
 * every test starts from fresh data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BountyStars.Api.State.Bounties;
using BountyStars.Api.State.Bounties.Requests;
using BountyStars.Api.State.Bounties.Responses;
using BountyStars.UserModel;
using CMS;
using CMS.Shop;
using Xunit;
using EventType = CMS.Events.EventType;

public class StarMapTests
{
    // The shipped content as the start loads it into MainController.
    private static CMSData LoadContent()
    {
        EngineSetup.Fresh();
        // The seed is fixed so that every draw made through UnityEngine.Random during parsing or
        // clue placement repeats from run to run.
        UnityEngine.Random.seed = 3;
        string path = Path.Combine(EngineSetup.Root, "src", "StreamingAssets", "cms_data.json");
        var content = new CMSData((Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path)));
        // The content is also put on the core state, so any code that reads it from MainController
        // sees the same object the test passes in.
        MainController.Instance.CoreState.CMSData = content;
        return content;
    }

    private static NodeResponse Node(int id, int x, int y, ScenarioType type, params int[] links)
    {
        // X and Y are in wire units, where 100 makes one map unit, so X = 200 puts a node 2 units
        // along.
        return new NodeResponse { NodeId = id, X = x, Y = y, LinkedNodes = links.ToList(), Name = "node " + id, ScenarioType = type };
    }

    // The start (first node, visited) and the bounty; the other entries empty.
    private static NodeMapResponse Map(int bounty, params NodeResponse[] nodes)
    {
        // This sets Complete on the caller's first node object, so the start is whichever node is
        // passed first.
        nodes[0].Complete = true;
        return new NodeMapResponse
        {
            BountyLocation = bounty,
            Map = nodes.ToList(),
            Shops = new List<ShopNodeResponse>(),
            Zones = new List<ZoneResponse>(),
            PointsOfInterest = new List<PointOfInterestResponse>()
        };
    }

    private static StarMapData Parse(CMSData content, NodeMapResponse response)
    {
        var map = new StarMapData();
        // Every test parses against the same sector, so content lookups during parsing come from
        // "outer_rim".
        map.ParseResponse(response, content.SectorsData["outer_rim"]);
        return map;
    }

    //  6        7
    //  | \      | \
    //  1--2--3--4--5 (bounty); node 1, the start, is visited; 1 unit = 100 on the wire
    private static NodeMapResponse Hunt()
    {
        NodeMapResponse response = Map(5,
            Node(1, 0, 0, ScenarioType.None, 2, 6),
            Node(2, 100, 0, ScenarioType.Clue, 1, 3, 6),
            Node(3, 200, 0, ScenarioType.Shop, 2, 4),
            Node(4, 300, 0, ScenarioType.CrewBattle, 3, 5, 7),
            Node(5, 400, 0, ScenarioType.BountyBattle, 4, 7),
            Node(6, 100, 100, ScenarioType.HelpfulChoice, 1, 2),
            Node(7, 300, 100, ScenarioType.ShipBattle, 4, 5));
        // Node 3 is already a Shop scenario, and this entry supplies its shop type, scenario and
        // discount.
        response.Shops.Add(new ShopNodeResponse { NodeId = 3, ShopType = "trader", ScenarioId = "trader_cheap", Discount = ShopNodeDiscount.Low });
        response.PointsOfInterest.Add(new PointOfInterestResponse { NodeId = 6, PointOfInterestType = "drifting_wreck", ThemeId = "nebula", TurnsUntilNextMove = 2 });
        response.Clues = new List<ClueResponse> { new ClueResponse { NodeId = 2, ClueId = "clue_wreck" } };
        // NodeIds and ThemeIds pair up by position, so node 3 takes "nebula" and node 4 takes
        // "derelict".
        response.Zones.Add(new ZoneResponse { ZoneType = "asteroid_field", NodeIds = new List<int> { 3, 4 }, ThemeIds = new List<string> { "nebula", "derelict" } });
        return response;
    }

    [Fact]
    public void ParseResponseBuildsTheNodesTheirDistancesToTheBountyAndWhatTheStartSees()
    {
        CMSData content = LoadContent();

        StarMapData map = Parse(content, Hunt());

        Assert.Equal(1, map.GetStartNodeId());
        Assert.Equal(5, map.GetBountyNodeId());
        Dictionary<int, StarMapNode> nodes = map.GetGridNodes();
        // Distances are link steps, not straight-line lengths. Node 6 goes 6-2-3-4-5 for 4 steps,
        // and node 7 links straight to the bounty for 1 step.
        Assert.Equal(new[] { 4, 3, 2, 1, 0, 4, 1 }, nodes.Values.OrderBy(node => node.Id).Select(node => node.DistanceToBounty));
        // The visibility radius is 2 units, strictly: node 3 at exactly 2 stays unseen.
        Assert.Equal(new HashSet<int> { 1, 2, 6 }, map.GetVisibleNodeIds());
        // The visited start of no scenario is neutral now; the unvisited battle stays a battle.
        Assert.Equal(EventType.NeutralFlavour, nodes[1].EventType);
        Assert.Equal(EventType.ShipBattle, nodes[7].EventType);
        // The wire position (100, 100) is divided by 100 to give the visual position (1, 1).
        Assert.Equal(new UnityEngine.Vector2(1f, 1f), nodes[6].VisualPosition);

        // The shop definition is the same object as the content entry found by the "trader" type,
        // not a copy.
        Assert.Same(content.EventShopData["trader"], nodes[3].ShopDefinition);
        Assert.Equal(ShopDiscount.Low, nodes[3].Discount);
        Assert.Equal("drifting_wreck", nodes[6].PointOfInterest.Id);
        Assert.Equal(2, nodes[6].MPoiNumTurnsUntilNextMove);
        Assert.Equal("nebula", nodes[6].Theme.Id);
        Assert.Equal("clue_wreck", nodes[2].ClueNode.Id);
        // The response gives no theme for clue node 2, so the "derelict" theme it gets is supplied
        // during parsing.
        Assert.Equal("derelict", nodes[2].Theme.Id);
        Assert.Equal(new[] { "nebula", "derelict" }, map.GetGridZones().Single().Nodes.Select(node => node.Theme.Id));
        Assert.Same(content.ZonesData["asteroid_field"], nodes[4].Zone);
    }

    [Fact]
    public void ToRequestGivesTheParsedMapBack()
    {
        CMSData content = LoadContent();
        NodeMapResponse response = Hunt();

        NodeMapRequest request = Parse(content, response).ToRequest();

        Assert.Equal(5, request.BountyLocationNodeId);
        Assert.Equal(1, request.Map[0].NodeId);
        Assert.True(request.Map[0].Complete);
        // The start was sent as ScenarioType.None but goes back as NeutralFlavour, which matches
        // the event type it was given on parsing.
        Assert.Equal(ScenarioType.NeutralFlavour, request.Map[0].ScenarioType);
        // Every other node is compared as one joined string of its fields, so any field that fails
        // to round-trip shows up as a string mismatch.
        Assert.Equal(
            response.Map.Skip(1).Select(node => string.Join(" ", node.NodeId, node.X, node.Y, node.Name, node.Complete, node.ScenarioType, string.Join(",", node.LinkedNodes))),
            request.Map.Skip(1).Select(node => string.Join(" ", node.NodeId, node.X, node.Y, node.Name, node.Complete, node.ScenarioType, string.Join(",", node.LinkedNodes))));
        ShopNodeRequest shop = request.Shops.Single();
        Assert.Equal(new object[] { 3, "trader", "trader_cheap", ShopNodeDiscount.Low }, new object[] { shop.NodeId, shop.ShopType, shop.ScenarioId, shop.Discount });
        PointOfInterestRequest point = request.PointsOfInterest.Single();
        Assert.Equal(new object[] { 6, "drifting_wreck", "nebula", 2 }, new object[] { point.NodeId, point.PointOfInterestType, point.ThemeId, point.TurnsUntilNextMove });
        Assert.Equal("2 clue_wreck", request.Clues.Select(clue => clue.NodeId + " " + clue.ClueId).Single());
        ZoneRequest zone = request.Zones.Single();
        Assert.Equal("asteroid_field", zone.ZoneType);
        Assert.Equal(new[] { 3, 4 }, zone.NodeIds);
        Assert.Equal(new[] { "nebula", "derelict" }, zone.ThemeIds);
    }

    [Fact]
    public void EntriesTheMapCannotKeepAreLeftOutOfItAndOfTheRequest()
    {
        CMSData content = LoadContent();
        NodeMapResponse response = Hunt();
        // Each broken entry fails in a different way: the shop type is missing from content, the
        // point of interest has no theme, and the zone has two nodes but only one theme.
        response.Shops[0].ShopType = "no_such_shop";
        response.PointsOfInterest[0].ThemeId = null;
        response.Zones[0].ThemeIds.RemoveAt(1);

        StarMapData map = Parse(content, response);
        NodeMapRequest request = map.ToRequest();

        Assert.Null(map.GetNode(3).ShopDefinition);
        Assert.Empty(map.GetGridZones());
        Assert.Null(map.GetNode(4).Zone);
        // The point of interest without a theme is still placed on node 6, even though it is left
        // out of the request below.
        Assert.Equal("drifting_wreck", map.GetNode(6).PointOfInterest.Id);
        Assert.Empty(request.Shops);
        Assert.Empty(request.PointsOfInterest);
        Assert.Empty(request.Zones);
    }

    //  1--2--7 (bounty)
    //     | /
    //     3--4--5        node 1, the start, is visited
    private static NodeMapResponse ClueHunt()
    {
        return Map(7,
            Node(1, 0, 0, ScenarioType.None, 2),
            Node(2, 100, 0, ScenarioType.None, 1, 3, 7),
            Node(3, 100, -100, ScenarioType.None, 2, 4, 7),
            Node(4, 200, -100, ScenarioType.None, 3, 5),
            Node(5, 300, -100, ScenarioType.None, 4),
            Node(7, 200, 0, ScenarioType.BountyBattle, 2, 3));
    }

    private static int[] ClueNodeIds(StarMapData map)
    {
        // The ids are sorted, so the assertions do not depend on the dictionary's order.
        return map.GetGridNodes().Values.Where(node => node.ClueNode != null).Select(node => node.Id).OrderBy(id => id).ToArray();
    }

    [Fact]
    public void AddInitialClueNodesPlacesTwoCluesNearerTheBountyAndApartFromEachOther()
    {
        CMSData content = LoadContent();
        StarMapData map = Parse(content, ClueHunt());

        map.AddInitialClueNodes(content.BountyCrimesData["crime_smuggling"]);

        // Node 3 is the one 2 steps nearer the bounty; node 4 is next best for that but beside
        // node 3, closer than the 2 steps clues keep apart, so node 5 gets the second clue.
        Assert.Equal(new[] { 3, 5 }, ClueNodeIds(map));
        StarMapNode clue = map.GetNode(5);
        Assert.Equal(EventType.Clue, clue.EventType);
        Assert.Equal("clue_wreck", clue.ClueNode.Id);
        Assert.Equal("derelict", clue.Theme.Id);
    }

    [Fact]
    public void CluesTopUpToTwoFromTheParsedOnesAndAMapWithNoRoomGetsNone()
    {
        CMSData content = LoadContent();
        NodeMapResponse response = ClueHunt();
        // Response index 2 is node 3, which is already marked as a clue in the response, so it
        // counts towards the two clues before placement starts.
        response.Map[2].ScenarioType = ScenarioType.Clue;
        response.Clues = new List<ClueResponse> { new ClueResponse { NodeId = 3, ClueId = "clue_wreck" } };
        StarMapData map = Parse(content, response);

        map.AddInitialClueNodes(content.BountyCrimesData["crime_smuggling"]);
        // Only one clue is added here, at node 5, because the parsed clue at node 3 already fills
        // one of the two places.
        Assert.Equal(new[] { 3, 5 }, ClueNodeIds(map));
        map.AddInitialClueNodes(content.BountyCrimesData["crime_smuggling"]);
        // A second call finds two clues already placed and changes nothing.
        Assert.Equal(new[] { 3, 5 }, ClueNodeIds(map));

        // A map with only the start and the bounty has no node for a clue to go on.
        StarMapData small = Parse(content, Map(2, Node(1, 0, 0, ScenarioType.None, 2), Node(2, 100, 0, ScenarioType.BountyBattle, 1)));
        small.AddInitialClueNodes(content.BountyCrimesData["crime_smuggling"]);
        Assert.Empty(ClueNodeIds(small));
    }

    // A line from the start (1) to the bounty (last); a moving point of interest, kept at least
    // 2 steps from the start, on the given node.
    private static StarMapData Line(CMSData content, int length, int pointNode)
    {
        var nodes = new List<NodeResponse>();
        for (int id = 1; id <= length; id++)
            nodes.Add(Node(id, id * 100, 0, id == length ? ScenarioType.BountyBattle : ScenarioType.None, new[] { id - 1, id + 1 }.Where(link => link >= 1 && link <= length).ToArray()));
        NodeMapResponse response = Map(length, nodes.ToArray());
        response.PointsOfInterest.Add(new PointOfInterestResponse { NodeId = pointNode, PointOfInterestType = "drifting_wreck", ThemeId = "nebula" });
        return Parse(content, response);
    }

    [Fact]
    public void MoveMPOIsValidNodesMovesAPointTooNearTheShipToAFreeNodeFartherOut()
    {
        CMSData content = LoadContent();
        StarMapData map = Line(content, 5, 2);

        // The returned list holds the node where each passed point ends up, whether it moved or
        // stayed.
        List<StarMapNode> moved = map.MoveMPOIsValidNodes(new List<StarMapNode> { map.GetNode(2) });

        // Nodes 3 and 4 are the free ones 2 or more steps out with a free neighbour to move on to.
        StarMapNode node = moved.Single();
        Assert.Contains(node.Id, new[] { 3, 4 });
        Assert.Equal("drifting_wreck", node.PointOfInterest.Id);
        Assert.Null(map.GetNode(2).PointOfInterest);
    }

    [Fact]
    public void APointAlreadyOnAValidNodeOrWithNowhereValidToGoStaysWhereItIs()
    {
        CMSData content = LoadContent();
        StarMapData map = Line(content, 7, 5);
        // On a 7-node line, node 5 is 4 steps from the start, which already counts as valid, so
        // the point keeps its node.
        Assert.Equal(5, map.MoveMPOIsValidNodes(new List<StarMapNode> { map.GetNode(5) }).Single().Id);
        Assert.Equal("drifting_wreck", map.GetNode(5).PointOfInterest.Id);

        StarMapData small = Line(content, 3, 2);
        // On a 3-node line, node 2 is the only node that is neither the start nor the bounty, so
        // the point has nowhere else to go.
        Assert.Equal(2, small.MoveMPOIsValidNodes(new List<StarMapNode> { small.GetNode(2) }).Single().Id);
        Assert.Equal("drifting_wreck", small.GetNode(2).PointOfInterest.Id);
    }
}
