/*
 * Receives what the user client learns: status and notice messages chosen by Action, the result of
 * each send or accepted connection, and each message's installation-corrupt flag.
 */
namespace QuadaNia.Instant.Privilege.Access.Common
{
    public interface IReceiver
    {
        void UpdateStatus(PipeMessage message);
        void ShowInvalidLicenseMessage(PipeMessage message);
        void ShowDeniedOverlay(PipeMessage message);
        void SetConnectionStatus(bool connected);
        void SetCorruptedStatus(bool corrupted);
        bool HasInvalidState();
        void SetHasAdminRights(bool hasAdminRights);
        void SetIsCorrupted(bool isCorrupted);
        void SetStatus(bool corrupted = false, bool connected = true, bool hasAdminRights = false);
    }
}
