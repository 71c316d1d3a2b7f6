/*
 * Describes one map node: its X and Y position, the ids of linked nodes, a name, whether it is
 * complete and its scenario type.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class NodeRequest
    {
        public int NodeId { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        /// <summary>
        /// Has no default, so it is null unless supplied.
        /// </summary>
        public List<int> LinkedNodes { get; set; }
        public string Name { get; set; }
        public bool Complete { get; set; }
        public ScenarioType ScenarioType { get; set; }
    }
}
