/*
 * Callbacks the pipe listener makes. Server mode answers through SyncronousResponse, client mode
 * hands messages to OnMessageReceived, and both modes report connection status.
 */
using static QuadaNia.Instant.Privilege.Access.Common.IPCCommunication.IPCCommunication;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public interface IOrchestrator
    {
        PipeMessage SyncronousResponse(PipeMessage message, string upn);
        void ReportConnectionStatus(bool status);
        void OnMessageReceived(PipeMessage message);
        (string, string) GetCurrentUserAndSid();
    }
}
