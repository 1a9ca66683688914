/*
 * Tests Cart persistence and events over a MemoryStorage wrapped in Cfg. A cart built later on the
 * same storage must see the same items. Adding a second line for a book already in the cart, or
 * removing a book not in it, throws ArgumentException.
 */
using System;
using CalroVio.Tests.Helpers;
using global::Misalio;
using global::Misalio.Model;
using Misalio.Core.Models;
using Utils;
using Xunit;

namespace CalroVio.Tests.Misalio;

public class CartTests
{
    private static readonly ISBN13 Book = ISBN13.Parse("9780306406157");
    private static readonly ISBN13 Other = ISBN13.Parse("9781861972712");

    [Fact]
    public void CartKeepsItsItemsForTheNextStart()
    {
        var storage = new MemoryStorage();
        var cart = new Cart(new Cfg(storage));
        var changes = 0;
        var itemChanges = 0;
        cart.Changed += () => changes++;
        cart.ItemChanged += () => itemChanges++;

        cart.Add(new CartItem2(Book, 1, ConditionTypes.Acceptable, EditionTypes.CurrentEdition, firstInCart: true));
        cart.Add(new CartItem2(Other, 1, ConditionTypes.Acceptable, EditionTypes.CurrentEdition, firstInCart: false));
        cart.Items[0].Quantity = 3;
        cart.Items[0].Condition = ConditionTypes.New;
        cart.Remove(Other);

        // Three cart changes (two adds, one remove) and two item changes (quantity, condition).
        // Quantity and condition edits must therefore raise ItemChanged but not Changed, or
        // changes would be 5.
        Assert.Equal((3, 2), (changes, itemChanges));
        // A fresh Cart on the same storage stands for the next app start.
        var reloaded = new Cart(new Cfg(storage));
        var item = Assert.Single(reloaded.Items);
        Assert.Equal((Book, 3, ConditionTypes.New, true), (item.ISBN13, item.Quantity, item.Condition, item.FirstInCart));
        Assert.True(reloaded.Contains(Book));
        Assert.False(reloaded.Contains(Other));
    }

    [Fact]
    public void CartRefusesASecondLineForOneBookAndClears()
    {
        var storage = new MemoryStorage();
        var cart = new Cart(new Cfg(storage));
        cart.Add(new CartItem2(Book, 1, ConditionTypes.Good, EditionTypes.CurrentEdition, true));

        Assert.Throws<ArgumentException>(() => cart.Add(new CartItem2(Book, 2, ConditionTypes.Good, EditionTypes.CurrentEdition, false)));
        Assert.Throws<ArgumentException>(() => cart.Remove(Other));

        // Clear must also be stored, so a new cart on that storage starts empty.
        cart.Clear();
        Assert.Empty(new Cart(new Cfg(storage)).Items);
    }
}
