using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ClueNodesData : Dictionary<string, ClueNode> { }

    /// <summary>
    /// A clue a star map node can hold; the node takes the clue's tag as its theme.
    /// </summary>
    [CMSKey("clue_nodes")]
    public class ClueNode : CMSDataGroup
    {
        [CMSField("tag")]
        [CMSReference]
        public Theme Tag { get; private set; }
    }
}
