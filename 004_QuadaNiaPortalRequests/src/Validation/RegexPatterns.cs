/*
 * Regex pattern constants used by the request validators.
 */
namespace QuadaNia.Portal.Requests.Validation
{
    public static class RegexPatterns
    {
        public const string NameWithSwedishCharsPattern = "^[a-zA-ZåäöÅÄÖ'\\-.][^0-9_!¡?÷?¿/\\\\+=@#$%^&*(){}|~<>;:\\\\]{2,}$";
        /// <summary>
        /// This matches exactly six ASCII digits, such as "042917".
        /// </summary>
        public const string AuthenticationCodePattern = @"^[0-9]{6}$";
    }
}
