/*
 * Holds the same name, title, email and password limits as AccountConstants, but without the
 * authenticator message.
 */
namespace QuadaNia.Portal.Shared.Dtos
{
    public static class UserConstants
    {
        public const int FirstNameLength = 64;
        public const int LastNameLength = 64;
        public const int TitleLength = 64;
        public const int EmailLength = 128;
        public const int PasswordMinimumLength = 6;
    }
}
