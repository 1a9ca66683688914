/*
 * Central lookup for embedded images, fonts, shared colors and downloaded images used by the page
 * widgets. Embedded resources are found by name suffix across the constructor's assemblies and
 * cached per name. The two Open Sans fonts load lazily on first use, and URL images are downloaded
 * once and kept in memory. Text measurement helpers let widgets size themselves to their text,
 * using the widget's font or the factory default.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Generic;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

public class ImageRepository
{
	private readonly IImageFactory _imageFactory;
	/// <summary>
	/// Searched in the order given; the first assembly holding a matching resource wins.
	/// </summary>
	private readonly Assembly[] _assemblies;

	private readonly Lazy<IFont> _openSans400;
	private readonly Lazy<IFont> _openSans600;

	private readonly Dictionary<string, IImage> _imageByUrlCache = new();
	/// <summary>
	/// Holds null for names with no matching resource, so a missing image is searched for only
	/// once.
	/// </summary>
	private readonly Dictionary<string, IImage?> _resourceCache = new();

	public static readonly RgbaColor ColorGreen = 0x41BD41FF;
	public static readonly RgbaColor ColorGreen15 = 0x41BD4126;
	public static readonly RgbaColor ColorBlackText40 = 0x00000066;
	public static readonly RgbaColor ColorBlackText80 = 0x000000CC;
	public static readonly RgbaColor ColorBlueMain = 0x52BEFFFF;
	public static readonly RgbaColor ColorBlueSecondary = 0xF2F5FAFF;
	public static readonly RgbaColor ColorBlue_d4e8fe = 0xD4E8FEFF;
	public static readonly RgbaColor ColorBlue_f2f5fa = 0xF2F5FAFF;
	public static readonly RgbaColor ColorOrange = 0xFF8C00FF;
	public static readonly RgbaColor ColorRed = 0xDB4437FF;
	public static readonly RgbaColor ColorRed30 = 0xDB44374C;
	public static readonly RgbaColor Color7d8d97 = 0x7D8D97FF;

	public ImageRepository(IImageFactory imageFactory, params Assembly[] assemblies)
	{
		_imageFactory = imageFactory;
		_assemblies = assemblies;

		_openSans400 = LoadFont("OpenSans-Regular-400.ttf");
		_openSans600 = LoadFont("OpenSans-SemiBold-600.ttf");
	}

	/// <summary>
	/// Deferred so the font stream is opened only when a font property is first read; the stream is
	/// disposed once the factory has loaded it.
	/// </summary>
	private Lazy<IFont> LoadFont(string name)
	{
		return new Lazy<IFont>(() =>
		{
			using var stream = GetStream(name)!;
			return _imageFactory.LoadFont(stream);
		});
	}

	public IImage? GetImage(string name)
	{
		if (!_resourceCache.TryGetValue(name, out var image))
			_resourceCache[name] = image = LoadImageOrNull(name);
		return image;
	}

	/// <summary>
	/// Sets the widget's size to exactly its measured text, using the default font when the widget
	/// has none.
	/// </summary>
	public void Hug(TextWidget widget)
	{
		var (w, h) = MeasureText(widget);
		widget.Constraints.Size = (w, h);
	}

	public (float width, float height) MeasureText(TextWidget widget)
	{
		var font = (widget.Font ?? _imageFactory.GetDefaultFont());
		return font.MeasureText(widget.Text, widget.FontSize);
	}

	public (float width, float height) MeasureText(ButtonWidget widget)
	{
		var font = (widget.Font ?? _imageFactory.GetDefaultFont());
		return font.MeasureText(widget.Text, widget.FontSize);
	}

	public IFont Normal => _openSans400.Value;
	public IFont Bold => _openSans600.Value;
	/// <summary>
	/// Bold and SemiBold both return the 600 weight font; Normal and OpenSans400 use 400.
	/// </summary>
	public IFont SemiBold => _openSans600.Value;
	public IFont OpenSans400 => _openSans400.Value;
	public IFont OpenSans600 => _openSans600.Value;

	private IImage? LoadImageOrNull(string name)
	{
		using var stream = GetStream(name);
		if (stream == null)
			return null;

		return _imageFactory.FromStream(stream);
	}

	private Stream? GetStream(string name)
	{
		foreach (var assembly in _assemblies)
		{
			// Suffix match, so a resource with a namespace prefix such as Some.Path.flash_on.png
			// is found by flash_on.png; within one assembly the first listed match is used.
			var matchedName = assembly.GetManifestResourceNames().FirstOrDefault(it => it.EndsWith(name));
			if (matchedName != null)
				return assembly.GetManifestResourceStream(matchedName);
		}

		return null;
	}

	public async Task<IImage?> LoadImageAsync(string? url)
	{
		if (string.IsNullOrEmpty(url))
			return null;

		// Only decoded images are cached; a failed download or undecodable data returns null and
		// is tried again on the next call.
		if (_imageByUrlCache.TryGetValue(url, out var image))
			return image;

		try
		{
			using var webClient = new WebClient();
			var bytes = await webClient.DownloadDataTaskAsync(url);
			image = _imageFactory.FromStream(new MemoryStream(bytes));
			if (image == null)
				return null;

			_imageByUrlCache[url] = image;
			return image;
		}
		catch
		{
			// Any download or decode error is reported as null rather than thrown.
			return null;
		}
	}
}
