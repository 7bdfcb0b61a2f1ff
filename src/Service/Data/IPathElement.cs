/*
 * Contract for any element exposing a numeric ID and a name.
 */
namespace VALREVEX.Service.Data
{
    public interface IPathElement
    {
        ulong ID { get; }
        string Name { get; }
    }
}
