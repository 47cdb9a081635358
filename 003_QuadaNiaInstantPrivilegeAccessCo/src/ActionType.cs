/*
 * Codes for what a pipe message asks for or reports. The client sends 2, 3 and 7 and acts on 4, 5
 * and 6.
 */
namespace QuadaNia.Instant.Privilege.Access.Common
{
    public enum ActionType
    {
        /// <summary>
        /// Zero, so an unset Action reads as Unknown.
        /// </summary>
        Unknown = 0,
        SendText = 1,
        RequestRights = 2,
        RevokeRights = 3,
        UpdateClientStatus = 4,
        ProcessDeniedMessage = 5,
        LicenseInvalidMessage = 6,
        RequestStatusUpdate = 7,
        InstallationCorrupt = 8
    }
}
