/*
 * Client listens on a per-user pipe and sends on the shared one; Server does the reverse.
 */
namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public enum CommunicationMode
    {
        Client,
        Server
    }
}
