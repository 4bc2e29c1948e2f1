/*
 * Gives an entity a flag, IsCached, that can be read and written.
 */
namespace Ixrovel.Runtime.Sitka.ServiceAgent.Entities
{
    public interface ICacheableEntity
    {
        bool IsCached { get; set; }
    }
}
