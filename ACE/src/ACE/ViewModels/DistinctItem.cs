/*
 * Contract for items that expose a read-only string Id, which is the only member they must
 * provide.
 */
namespace ACE.ViewModels
{
    public interface DistinctItem
    {
        string Id { get; }
    }
}
