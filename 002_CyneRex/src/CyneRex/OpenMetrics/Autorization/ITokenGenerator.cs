/*
 * Contract for getting an access token string asynchronously.
 */
using System.Threading.Tasks;

namespace CyneRex.OpenMetrics.Autorization
{
    public interface ITokenGenerator
    {
        Task<string> GetToken();
    }
}
