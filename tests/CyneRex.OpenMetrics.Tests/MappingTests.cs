using System.Net;
using FluentValidation;
using FluentValidation.Results;
using DataAnnotations = System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.JsonPatch.Exceptions;

public class MappingTests
{
    [Fact]
    public void MapException_GivesEachKindItsCategoryAndCode()
    {
        var cases = new (Exception, ErrorCategory, ErrorCode)[]
        {
            (new ArgumentNullException("name"), ErrorCategory.BadArgument, ErrorCode.InvalidInput),
            (new ApplicationErrorException(ErrorCode.Forbidden, "denied"), ErrorCategory.ApplicationError, ErrorCode.Forbidden),
            (new JsonPatchException("bad patch", null), ErrorCategory.ValidationFailed, ErrorCode.InvalidInput),
            (new TaskCanceledException(), ErrorCategory.Cancelled, ErrorCode.Cancelled),
            (new OperationCanceledException(), ErrorCategory.Cancelled, ErrorCode.Cancelled),
            (new InvalidOperationException("boom"), ErrorCategory.Unhandled, ErrorCode.Unknown),
        };
        foreach (var (exception, category, code) in cases)
        {
            var (mapped, errors) = ExceptionMapper.MapException(exception);
            Assert.Equal(category, mapped);
            var error = Assert.Single(errors);
            Assert.Equal((code, exception.Message), (error.Code, error.Message));
        }
    }

    [Fact]
    public void MapException_ValidationLeadsWithItsMessageThenOneEntryPerFailure()
    {
        var failures = new[]
        {
            new ValidationFailure("Name", "required") { ErrorCode = "NotEmpty" },
            new ValidationFailure("Age", "too low") { ErrorCode = "Range", Severity = Severity.Warning },
        };
        var (category, errors) = ExceptionMapper.MapException(new ValidationException("invalid", failures));

        Assert.Equal(ErrorCategory.ValidationFailed, category);
        Assert.Equal(3, errors.Length);
        Assert.All(errors, e => Assert.Equal(ErrorCode.InvalidInput, e.Code));
        Assert.Equal("invalid", errors[0].Message);
        Assert.Null(errors[0].Details);
        var details = Assert.IsType<Triple<string, string, Severity>>(errors[2].Details);
        Assert.Equal(("too low", "Range", "Age", Severity.Warning), (errors[2].Message, details.First, details.Second, details.Third));
    }

    [Fact]
    public void ToStatusCode_MapsTheTableAndFallsBackForOtherCodes()
    {
        var fallback = HttpStatusCode.Conflict;
        Assert.Equal(HttpStatusCode.BadRequest, ErrorCode.InvalidInput.ToStatusCode(fallback));
        Assert.Equal(HttpStatusCode.InternalServerError, ErrorCode.Unknown.ToStatusCode(fallback));
        Assert.Equal(HttpStatusCode.NotFound, ErrorCode.NotFound.ToStatusCode(fallback));
        Assert.Equal(HttpStatusCode.Forbidden, ErrorCode.Forbidden.ToStatusCode(fallback));
        Assert.Equal(HttpStatusCode.Unauthorized, ErrorCode.Unauthorized.ToStatusCode(fallback));
        Assert.Equal(fallback, ErrorCode.Cancelled.ToStatusCode(fallback));
    }

    [Fact]
    public void ApplyPaging_SortsSkipsTheOffsetAndCutsThePage()
    {
        var options = new PagingOptions<int> { PageSize = 2 };
        options.SetOffset(1);
        options.SetSorter(q => q.OrderBy(x => x));
        Assert.Equal(new[] { 2, 3 }, new[] { 4, 1, 3, 2 }.AsQueryable().ApplyPaging(options));

        options.SetSorter(null!);
        Assert.Null(new[] { 1 }.AsQueryable().ApplyPaging(options));
    }

    [Fact]
    public void PagingOptions_PageSizeZeroFailsItsRange()
    {
        var options = new PagingOptions<int>();
        var results = new List<DataAnnotations.ValidationResult>();
        Assert.False(DataAnnotations.Validator.TryValidateObject(options, new DataAnnotations.ValidationContext(options), results, true));
        Assert.Equal("PageSize", Assert.Single(Assert.Single(results).MemberNames));
    }
}
