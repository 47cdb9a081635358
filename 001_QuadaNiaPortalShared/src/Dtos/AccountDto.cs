namespace QuadaNia.Portal.Shared.Dtos
{
    /// <summary>
    /// Result of creating an account; the outcome is carried by MayFail alone.
    /// </summary>
    public class AccountDto : MayFail
    {
    }
}
