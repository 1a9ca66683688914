/*
 * Shows an image fetched from a repository whenever a URL is assigned. A new URL clears the old
 * picture, and a result that arrives after the URL changed again is dropped.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class ImageWithAutoLoadWidget : ImageWidget
{
    public string ImageUrl
    {
        get => _imageUrl;
        set => LoadImage(value);
    }

    private string _imageUrl;
    private readonly ImageRepository _imageRepository;

    private async void LoadImage(string url)
    {
        if (url != _imageUrl)
        {
            Image = null;
        }

        _imageUrl = url;
        var image = await _imageRepository.LoadImageAsync(url);
        // A slower earlier load that finishes after a newer URL was set fails this check, so its
        // image is discarded.
        if (_imageUrl == url)
        {
            Image = image;
        }
    }

    public ImageWithAutoLoadWidget(ImageRepository imageRepository)
    {
        _imageRepository = imageRepository;
    }
}
