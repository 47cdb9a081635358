/*
 * Checks shared helpers: query-string building, enum descriptions, Page and MayFail.IsSuccess.
 */
using System.ComponentModel;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Extensions;

namespace QuadaNia.Tests.Shared;

public class SharedTests
{
    private enum Colour
    {
        [Description("Bright red")] Red,
        Blue
    }

    [Fact]
    public void QueryStringRepeatsListItemsEscapesValuesAndSkipsNulls()
    {
        var query = QueryStringConverter.ConvertToQueryString(new { Ids = new[] { 1, 2 }, Name = "a b&c=d", Missing = (string?)null });

        // Values are percent-escaped, with a space as %20 and not +. Each array item becomes its
        // own key, and null properties are left out.
        Assert.Equal("Ids=1&Ids=2&Name=a%20b%26c%3Dd", query);
        Assert.Equal("Ids=1&Ids=2", QueryStringConverter.ConvertToQueryString(new { Ids = new int?[] { 1, null, 2 } }));
        // A null object yields an empty string instead of throwing.
        Assert.Equal(string.Empty, QueryStringConverter.ConvertToQueryString(null!));
    }

    [Fact]
    public void DescriptionFallsBackToTheNameAndToTheNumber()
    {
        Assert.Equal("Bright red", Colour.Red.GetDescription());
        Assert.Equal("Blue", Colour.Blue.GetDescription());
        // An undefined enum value falls back to its number.
        Assert.Equal("7", ((Colour)7).GetDescription());
    }

    [Fact]
    public void PageRunsTheQueryAndKeepsTheCount()
    {
        var page = new Page<int>(new[] { 3, 1, 2 }.AsQueryable().Where(x => x > 1), 10);

        // Items keeps the filtered query's order, and Count comes from the argument, not from the
        // items.
        Assert.Equal(new[] { 3, 2 }, page.Items);
        Assert.Equal(10, page.Count);
    }

    [Fact]
    public void MayFailIsSuccessfulOnlyWithABlankReason()
    {
        // A whitespace-only reason counts as success.
        Assert.True(new MayFail { FailureReason = " " }.IsSuccess);
        Assert.False(new MayFail { FailureReason = "broken" }.IsSuccess);
    }
}
