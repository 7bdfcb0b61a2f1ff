namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Unit port (vnEntPhysicalTypePort)
    /// </summary>
    public interface IUnitPort : IPhysicalEntity
    {
    }
}
