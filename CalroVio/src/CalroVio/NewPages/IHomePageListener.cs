namespace CalroVio.NewPages;

using Widgets.Camera;
using ISBN = Utils.ISBN;

/// <summary>
/// Интерфейс обработчика событий главной страницы.
/// </summary>
internal interface IHomePageListener
{
    /// <summary>
    /// Обработчик открытия корзины.
    /// </summary>
    void OpenCart();

    /// <summary>
    /// Обработчик открытия профиля.
    /// </summary>
    void OpenProfile();

    /// <summary>
    /// Обработчик изменения текста.
    /// </summary>
    void OnTextChanged(string? value);

    /// <summary>
    /// Обработчик нажатия клавиши поиска.
    /// </summary>
    void OnSearch(string? value);

    /// <summary>
    /// Обработчик сканирования штрихкода.
    /// </summary>
    void OnBarcodeScanned(FrameResult value);

    /// <summary>
    /// Обработчик подтверждения сканированного значения.
    /// </summary>
    void OnBookConfirmed( ISBN value);

    ///<summary>
    /// Обработчик отмены сканированного значения.
    /// </summary>
    void OnBookConfirmationCancelled();

    ///<summary>
    /// Обработчик переключения вспышки.
    /// </summary>
    void OnTorchChanged(bool value);

    ///<summary>
    /// Обработчик открытия настроек.
    /// </summary>
    void OpenSettings();
}
