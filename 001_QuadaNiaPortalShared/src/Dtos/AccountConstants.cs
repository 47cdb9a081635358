/*
 * Holds fixed limits for account fields: maximum lengths for names, title and email, the minimum
 * password length, and the message shown for an invalid authenticator code.
 */
namespace QuadaNia.Portal.Shared.Dtos
{
    public static class AccountConstants
    {
        public const int FirstNameLength = 64;
        public const int LastNameLength = 64;
        public const int TitleLength = 64;
        public const int EmailLength = 128;
        public const int PasswordMinimumLength = 6;
        public const string AuthenticationCodeValidationMessage = "Authenticator code can only contain numbers and must be 6 characters long.";
    }
}
