/*
 * Registry access masks for opening keys. KEY_EXECUTE and KEY_READ have the same value, so
 * ToString of that value may give either name.
 */
namespace QuadaNia.Instant.Privilege.Access.Common
{
    public enum RegistrySecurity
    {
        KEY_ALL_ACCESS = 983103,
        KEY_CREATE_LINK = 32,
        KEY_CREATE_SUB_KEY = 4,
        KEY_ENUMERATE_SUB_KEYS = 8,
        KEY_EXECUTE = 131097,
        KEY_NOTIFY = 16,
        KEY_QUERY_VALUE = 1,
        KEY_READ = 131097,
        KEY_SET_VALUE = 2,
        KEY_WOW64_32KEY = 512,
        KEY_WOW64_64KEY = 256,
        KEY_WRITE = 131078
    }
}
