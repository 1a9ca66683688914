/*
 * A cart line keyed by ISBN13 and a fixed first-in-cart flag, with a quantity, condition and
 * edition that can change. Each setter raises Changed with the property name only when the value
 * actually differs, so setting the same value is silent. The constructor writes the fields
 * directly, so creating an item raises nothing.
 */
using System;
using Misalio.Core.Models;
using Utils;

namespace Misalio.Model;

public class CartItem2
{
    // Properties -------------------------------
    public ISBN13 ISBN13 { get; }
    public bool FirstInCart { get; }
        
    // Changes ----------------------------------
    private int _quantity;
    private ConditionTypes _condition;
    private EditionTypes _edition;

    public int Quantity
    {
        get => _quantity;
        set
        {
            if (_quantity != value)
            {
                _quantity = value;
                Changed?.Invoke(nameof(Quantity));
            }
        }
    }

    public ConditionTypes Condition
    {
        get => _condition;
        set
        {
            if (_condition != value)
            {
                _condition = value;
                Changed?.Invoke(nameof(Condition));
            }
        }
    }
    
    public EditionTypes Edition
    {
        get => _edition;
        set
        {
            if (_edition != value)
            {
                _edition = value;
                Changed?.Invoke(nameof(Edition));
            }
        }
    }

    /// <summary>
    /// The argument comes from nameof, for example "Quantity" after the quantity changes from 2 to
    /// 3.
    /// </summary>
    public event Action<string> Changed;

    // Init -------------------------------------
    public CartItem2(ISBN13 isbn13, int quantity, ConditionTypes condition, EditionTypes edition, bool firstInCart)
    {
        ISBN13 = isbn13;
        _quantity = quantity;
        _condition = condition;
        _edition = edition;
        FirstInCart = firstInCart;
    }

    public override string ToString() => $"CartItem2({ISBN13}, {_quantity}, {_condition}, {_edition})";
}
