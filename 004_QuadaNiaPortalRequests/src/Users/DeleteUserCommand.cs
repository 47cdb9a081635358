/*
 * Command that identifies a user by Guid. Its validator defines no rules, so every instance
 * passes.
 */
using System;
using FluentValidation;

namespace QuadaNia.Portal.Requests.Users;

public class DeleteUserCommand : ICommand<RequestResult<Guid>>
{
    public Guid Id { get; set; }
}

public sealed class DeleteUserCommandValidator : AbstractValidator<DeleteUserCommand>
{
}
