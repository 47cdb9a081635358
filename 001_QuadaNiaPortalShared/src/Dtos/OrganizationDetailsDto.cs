namespace QuadaNia.Portal.Shared.Dtos
{
    /// <summary>
    /// Result of updating an organization's details; the outcome is carried by MayFail alone.
    /// </summary>
    public class OrganizationDetailsDto : MayFail
    {
    }
}
