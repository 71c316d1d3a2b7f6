/*
 * Read-only float Weighting shared by any item that implements it.
 */
namespace CMS
{
    public interface IWeightedItem
    {
        float Weighting { get; }
    }
}
