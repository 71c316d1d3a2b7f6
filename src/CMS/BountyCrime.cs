using System.Collections.Generic;
using Rennelor.Tools;
using Random = UnityEngine.Random;

namespace CMS
{
    public class BountyCrimesData : Dictionary<string, BountyCrime> { }

    /// <summary>
    /// What a bounty is wanted for, and the clues that lead to it on the star map.
    /// </summary>
    [CMSKey("bounty_crimes")]
    public class BountyCrime : CMSDataGroup
    {
        [CMSField("crime_name")]
        public string CrimeName { get; private set; }

        [CMSField("clue_nodes")]
        [CMSReference]
        public ClueNode[] ClueNodes { get; private set; }

        /// <summary>
        /// One of the crime's clues, drawn from the global Random.
        /// </summary>
        public ClueNode PickRandomClueNode()
        {
            return ClueNodes[Random.Range(0, ClueNodes.Length)];
        }
    }
}
