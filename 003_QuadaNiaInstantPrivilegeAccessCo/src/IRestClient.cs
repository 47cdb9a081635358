/*
 * Async contract to post a client log and to send a client status; the latter two calls return
 * organization settings.
 */
using System.Threading.Tasks;
using QuadaNia.Portal.Requests.Clients;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public interface IRestClient
    {
        Task<bool> PostLog(CreateClientLogCommand log);
        Task<OrganizationSettingsDto> CreateStatusUpdate(CreateClientStatusCommand status);
        Task<OrganizationSettingsDto> GetServerSettings(CreateClientStatusCommand status);
    }
}
