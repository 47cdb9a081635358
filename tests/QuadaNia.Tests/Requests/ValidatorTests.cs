/*
 * Checks each request validator against boundary inputs. The FluentValidation validators are run
 * through Failed, which reduces errors to property names. The DataAnnotations rules on the account
 * and user commands are run through Annotate and Annotated. One theory finds every MfaValidator
 * subclass by reflection and checks its two-factor code rule, so a new subclass is covered without
 * adding a test. Most facts pair a passing request with a failing one that sits just past a limit.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;
using QuadaNia.Portal.Requests;
using QuadaNia.Portal.Requests.Account;
using QuadaNia.Portal.Requests.Articles;
using QuadaNia.Portal.Requests.Authentication;
using QuadaNia.Portal.Requests.Clients;
using QuadaNia.Portal.Requests.LicenseOrders;
using QuadaNia.Portal.Requests.Organizations;
using QuadaNia.Portal.Requests.Products;
using QuadaNia.Portal.Requests.Users;
using QuadaNia.Portal.Shared;

namespace QuadaNia.Tests.Requests;

public class ValidatorTests
{
    private static string[] Failed<T>(IValidator<T> validator, T request)
    {
        // Distinct keeps the first occurrence of each name in order, so a property with several
        // failing rules appears once. Expected arrays therefore list properties in the order the
        // rules first report them.
        return validator.Validate(request).Errors.Select(e => e.PropertyName).Distinct().ToArray();
    }

    public static TheoryData<Type> MfaValidators()
    {
        var data = new TheoryData<Type>();
        // Matches only non-abstract types whose direct base class is a closed MfaValidator<T>. A
        // validator that derives through an intermediate class is not picked up.
        foreach (var type in typeof(MfaCommand).Assembly.GetTypes().Where(t => !t.IsAbstract && t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(MfaValidator<>)))
        {
            data.Add(type);
        }
        return data;
    }

    [Theory]
    [MemberData(nameof(MfaValidators))]
    public void EveryMfaValidatorTakesExactlySixDigits(Type validatorType)
    {
        // Each validator found must have a parameterless constructor, or CreateInstance throws.
        var validator = (IValidator)Activator.CreateInstance(validatorType)!;
        // The generic argument of MfaValidator<T> is the command type. It must derive from
        // MfaCommand and have a parameterless constructor for the cast inside CodeFails to work.
        var commandType = validatorType.BaseType!.GetGenericArguments()[0];

        bool CodeFails(string code)
        {
            var command = (MfaCommand)Activator.CreateInstance(commandType)!;
            command.TwoFactorCode = code;
            // The command type is only known at run time, so the code validates through the
            // non-generic IValidator with an object context. Only TwoFactorCode errors are
            // counted, so other required fields left empty do not affect the result.
            return validator.Validate(new ValidationContext<object>(command)).Errors.Any(e => e.PropertyName == nameof(MfaCommand.TwoFactorCode));
        }

        // A leading zero must pass, which shows the code is checked as text and not as a number.
        Assert.False(CodeFails("012345"));
        // The rejected cases are: empty, five digits, seven digits, an inner space, a letter, and
        // six digits followed by a newline. The last case fails any check that lets an end anchor
        // match before a final newline.
        Assert.All(new[] { "", "12345", "1234567", "12 345", "12345a", "123456\n" }, code => Assert.True(CodeFails(code), code));
    }

    [Fact]
    public void LoginNeedsAnEmailAPasswordAndNoEmptyOrganization()
    {
        var validator = new LoginCommandValidator();

        Assert.Empty(Failed(validator, new LoginCommand { Email = "a@b.se", Password = "x", OrganizationId = null }));
        // An OrganizationId of null passed above, but Guid.Empty fails. "nope" fails the email
        // format and the missing password fails too.
        Assert.Equal(new[] { "Email", "Password", "OrganizationId" }, Failed(validator, new LoginCommand { Email = "nope", OrganizationId = Guid.Empty }));
    }

    [Fact]
    public void EmailsAndPasswordsMustMatchOnceBothAreGiven()
    {
        var forgot = new ForgotPasswordCommandValidator();
        // A mismatch is reported on both Email and ConfirmEmail, not only on the confirmation.
        Assert.Equal(new[] { "Email", "ConfirmEmail" }, Failed(forgot, new ForgotPasswordCommand { Email = "a@b.se", ConfirmEmail = "c@b.se" }));
        // For forgotten passwords the confirmation is required.
        Assert.Equal(new[] { "ConfirmEmail" }, Failed(forgot, new ForgotPasswordCommand { Email = "a@b.se" }));

        var reset = new ResetPasswordCommandValidator();
        Assert.Equal(new[] { "Password", "ConfirmPassword" }, Failed(reset, new ResetPasswordCommand { ResetToken = "t", Password = "secret1", ConfirmPassword = "secret2" }));
        // For a reset, the confirmation is checked only when it is given. Leaving it out passes.
        Assert.Empty(Failed(reset, new ResetPasswordCommand { ResetToken = "t", Password = "secret1" }));
        // A missing password trips two separate rules. Failed would collapse them into one name,
        // so the raw errors are counted instead.
        Assert.Equal(2, reset.Validate(new ResetPasswordCommand { ResetToken = "t" }).Errors.Count(e => e.PropertyName == "Password"));
        // Five characters fail, while the seven-character "secret1" above passes.
        Assert.Equal(new[] { "Password" }, Failed(reset, new ResetPasswordCommand { ResetToken = "t", Password = "abc12" }));

        var add = new AddUserCommandValidator();
        // The names contain "Å" and an apostrophe, so the name rule must accept non-ASCII letters
        // and apostrophes.
        var user = new AddUserCommand { TwoFactorCode = "123456", FirstName = "Åsa", LastName = "O'Neil", Email = "a@b.se", ConfirmEmail = "a@b.se" };
        Assert.Empty(Failed(add, user));
        user.ConfirmEmail = "x@b.se";
        user.FirstName = "Al3x";
        // A digit in the first name fails. The mismatched confirmation is again reported on both
        // email fields.
        Assert.Equal(new[] { "FirstName", "Email", "ConfirmEmail" }, Failed(add, user));
    }

    [Fact]
    public void ArticlesKeepTheirLimitsOnCreateAndUpdate()
    {
        // A title of 200 characters is the last length that passes. The step to 201 below fails.
        var create = new CreateArticleCommand { Title = new string('t', 200), Introduction = "i", Body = "b", Published = DateTime.UtcNow };
        Assert.Empty(Failed(new CreateArticleCommandValidator(), create));
        create.Title = new string('t', 201);
        create.Body = new string('b', 5001);
        // default(DateTime) counts as a missing publish date.
        create.Published = default;
        Assert.Equal(new[] { "Title", "Body", "Published" }, Failed(new CreateArticleCommandValidator(), create));

        // Update applies limits like create's: 501 introduction characters fail and an empty body
        // fails.
        var update = new UpdateArticleCommand { Title = "t", Introduction = new string('i', 501), Body = "" , Published = DateTime.UtcNow };
        Assert.Equal(new[] { "Introduction", "Body" }, Failed(new UpdateArticleCommandValidator(), update));
    }

    [Fact]
    public void ClientLogLimitsReasonAndMessageAndSkipsBlankOnes()
    {
        var validator = new CreateClientLogCommandValidator();

        // Whitespace-only and empty values skip the rules entirely, so blank logs pass.
        Assert.Empty(Failed(validator, new CreateClientLogCommand { ElevationReason = "   ", Message = "" }));
        Assert.Empty(Failed(validator, new CreateClientLogCommand { ElevationReason = new string('r', 50), Message = new string('m', 256) }));
        // The limits are 50 characters for ElevationReason and 256 for Message. The line above
        // passes at exactly those lengths.
        Assert.Equal(new[] { "ElevationReason", "Message" }, Failed(validator, new CreateClientLogCommand { ElevationReason = new string('r', 51), Message = new string('m', 257) }));
    }

    [Fact]
    public void SanitizingStripsWhatEachFieldDisallows()
    {
        // The range [..^8] drops the trailing "<script>" before the call. Of what remains, only
        // "#" is removed, so letters such as "Å", digits, spaces and ! , . - ? are kept.
        Assert.Equal("Need admin! Åke, v1.2-b?", CreateClientLogCommandValidator.SanitizeReason("Need #admin! Åke, v1.2-b?<script>"[..^8]));
        // Colons, parentheses and backslashes are removed from a reason. The space before "(C:\)"
        // stays, which gives "1000 C".
        Assert.Equal("Need admin at 1000 C", CreateClientLogCommandValidator.SanitizeReason("Need admin at 10:00 (C:\\)"));
        // A message keeps colons, parentheses and backslashes, but loses < > " / and ;.
        Assert.Equal("At 10:00 (C:\\temp)", CreateClientLogCommandValidator.SanitizeMessage("At 10:00 (C:\\temp)<>\"/;"));
    }

    [Fact]
    public void LicenseOrdersNeedAProductAndMayOnlyGrow()
    {
        // An unset ProductId (Guid.Empty) fails, and a quantity of 0 fails while 1 passes.
        Assert.Equal(new[] { "ProductId", "Quantity" }, Failed(new CreateLicenseOrderCommandValidator(), new CreateLicenseOrderCommand { Quantity = 0 }));
        Assert.Empty(Failed(new CreateLicenseOrderCommandValidator(), new CreateLicenseOrderCommand { ProductId = Guid.NewGuid(), Quantity = 1 }));

        var update = new UpdateLicenseOrderCommandValidator();
        Assert.Empty(Failed(update, new UpdateLicenseOrderCommand { OldQuantity = 10, Quantity = 10 }));
        // Keeping the same quantity passes and lowering it fails, so an update can only hold or
        // raise the count.
        Assert.Equal(new[] { "Quantity" }, Failed(update, new UpdateLicenseOrderCommand { OldQuantity = 10, Quantity = 8 }));
    }

    [Fact]
    public void OrganizationUpdateNeedsTheSettingOfItsElevationMode()
    {
        var validator = new UpdateOrganizationCommandValidator();

        Assert.Empty(Failed(validator, new UpdateOrganizationCommand { Name = "Org", ElevationMode = ElevationMode.None }));
        // In Time mode an allowance of 0 fails and 15 passes.
        Assert.Equal(new[] { "ElevationAllowanceTime" }, Failed(validator, new UpdateOrganizationCommand { Name = "Org", ElevationMode = ElevationMode.Time, ElevationAllowanceTime = 0 }));
        Assert.Empty(Failed(validator, new UpdateOrganizationCommand { Name = "Org", ElevationMode = ElevationMode.Time, ElevationAllowanceTime = 15 }));
        // OneOff mode with no timeout set fails on ElevationOneOffTimeout.
        Assert.Equal(new[] { "ElevationOneOffTimeout" }, Failed(validator, new UpdateOrganizationCommand { Name = "Org", ElevationMode = ElevationMode.OneOff }));
        // A 65-character name, a 1025-character description and the undefined enum value 9 each
        // fail.
        Assert.Equal(new[] { "Name", "Description", "ElevationMode" }, Failed(validator, new UpdateOrganizationCommand { Name = new string('n', 65), Description = new string('d', 1025), ElevationMode = (ElevationMode)9 }));
    }

    [Fact]
    public void OrganizationCreateAndDetailsNeedNumberAndCompany()
    {
        Assert.Equal(new[] { "OrganizationNumber", "CompanyName" }, Failed(new CreateOrganizationCommandValidator(), new CreateOrganizationCommand { CompanyName = "" }));
        Assert.Equal(new[] { "OrganizationNumber", "CompanyName" }, Failed(new UpdateOrganizationDetailsCommandValidator(), new UpdateOrganizationDetailsCommand { OrganizationNumber = "" }));
        Assert.Empty(Failed(new UpdateOrganizationDetailsCommandValidator(), new UpdateOrganizationDetailsCommand { OrganizationNumber = "556", CompanyName = "AB" }));
    }

    [Fact]
    public void ProductPriceHasAtMostTwoDecimalsAndIsNotNegative()
    {
        var validator = new CreateProductCommandValidator();

        Assert.Empty(Failed(validator, new CreateProductCommand { Name = "P", Price = 1.50m }));
        // 1.500m equals 1.50m in value but has a scale of three decimals. It is expected to fail,
        // so trailing zeros count toward the limit.
        Assert.Equal(new[] { "Price" }, Failed(validator, new CreateProductCommand { Name = "P", Price = 1.500m }));
        // A missing name, a negative price and the undefined ProductType 5 each fail.
        Assert.Equal(new[] { "Name", "Price", "ProductType" }, Failed(validator, new CreateProductCommand { Price = -1m, ProductType = (ProductType)5 }));
        Assert.Equal(new[] { "Price" }, Failed(new UpdateProductCommandValidator(), new UpdateProductCommand { Name = "P", Price = 2.005m }));
    }

    [Fact]
    public void JoinOrgTakesEitherAnInvitationCodeOrCompanyDetails()
    {
        var validator = new JoinOrgCommandValidator();
        // A 128-character code is accepted. "short" is rejected below, so the code has a length
        // rule.
        var code = new string('c', 128);

        Assert.Empty(Failed(validator, new JoinOrgCommand { Email = "a@b.se", AcceptTerms = true, InvitationCode = code }));
        Assert.Empty(Failed(validator, new JoinOrgCommand { Email = "a@b.se", AcceptTerms = true, OrganizationNumber = "556", CompanyName = "AB", City = "Lund" }));
        // A whitespace-only code counts as no code, so company details become required. City is
        // not reported when it is absent here.
        Assert.Equal(new[] { "OrganizationNumber", "CompanyName" }, Failed(validator, new JoinOrgCommand { Email = "a@b.se", AcceptTerms = true, InvitationCode = "  " }));
        // With a valid code, any supplied company details are errors, including City.
        Assert.Equal(new[] { "OrganizationNumber", "CompanyName", "City" }, Failed(validator, new JoinOrgCommand { Email = "a@b.se", AcceptTerms = true, InvitationCode = code, OrganizationNumber = "556", CompanyName = "AB", City = "Lund" }));
        // With no email, no accepted terms and a short code, all three fail.
        Assert.Equal(new[] { "InvitationCode", "Email", "AcceptTerms" }, Failed(validator, new JoinOrgCommand { InvitationCode = "short" }));
    }

    [Fact]
    public void AccountUpdateNeedsNamesConfirmationAndAWellFormedEmail()
    {
        // UpdateUserCommandValidator validates UpdateAccountCommand.
        var validator = new UpdateUserCommandValidator();

        // A null Email passes, so the email is optional, but "a@" fails the format check.
        Assert.Empty(Failed(validator, new UpdateAccountCommand { FirstName = "A", LastName = "B", ConfirmPassword = "pw", Email = null }));
        Assert.Equal(new[] { "FirstName", "LastName", "Email", "ConfirmPassword" }, Failed(validator, new UpdateAccountCommand { Email = "a@" }));
    }

    private static List<ValidationResult> Annotate(object request)
    {
        var results = new List<ValidationResult>();
        // validateAllProperties true runs every attribute, not only Required. If any property
        // attribute fails, Validator skips class-level attributes and IValidatableObject.Validate.
        Validator.TryValidateObject(request, new ValidationContext(request), results, true);
        return results;
    }

    /// <summary>
    /// There is no Distinct here, so a member reported twice appears twice. The exact arrays below
    /// therefore also assert that each member failed only once.
    /// </summary>
    private static string[] Annotated(object request) => Annotate(request).SelectMany(r => r.MemberNames).ToArray();

    /// <summary>
    /// Builds an account that passes every annotation with no invitation code, so each test changes
    /// only the fields it is about.
    /// </summary>
    private static CreateAccountWithOrgCommand NewAccount() => new()
    {
        FirstName = "Åsa",
        LastName = "Berg",
        AcceptTerms = true,
        Email = "a@b.se",
        ConfirmEmail = "a@b.se",
        Password = "secret1",
        ConfirmPassword = "secret1",
        OrganizationNumber = "556",
        CompanyName = "AB",
        City = "Lund"
    };

    [Fact]
    public void NewAccountNeedsCompanyDetailsWithoutAnInvitationCode()
    {
        Assert.Empty(Annotated(NewAccount()));

        var account = NewAccount();
        // A whitespace-only organization number is treated as missing, the same as the null
        // company name.
        account.OrganizationNumber = " ";
        account.CompanyName = null!;
        Assert.Equal(new[] { "OrganizationNumber", "CompanyName" }, Annotated(account));
    }

    [Fact]
    public void InvitedAccountMustLeaveBillingDetailsEmpty()
    {
        var account = NewAccount();
        account.InvitationCode = "code";

        // With an invitation code, only City is reported, even though the organization number and
        // company name are still set. Clearing City makes the account valid.
        Assert.Equal(new[] { "City" }, Annotated(account));
        account.City = null!;
        Assert.Empty(Annotated(account));
    }

    [Fact]
    public void NewAccountNeedsAcceptedTermsAndMatchingPasswords()
    {
        var account = NewAccount();
        account.AcceptTerms = false;
        account.ConfirmPassword = "other";
        account.Password = "short";

        Assert.Equal(new[] { "AcceptTerms", "Password", "ConfirmPassword" }, Annotated(account));
        // The exact message text is asserted, so rewording the attribute breaks this test.
        Assert.Contains(Annotate(account), r => r.ErrorMessage == "Password must be at least 6 characters");
    }

    [Fact]
    public void NamesNeedTwoCharactersByAnnotationAndByValidator()
    {
        var edit = new EditUserCommand { TwoFactorCode = "123456", FirstName = "Jo", LastName = "Li", Email = "a@b.se" };
        Assert.Empty(Annotated(edit));
        Assert.Empty(Failed(new EditUserCommandValidator(), edit));

        edit.FirstName = "J";
        // One character fails both the annotation and the validator, and each reports FirstName
        // once.
        Assert.Equal(new[] { "FirstName" }, Annotated(edit));
        Assert.Equal(new[] { "FirstName" }, Failed(new EditUserCommandValidator(), edit));

        Assert.Empty(Failed(new AddUserCommandValidator(), new AddUserCommand { TwoFactorCode = "123456", FirstName = "Jo", LastName = "Li", Email = "a@b.se", ConfirmEmail = "a@b.se" }));
        var account = NewAccount();
        account.FirstName = "Jo";
        // The account annotations also accept two-character names.
        Assert.Empty(Annotated(account));
    }
}
