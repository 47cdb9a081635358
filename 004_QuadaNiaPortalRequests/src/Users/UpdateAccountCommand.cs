/*
 * Carries the account fields to change, answered with an AccountDetailsDto; every member is
 * nullable, and UpdateUserCommandValidator requires FirstName, LastName and ConfirmPassword.
 */
using QuadaNia.Portal.Shared;
using MediatR;
using System.ComponentModel.DataAnnotations;
using QuadaNia.Portal.Shared.Dtos;
using FluentValidation;
using System;

namespace QuadaNia.Portal.Requests.Users;

public class UpdateAccountCommand : ICommand<RequestResult<AccountDetailsDto>> 
{
    public Guid? AccountId { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Email { get; set; }
    public string? ConfirmPassword { get; set; }
}
