namespace Misalio.Model;

using Utils;

/// <summary>Интерфейс корзины пользователя.
/// </summary>
public interface ICart
{
    /// <summary>List of shopping cart items.</summary>
    IReadOnlyList<CartItem2> Items { get; }

    /// <summary>Shopping Cart Changed Event.</summary>
    event Action? Changed;

    /// <summary>Shopping Cart Item Changed Event.</summary>
    event Action? ItemChanged;

    /// <summary>Проверка наличия товарной позиции в корзине.</summary>
    /// <param name="isbn13">Уникальный идентификатор товарной позиции.</param>
    /// <returns>Возвращает <b>true</b>, если товарная позиция с указанным <paramref name="isbn13"/>
    ///     есть в корзине. Иначе возвращает <b>false</b>.</returns>
    /// <exception cref="ArgumentException"> Было передано невалидное значение.</exception>
    bool Contains(ISBN13 isbn13);

    /// <summary>Добавить книгу в корзину.</summary>
    /// <param name="item">Товарная позиция.</param>
    /// <exception cref="ArgumentException">Некорректное описание товарной позиции.</exception>
    void Add(CartItem2 item);

    /// <summary>Удалить книгу из корзины.</summary>
    /// <param name="isbn13">Код ISBN13 удаляемой книги.</param>
    /// <exception cref="ArgumentException">Была передана невалидная книга.</exception>
    void Remove(ISBN13 isbn13);
    
    /// <summary>Удалить все товарные позиции из корзины.</summary>
    void Clear();
}
