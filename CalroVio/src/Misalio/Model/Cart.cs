/*
 * Keeps the cart's items in memory and writes them as JSON to Cfg.CartItemsJson whenever an item
 * is added, removed or changed, or the cart is cleared. The constructor restores them. Each stored
 * item is subscribed to OnItemChanged, so an item's own change saves the list and raises
 * ItemChanged, while list changes raise Changed. An ISBN13 occurs at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AKJson;
using Misalio.Core.Models;
using Utils;

namespace Misalio.Model;

/// <summary>
/// The user's cart, kept in Cfg.CartItemsJson after every change, so the next start has it.
/// </summary>
public class Cart : ICart
{
    private readonly Cfg _cfg;
    private readonly List<CartItem2> _items = new();

    /// <summary>
    /// Returns a copy, so callers can't alter the list and can iterate it while the cart changes.
    /// </summary>
    public IReadOnlyList<CartItem2> Items => _items.ToList();

    public event Action? Changed;
    public event Action? ItemChanged;

    public Cart(Cfg cfg)
    {
        _cfg = cfg;
        // The legacy setting is read only when CartItemsJson is null.
        var json = _cfg.CartItemsJson ?? _cfg.CartLegacyItemsJson;
        foreach (var data in Decode(json))
        {
            // Unparsable ISBNs and repeats are dropped; a quantity below 1 becomes 1, so 0 or -3
            // gives 1.
            if (ISBN13.TryParse(data.isbn13, out var isbn13) && !Contains(isbn13!))
                Attach(new CartItem2(isbn13!, Math.Max(1, data.quantity), data.condition, data.edition, data.firstInCart));
        }
        // Saving rewrites the items under CartItemsJson and nulls the legacy setting, so the move
        // happens once.
        if (_cfg.CartLegacyItemsJson != null)
        {
            _cfg.CartLegacyItemsJson = null;
            Save();
        }
    }

    public bool Contains(ISBN13 isbn13) => _items.Any(it => it.ISBN13 == isbn13);

    public void Add(CartItem2 item)
    {
        if (item == null || Contains(item.ISBN13))
            throw new ArgumentException($"{item} can't be added to the cart");
        Attach(item);
        Save();
        Changed?.Invoke();
    }

    public void Remove(ISBN13 isbn13)
    {
        var item = _items.FirstOrDefault(it => it.ISBN13 == isbn13) ?? throw new ArgumentException($"{isbn13} is not in the cart");
        // Unsubscribing stops a removed item from still saving the cart.
        item.Changed -= OnItemChanged;
        _items.Remove(item);
        Save();
        Changed?.Invoke();
    }

    public void Clear()
    {
        foreach (var item in _items)
            item.Changed -= OnItemChanged;
        _items.Clear();
        Save();
        Changed?.Invoke();
    }

    private void Attach(CartItem2 item)
    {
        item.Changed += OnItemChanged;
        _items.Add(item);
    }

    private void OnItemChanged(string _)
    {
        Save();
        ItemChanged?.Invoke();
    }

    private void Save()
    {
        _cfg.CartItemsJson = Json.Encode(_items.Select(it => new ItemData
        {
            isbn13 = it.ISBN13.Value,
            quantity = it.Quantity,
            condition = it.Condition,
            edition = it.Edition,
            firstInCart = it.FirstInCart
        }).ToList());
    }

    /// <summary>
    /// Null, empty or malformed JSON gives an empty list, so a bad setting starts an empty cart
    /// instead of throwing.
    /// </summary>
    private static List<ItemData> Decode(string? json)
    {
        if (json.IsEmpty())
            return new List<ItemData>();
        try
        {
            return Json.Decode<List<ItemData>>(json!) ?? new List<ItemData>();
        }
        catch (System.Text.Json.JsonException)
        {
            return new List<ItemData>();
        }
    }

    [Serializable]
    private class ItemData
    {
        public string isbn13;
        public int quantity = 1;
        public ConditionTypes condition;
        public EditionTypes edition;
        public bool firstInCart;
    }
}
