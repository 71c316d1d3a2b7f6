/*
 * Returns one map node with position, linked node ids, name, completion and scenario type, plus a
 * scenario id that the request form of a node lacks.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Responses
{
    public class NodeResponse
    {
        public int NodeId { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public List<int> LinkedNodes { get; set; }
        public string Name { get; set; }
        public bool Complete { get; set; }
        public ScenarioType ScenarioType { get; set; }
        public string ScenarioId { get; set; }
    }
}
