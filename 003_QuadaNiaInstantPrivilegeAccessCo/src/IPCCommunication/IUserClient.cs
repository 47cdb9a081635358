/*
 * Contract for the user-side endpoint: bind a receiver for callbacks, send status, elevation and
 * revoke requests, and query WMI, identity and theme.
 */
using System;
using System.Security.Principal;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public interface IUserClient : IDisposable
    {
        void Initialize(IReceiver reciever);
        void RequestStatusUpdate();
        void RequestAdminRights(string? reason = null);
        void RevokeAdminRights();        
        string GetWMIQueryStringResult(string query, string objectName);
        (string, string) GetCurrentUserAndSid();
        bool IsDarkTheme();
    }
}
