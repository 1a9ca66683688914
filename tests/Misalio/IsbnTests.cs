/*
 * Tests ISBN and ISBN13 parsing. Valid 10- and 13-character numbers keep their text. A wrong check
 * digit, a wrong length, a hyphen, a letter outside the check position and null are refused by
 * TryParse and make Parse throw. A lowercase x check digit equals an uppercase one. ISBN13 rejects
 * ten-character input but converts to an equal ISBN.
 */
using System;
using Utils;
using Xunit;

namespace CalroVio.Tests.Misalio;

public class IsbnTests
{
    [Theory]
    [InlineData("0306406152")]
    [InlineData("080442957X")]
    [InlineData("9780306406157")]
    public void ValidNumbersParse(string text)
    {
        Assert.True(ISBN.TryParse(text, out var isbn));
        // Value keeps the text exactly as given.
        Assert.Equal(text, isbn!.Value);
    }

    [Theory]
    [InlineData("0306406153")]
    [InlineData("9780306406158")]
    [InlineData("978030640615")]
    [InlineData("X306406152")]
    [InlineData("978-0306406157")]
    [InlineData(null)]
    public void WrongNumbersAreRefused(string? text)
    {
        Assert.False(ISBN.TryParse(text!, out var isbn));
        Assert.Null(isbn);
        Assert.Throws<ArgumentException>(() => ISBN.Parse(text!));
    }

    [Fact]
    public void LowerCaseCheckDigitEqualsUpperCase()
    {
        Assert.Equal(ISBN.Parse("080442957X"), ISBN.Parse("080442957x"));
        // Equal values must also hash equally, or lookups keyed by ISBN would miss.
        Assert.Equal(ISBN.Parse("080442957X").GetHashCode(), ISBN.Parse("080442957x").GetHashCode());
    }

    [Fact]
    public void Isbn13TakesOnlyThirteenCharactersAndConvertsToIsbn()
    {
        Assert.False(ISBN13.TryParse("0306406152", out _));
        Assert.Throws<ArgumentException>(() => ISBN13.Parse("0306406152"));

        ISBN converted = ISBN13.Parse("9780306406157");
        Assert.True(converted == ISBN.Parse("9780306406157"));
    }
}
