/*
 * Validation rules for updating an article: the title, introduction and body are required and
 * capped at 200, 500 and 5000 characters, and the published date is required.
 */
using FluentValidation;
using MediatR;
using QuadaNia.Portal.Shared.Dtos;
namespace QuadaNia.Portal.Requests.Articles;
public sealed class UpdateArticleCommandValidator : AbstractValidator<UpdateArticleCommand>
{
    public UpdateArticleCommandValidator()
    {
        // A null Title fails only NotEmpty, since MaximumLength lets null pass.
        RuleFor(x => x.Title).NotEmpty().WithMessage("Title is required.")
            .MaximumLength(200).WithMessage("Title cannot exceed 200 characters.");

        RuleFor(x => x.Introduction).NotEmpty().WithMessage("Introduction is required.")
            .MaximumLength(500).WithMessage("Introduction cannot exceed 500 characters.");

        RuleFor(x => x.Body).NotEmpty().WithMessage("Body is required.")
            .MaximumLength(5000).WithMessage("Body cannot exceed 5000 characters.");

        // NotEmpty also fails on the type's default value, so an unset date is rejected.
        RuleFor(x => x.Published).NotEmpty().WithMessage("Published date is required.");
    }
}
