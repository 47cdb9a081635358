namespace QuadaNia.Portal.Shared.Dtos
{
    /// <summary>
    /// Result of reading or updating an account; the outcome is carried by MayFail alone.
    /// </summary>
    public class AccountDetailsDto : MayFail
    {
    }
}
