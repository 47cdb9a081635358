using System;
using MediatR;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Organizations;

/// <summary>
/// Shares ICreateOrUpdateOrganizationCommand with creation but carries no invoice details.
/// </summary>
public class UpdateOrganizationCommand : ICommand<RequestResult<OrganizationDto>>, ICreateOrUpdateOrganizationCommand
{
    public string Name { get; set; } = string.Empty;

    public string Description {get; set; } = string.Empty;

    public bool Disabled { get; set; }

    public string? TargetApplications { get; set; }

    public bool DefaultAllow { get; set; }

    public bool NotifyIsAdmin { get; set; }

    public bool PromptElevationReason { get; set; }

    public bool RestoreAfterProcessClose { get; set; }

    public int? ElevationAllowanceTime { get; set; }

    public int? ElevationOneOffTimeout { get; set; }

    public bool StoreOffline { get; set; }

    public bool EnableSettingsSync { get; set; }

    public ElevationMode ElevationMode { get; set; }

    public DateTime Updated { get; set; }

    public string ChangedByUser { get; set; }

    /// <summary>
    /// Parameterless constructor so the command can be built from an empty instance.
    /// </summary>
    public UpdateOrganizationCommand()
    {
    }

    /// <summary>
    /// Copy constructor; Updated and ChangedByUser are not copied and keep their defaults.
    /// </summary>
    public UpdateOrganizationCommand(UpdateOrganizationCommand cmd)
    {
        Disabled = cmd.Disabled;
        Name = cmd.Name;
        Description = cmd.Description;
        TargetApplications = cmd.TargetApplications;
        DefaultAllow = cmd.DefaultAllow;
        NotifyIsAdmin = cmd.NotifyIsAdmin;
        PromptElevationReason = cmd.PromptElevationReason;
        RestoreAfterProcessClose = cmd.RestoreAfterProcessClose;
        ElevationAllowanceTime = cmd.ElevationAllowanceTime;
        ElevationOneOffTimeout = cmd.ElevationOneOffTimeout;
        StoreOffline = cmd.StoreOffline;
        EnableSettingsSync = cmd.EnableSettingsSync;
        ElevationMode = cmd.ElevationMode;
    }
}
