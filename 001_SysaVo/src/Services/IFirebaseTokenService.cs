/*
 * Contract that asynchronously yields a token as a string.
 */
using System.Threading.Tasks;

namespace SysaVo.Services
{
    public interface IFirebaseTokenService
    {
        public Task<string> GetTokenAsync();
    }
}
