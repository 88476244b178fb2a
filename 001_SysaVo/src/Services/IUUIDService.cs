/*
 * Contract returning a UUID as a string.
 */
namespace SysaVo.Services
{
    public interface IUUIDService
    {
        string GetUUID();
    }
}
