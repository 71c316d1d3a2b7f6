/*
 * Request body carrying a list of item strings in ItemList.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Items.Requests
{
    public class ItemRequest
    {
        public List<string> ItemList { get; set; }
    }
}
