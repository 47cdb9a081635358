/*
 * Tests RequestResult in two ways. The first test registers LoginHandler by scanning its assembly
 * into a MediatR service provider, sends a LoginCommand, and checks that the handler's result
 * comes back unchanged. The other tests call Fail and GetDefaultFailureObject directly and check
 * the success flag, the failure reason and the stored exception.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using QuadaNia.Portal.Requests;
using QuadaNia.Portal.Requests.Authentication;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Tests.Requests;

public class RequestResultTests
{
    /// <summary>
    /// Assembly scanning in the first test finds this handler. It builds the token from the email,
    /// so the assertion at the end can show that this handler's output reached the caller.
    /// </summary>
    public class LoginHandler : IRequestHandler<LoginCommand, RequestResult<AuthenticationDto?>>
    {
        public Task<RequestResult<AuthenticationDto?>> Handle(LoginCommand request, CancellationToken cancellationToken)
        {
            return Task.FromResult(RequestResult<AuthenticationDto?>.Success(new AuthenticationDto { JwtToken = "token for " + request.Email }));
        }
    }

    [Fact]
    public async Task CommandSentThroughMediatRReturnsTheHandlersResult()
    {
        using var provider = new ServiceCollection()
            .AddMediatR(cfg => cfg.RegisterServicesFromAssemblyContaining<LoginHandler>())
            .BuildServiceProvider();

        var result = await provider.GetRequiredService<IMediator>().Send(new LoginCommand { Email = "a@b.se", Password = "pw" });

        // The result is passed straight to Assert.True, so RequestResult converts to bool. True
        // here means the handler reported success.
        Assert.True(result);
        Assert.Equal("token for a@b.se", result.Value!.JwtToken);
    }

    [Fact]
    public void FailCopiesTheReasonIntoAMayFailValueAndKeepsTheException()
    {
        var error = new InvalidOperationException("db down");

        var result = RequestResult<ArticleDto>.Fail("not found", error);

        Assert.False(result);
        Assert.False(result.IsSuccess);
        // For ArticleDto, Fail is expected to create a Value that carries the reason and reports
        // failure itself. The next test expects a null Value when the type is MayFail itself.
        Assert.Equal("not found", result.Value!.FailureReason);
        Assert.False(result.Value.IsSuccess);
        // ConsumeError is expected to return the same exception instance that was passed to Fail,
        // not a copy.
        Assert.Same(error, result.ConsumeError());
    }

    [Fact]
    public void FailLeavesOtherValuesDefault()
    {
        Assert.False(RequestResult<bool>.Fail("no", null).Value);
        Assert.Null(RequestResult<MayFail>.Fail("no", null).Value);
    }

    [Fact]
    public void DefaultFailureObjectIsAFailedResultWithoutException()
    {
        // GetDefaultFailureObject returns a type that has to be cast back. It is called on a
        // successful result, and the failure it returns is expected not to depend on that.
        var failure = (RequestResult<ProductDto>)RequestResult<ProductDto>.Success(new ProductDto()).GetDefaultFailureObject();

        Assert.False(failure);
        Assert.Equal("Unknown error", failure.Value!.FailureReason);
        Assert.Null(failure.ConsumeError());
    }
}
