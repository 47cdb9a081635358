using System;
using FluentValidation;
using MediatR;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Organizations;

/// <summary>
/// Shares ICreateOrUpdateOrganizationCommand with creation but carries no invoice details.
/// Carries the organization and elevation settings to update; the handler answers with the
/// updated organization, or null.
/// </summary>
public class UpdateOrganizationCommand : ICommand<RequestResult<OrganizationDto>>, ICreateOrUpdateOrganizationCommand
{
    /// <summary>
    /// The name of the organization
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The description of the organization
    /// </summary>
    public string Description { get; set; } = string.Empty;

    public bool Disabled { get; set; }

    /// <summary>
    /// Contains a semi-colon separated list of application paths which are included in application location scans.
    /// </summary>
    public string TargetApplications { get; set; } = string.Empty;

    public bool DefaultAllow { get; set; }

    public bool NotifyIsAdmin { get; set; }

    public bool PromptElevationReason { get; set; }

    public bool RestoreAfterProcessClose { get; set; }

    /// <summary>
    /// Elevation allowance time in minutes
    /// </summary>
    public int? ElevationAllowanceTime { get; set; }

    /// <summary>
    /// Elevation timeout in minutes
    /// </summary>
    public int? ElevationOneOffTimeout { get; set; }

    public bool StoreOffline { get; set; }

    /// <summary>
    /// Determines if QuadaNia server should sync organizations to subscriptions
    /// </summary>
    public bool EnableSettingsSync { get; set; }

    // Elevation profile related properties
    /// <summary>
    /// Determines the elevation mode that QuadaNia Client uses to determine how to handle the elevation of users
    /// </summary>
    public ElevationMode ElevationMode { get; set; } = ElevationMode.None;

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

public sealed class UpdateOrganizationCommandValidator : AbstractValidator<UpdateOrganizationCommand>
{
    public UpdateOrganizationCommandValidator()
    {
        // Name must be non-empty and at most 64 characters; Description and TargetApplications
        // only have upper bounds, so empty strings pass.
        RuleFor(x => x.Name)
            .NotEmpty().WithMessage("Name is required.")
            .MaximumLength(64).WithMessage("Name must not exceed 64 characters.");

        RuleFor(x => x.Description)
            .MaximumLength(1024).WithMessage("Description must not exceed 1024 characters.");

        RuleFor(x => x.TargetApplications)
            .MaximumLength(4000).WithMessage("Target Applications must not exceed 4000 characters.");
        // When the mode is Time, the allowance must be present and above zero; in any other
        // mode a null or zero allowance passes.
        RuleFor(x => x.ElevationAllowanceTime)
            .NotNull().NotEmpty().GreaterThan(0).When(x => x.ElevationMode == ElevationMode.Time)
            .WithMessage("Allowance time is required when elevation mode is 'Time'.");

        // When the mode is OneOff, the timeout must be present and above zero; in any other
        // mode it is not checked.
        RuleFor(x => x.ElevationOneOffTimeout)
            .NotNull().NotEmpty().GreaterThan(0).When(x => x.ElevationMode == ElevationMode.OneOff)
            .WithMessage("Timeout is required when elevation mode is 'OneOff'.");

        RuleFor(x => x.EnableSettingsSync)
            .NotNull().WithMessage("EnableSettingsSync is required.");

        // Rejects integer values cast to ElevationMode that match no named member.
        RuleFor(x => x.ElevationMode)
            .IsInEnum()
            .WithMessage("Invalid ElevationMode value.");
    }
}
