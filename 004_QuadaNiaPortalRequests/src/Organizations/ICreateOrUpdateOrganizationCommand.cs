/*
 * A shared contract for organization create and update commands, covering the name, target
 * applications, elevation behaviour flags, sync settings and audit fields.
 */
using System;
using QuadaNia.Portal.Shared;
namespace QuadaNia.Portal.Requests.Organizations;
public interface ICreateOrUpdateOrganizationCommand
{
    bool Disabled { get; set; }

    string Name { get; set; }
    string Description { get; set; }

    string TargetApplications { get; set; }

    bool DefaultAllow { get; set; }
    bool NotifyIsAdmin { get; set; }
    bool PromptElevationReason { get; set; }
    bool RestoreAfterProcessClose { get; set; }

    /// <summary>
    /// These are nullable, so a command may leave either timing value unset.
    /// </summary>
    int? ElevationAllowanceTime { get; set; }
    int? ElevationOneOffTimeout { get; set; }
    bool StoreOffline { get; set; }
    bool EnableSettingsSync { get; set; }
    ElevationMode ElevationMode { get; set; }
    DateTime Updated { get; set; }
    string? ChangedByUser { get; set; }
}
