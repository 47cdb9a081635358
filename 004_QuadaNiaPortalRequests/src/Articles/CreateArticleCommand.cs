/*
 * Carries the fields for a new article and answers with a RequestResult holding an ArticleDto. The
 * validator requires a title, an introduction and a body, each within a fixed length, and a set
 * publish date. ArticleType and Expires stay optional.
 */
using FluentValidation;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Articles;

public class CreateArticleCommand : ICommand<RequestResult<ArticleDto>>
{
    public ArticleType? ArticleType { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Introduction { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
    public DateTime Published { get; set; }
    public DateTime? Expires { get; set; }  
}

public sealed class CreateArticleCommandValidator : AbstractValidator<CreateArticleCommand>
{
    public CreateArticleCommandValidator()
    {
        // Each WithMessage replaces the error text only for the check directly before it.
        RuleFor(x => x.Title)
            .NotEmpty()
            .WithMessage("Title is required.")
            .MaximumLength(200)
            .WithMessage("Title cannot exceed 200 characters.");

        RuleFor(x => x.Introduction)
            .NotEmpty()
            .WithMessage("Introduction is required.")
            .MaximumLength(500)
            .WithMessage("Introduction cannot exceed 500 characters.");

        RuleFor(x => x.Body)
            .NotEmpty()
            .WithMessage("Body is required.")
            .MaximumLength(5000)
            .WithMessage("Body cannot exceed 5000 characters.");

        // NotEmpty on a DateTime rejects its default value, so a command whose Published was never
        // assigned fails here.
        RuleFor(x => x.Published)
            .NotEmpty()
            .WithMessage("Published date is required.");
    }
}
