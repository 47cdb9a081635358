/*
 * Contract for a component that writes messages to clients, starts, stops and reports whether it
 * has started, uninstalls, and clears sessions.
 */
using System.Threading.Tasks;
using QuadaNia.Instant.Privilege.Access.Common.Data;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public interface IDeviceService
    {        
        void WriteClientsAsync(PipeMessage message);
        Task Start(bool startup = false);
        void Stop();
        bool IsStarted();
        void Uninstall();
        void ClearSessions(bool all, bool sendupdate, bool isstartup);
    }
}
