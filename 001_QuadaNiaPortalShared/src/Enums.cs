/*
 * Defines the enums the portal DTOs share: billing periods, product types, roles, registration
 * results, article types, currency, product categories and elevation modes.
 */
namespace QuadaNia.Portal.Shared
{
    public enum PeriodType
    {
        Weekly,
        Monthly,
        Quarterly,
        SemiAnnually,
        Annually,
        Custom
    }

    public enum ProductType
    {
        OneTime,
        Subscription
    }

    /// <summary>
    /// 4 and 2 equal Role.Customer and Role.CustomerAdmin, so casting by number keeps the meaning;
    /// 0 names no member.
    /// </summary>
    public enum OrganizationRole
    {
        Customer = 4,
        CustomerAdmin = 2
    }

    /// <summary>
    /// 1 and 3 equal Role.Regular and Role.Admin, so Role covers both sets.
    /// </summary>
    public enum AccountRole
    {
        Regular = 1,
        Admin = 3
    }

    public enum Role
    {
        Customer = 4,
        CustomerAdmin = 2,
        Regular = 1,
        Admin = 3
    }

    public enum RegistrationResultType
    {
        Success,
        AlreadyExisted,
        Failed
    }

    public enum ArticleType
    {
        Information,
        Alert
    }

    public enum Currency
    {
        SEK
    }

    public enum ProductCategory
    {
        Production,
        Demo,
        NFR
    }

    public enum ElevationMode
    {
        /// <summary>
        /// None is 0, the value an unset ElevationMode holds.
        /// </summary>
        None,
        Time,
        OneOff
    }
}
