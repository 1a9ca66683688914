/*
 * Contracts the platform layer implements: themes that style widgets, images and fonts, a factory
 * that loads, builds and saves them, a single-window host, and a menu registry that ties menu
 * paths to actions.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Widgets.Core;

public interface ITheme
{
    public void Apply(AWidget widget, string styleId );
}

public interface IImage
{
    public int PixelWidth { get; }

    public int PixelHeight { get; }
}

public interface IFont
{
    public ( float Width, float Height ) MeasureText( string text, float size );
}

public interface IImageFactory
{
    public IImage FromStream( Stream stream );

    /// <summary>
    /// Builds an image of the given pixel size from drawable units, with dpi passed alongside.
    /// </summary>
    public IImage FromVisualUnits( int pixelWidth, int pixelHeight, double dpi, IEnumerable< AVisualUnit > units );

    public bool SaveImage( IImage image, Stream stream );

    public ImagePixels LoadImagePixels( Stream stream );

    public bool SaveImagePixels( ImagePixels image, Stream stream );

    public IFont GetDefaultFont();

    public IFont LoadFont( Stream stream );

    public IFont LoadFontByName( string name );
}


public interface ISingleWindowHost
{
    public void ShowWindow( RootWidget content );
}

public interface IMenuManager
{
    /// <summary>
    /// Each added menu returns an IDisposable handle to its caller.
    /// </summary>
    public IDisposable AddMenu( string[] path, Action action );
}
