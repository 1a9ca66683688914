/*
 * Loads images for MAUI views from embedded resources or HTTP URIs, caches the decoded results in
 * static dictionaries, and paints resource images or CSS-style shapes onto CssView canvases.
 * Attached properties drive all of it. Setting Uri or Resource on an Image decodes a bitmap
 * through the FromStream delegate and stores it in the NativeBitmap attached property. Setting
 * Resource or Css on a CssView subscribes a Draw handler that re-reads the property on every
 * paint. FromStream and Assemblies must be filled in before any load, because decoding and
 * resource lookup depend on them, and no cache entry is ever removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics.Platform;

namespace Utils
{
    /// <summary>
    /// Расширения для загрузки изображений и рисования на холсте
    /// </summary>
    public class ImageUtils
    {
        /// <summary>
        /// Decoder from a stream to a platform bitmap, assigned from outside this class. Every URI
        /// and resource load calls it. If it returns null for a resource, LoadFromResource falls
        /// back to an ImageSource stream.
        /// </summary>
        public static Func<Stream, object> FromStream;

        /// <summary>
        /// Сборки, в которых хранятся ресурсы
        /// </summary>
        public static readonly List<Assembly> Assemblies = new List<Assembly>();

        /// <summary>
        /// Кэш изображений плоформы
        /// </summary>
        private static readonly Dictionary<string, object> NativeBitmaps = new Dictionary<string, object>();

        /// <summary>
        /// Кэш изображений плоформы
        /// </summary>
        private static readonly Dictionary<string, AK.Image> SkiaBitmaps = new Dictionary<string, AK.Image>();

        /// <summary>
        /// Кэш изображений плоформы
        /// </summary>
        private static readonly Dictionary<string, object> NativeUriBitmaps = new Dictionary<string, object>();

        /// <summary>
        /// Браузер для загрузки по Uri
        /// </summary>
        private static HttpClient _http;

        /// <summary>
        /// Uri изображения
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.CreateAttached(
            "Uri",
            typeof(string),
            typeof(ImageUtils),
            null,
            propertyChanged: OnUriChanged);

        public static string GetUri(BindableObject bindable)
        {
            return (string)bindable.GetValue(UriProperty);
        }

        public static void SetUri(BindableObject bindable, string value)
        {
            bindable.SetValue(UriProperty, value);
        }

        /// <summary>
        /// An Image given a string value starts an asynchronous load, and an Image whose value
        /// became null just has its bitmap cleared. Other bindable types are ignored.
        /// </summary>
        private static void OnUriChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Image image && newValue is string uri)
            {
                LoadFromUri(image, uri);
            }
            else if (bindable is Image img)
            {
                SetNativeBitmap(img, null);
            }
        }

        /// <summary>
        /// Reads a whole embedded resource as text, found by the same suffix match as images. With
        /// no matching resource the stream is null, and the StreamReader constructor throws
        /// ArgumentNullException.
        /// </summary>
        public static string GetText(string resourceName)
        {
            using (var sr = new System.IO.StreamReader(GetImageStream(resourceName)))
            {
                string line = sr.ReadToEnd();
                return line;
            }
        }

        /// <summary>
        /// async void, so callers go on before the download finishes. On a cache miss the current
        /// bitmap is cleared at once, and the stream is fetched and decoded on a thread-pool
        /// thread. The result is cached under the URI even when it is null because the download or
        /// decoding failed or the URI was empty, so that URI is not requested again.
        /// </summary>
        private static async void LoadFromUri(Image image, string uri)
        {
            if (!NativeUriBitmaps.TryGetValue(uri, out var bitmap))
            {
                SetNativeBitmap(image, null);
                try
                {
                    if (!string.IsNullOrEmpty(uri))
                    {
                        // The HttpClient is created on first use and then shared by every later
                        // load, including WarmImageCacheByUrlAsync.
                        _http = _http ?? new HttpClient();

                        bitmap = await Task.Run(async () =>
                        {
                            using var stream = await _http.GetStreamAsync(uri);
                            return FromStream(stream);
                        });
                    }
                }
                catch
                {
                }
                NativeUriBitmaps[uri] = bitmap;
            }
            // On a cache hit the bitmap is set immediately, without any request; after a download
            // only while the image still asks for this URI, so an older, slower one can't win.
            if (GetUri(image) == uri)
                SetNativeBitmap(image, bitmap);
        }

        /// <summary>
        /// Путь ресурса
        /// </summary>
        public static readonly BindableProperty ResourceProperty = BindableProperty.CreateAttached(
            "Resource",
            typeof(string),
            typeof(ImageUtils),
            null,
            propertyChanged: OnResourceChanged);

        public static string GetResource(BindableObject bindable)
        {
            return (string)bindable.GetValue(ResourceProperty);
        }

        public static void SetResource(BindableObject bindable, string value)
        {
            bindable.SetValue(ResourceProperty, value);
        }

        /// <summary>
        /// Image targets load a bitmap, and an Image whose Resource becomes null keeps its current
        /// source and bitmap. CssView targets get the Draw handler, which is removed before it is
        /// added so that repeated changes leave exactly one subscription. That branch ignores
        /// newValue because the handler reads Resource at paint time.
        /// </summary>
        private static void OnResourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Image image && newValue is string resource)
            {
                LoadFromResource(image, resource);
            }
            else if (bindable is Misalio.Views.CssView canvas)
            {
                canvas.Draw -= CanvasByResourceOnPaintSurface;
                canvas.Draw += CanvasByResourceOnPaintSurface;
            }
        }

        /// <summary>
        /// CSS
        /// </summary>
        public static readonly BindableProperty CssProperty = BindableProperty.CreateAttached(
            "Css",
            typeof(string),
            typeof(ImageUtils),
            null,
            propertyChanged: OnCssChanged);

        public static string GetCss(BindableObject bindable)
        {
            return (string)bindable.GetValue(CssProperty);
        }

        public static void SetCss(BindableObject bindable, string value)
        {
            bindable.SetValue(CssProperty, value);
        }

        /// <summary>
        /// A new Css string takes effect at the next paint, because the handler reads the property
        /// then. The unsubscribe-then-subscribe step keeps a single handler.
        /// </summary>
        private static void OnCssChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Misalio.Views.CssView canvas)
            {
                canvas.Draw -= CanvasByCssOnPaintSurface;
                canvas.Draw += CanvasByCssOnPaintSurface;
            }
        }

        /// <summary>
        /// Нативный битмап
        /// </summary>
        public static readonly BindableProperty NativeBitmapProperty = BindableProperty.CreateAttached(
            "NativeBitmap",
            typeof(object),
            typeof(ImageUtils),
            null);

        public static object GetNativeBitmap(BindableObject bindable)
        {
            return bindable.GetValue(NativeBitmapProperty);
        }

        public static void SetNativeBitmap(BindableObject bindable, object value)
        {
            bindable.SetValue(NativeBitmapProperty, value);
        }

        /// <summary>
        /// Pre-fills the URI cache without touching any view, so a later LoadFromUri for the same
        /// URI is a cache hit. Unlike LoadFromUri, a failed download is not cached, so a later load
        /// tries again. An empty URI does nothing.
        /// </summary>
        public static async Task WarmImageCacheByUrlAsync(string uri)
        {
            // 1️⃣ Проверяем кэш
            if (!NativeUriBitmaps.TryGetValue(uri, out var bitmap))
            {
                try
                {
                    if (!string.IsNullOrEmpty(uri))
                    {
                        _http ??= new HttpClient();
                        bitmap = await Task.Run(async () =>
                        {
                            using var stream = await _http.GetStreamAsync(uri);
                            return FromStream(stream);
                        });
                        NativeUriBitmaps[uri] = bitmap;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The cache key is the lower-cased name, so names that differ only in case share one
        /// entry, and a null decoding result is cached too. When the bitmap is null, the Image
        /// falls back to its ordinary Source, built from a stream factory that repeats the resource
        /// lookup each time. Otherwise Source is cleared and the bitmap goes to NativeBitmap.
        /// </summary>
        private static void LoadFromResource(Image image, string resource)
        {
            string res = resource.ToLowerInvariant();
            if (!NativeBitmaps.TryGetValue(res, out var bitmap))
                using (var stream = GetImageStream(resource))
                    NativeBitmaps[res] = bitmap = FromStream(stream);

            if (bitmap == null)
            {
                SetNativeBitmap(image, null);
                image.Source = ImageSource.FromStream(GetImageFunc(resource));
            }
            else
            {
                image.Source = null;
                SetNativeBitmap(image, bitmap);
            }
        }

        private static Stream GetImageStream(string imageName)
        {
            var pair = FindResource(imageName);
            return pair?.Item2.GetManifestResourceStream(pair.Item1);
        }

        private static Func<Stream> GetImageFunc(string imageName)
        {
            return () => GetImageStream(imageName);
        }

        /// <summary>
        /// Returns the first manifest resource whose full name ends with the given name, ignoring
        /// case. Assemblies are searched in list order and names in the order
        /// GetManifestResourceNames returns them. Example: "logo.png" matches
        /// "App.Images.logo.png", but it also matches "App.Images.biglogo.png" if that name comes
        /// first.
        /// </summary>
        private static Tuple<string, Assembly> FindResource(string imageName)
        {
            foreach (var assembly in Assemblies)
            {
                var names = assembly.GetManifestResourceNames();
                foreach (var name in names)
                {
                    if (name.EndsWith(imageName, StringComparison.CurrentCultureIgnoreCase))
                        return Tuple.Create(name, assembly);
                }
            }
            return null;
        }

        /// <summary>
        /// Caches decoded canvas images under both the requested name and the resolved full
        /// resource name, so two short names for the same resource decode it only once. A name with
        /// no matching resource caches null and keeps returning null.
        /// </summary>
        private static AK.Image GetSkiaBitmap(AK.Graphics g, string name)
        {
            if (name == null) return null;
            if (!SkiaBitmaps.TryGetValue(name, out var skiaBitmap))
            {
                var pair = FindResource(name);
                if (pair != null)
                {
                    var (nameResource, assembly) = pair;
                    if (!SkiaBitmaps.TryGetValue(nameResource, out skiaBitmap))
                        using (var stream = assembly.GetManifestResourceStream(nameResource))
                            skiaBitmap = g.LoadImageFromStream(stream);
                    SkiaBitmaps[nameResource] = skiaBitmap;
                }
                SkiaBitmaps[name] = skiaBitmap;
            }
            return skiaBitmap;
        }

        /// <summary>
        /// The Resource value has the form "name" or "name:mode", where mode is "top" or "bottom".
        /// Any other mode stretches the image over the whole canvas. Nothing is drawn when the
        /// image can't be found.
        /// </summary>
        private static void CanvasByResourceOnPaintSurface(object sender, AK.Graphics g)
        {
            if (sender is not Misalio.Views.CssView canvas) return;

            var resources = GetResource(canvas)?.Split(':');
            var skiaBitmap = GetSkiaBitmap(g, resources?.FirstOrDefault());
            if (skiaBitmap == null) return;
            var resourceMode = resources?.Skip(1).FirstOrDefault();

            double r;
            AK.Rectangle backRec;

            switch (resourceMode)
            {
                case "top":
                    {
                        // Top mode uses the full canvas width and scales the height to keep the
                        // aspect ratio. Example: a 200×100 image on a 300-wide canvas gets a
                        // 300×150 rectangle at the top.
                        var cw = canvas.Width;
                        var w = (int)cw;
                        var sh = (int)(skiaBitmap.Height * cw / skiaBitmap.Width);
                        backRec = new(0, 0, w, sh);
                    }
                    break;
                case "bottom":
                    {
                        // Bottom mode is a cover fit. Example: a 100×100 image on a 300×200 canvas
                        // gives r = max(3, 2) = 3, a 300×300 rectangle, x = 0 and y = −100, so the
                        // top 100 units are cropped and the bottom edges line up.
                        var sw = skiaBitmap.Width;
                        var sh = skiaBitmap.Height;

                        var ch = canvas.Height;
                        var cw = canvas.Width;

                        // Масштаб, чтобы покрыть весь холст
                        r = Math.Max(cw / sw, ch / sh);

                        // Размер после масштабирования
                        var rw = sw * r;
                        var rh = sh * r;

                        // Смещения, чтобы наезжать снизу
                        var centerX = (cw - rw) * 0.5;
                        var bottomY = ch - rh; // якорь — нижний край

                        backRec = new((int)centerX, (int)bottomY, (int)rw, (int)rh);
                    }
                    break;
                default: // default на всю область
                    {
                        var cw = canvas.Width;
                        var w = (int)cw;
                        var ch = canvas.Height;
                        var h = (int)ch;
                        backRec = new(0, 0, w, h);
                    }
                    break;
            }

            // The whole source image is scaled into backRec. Because backRec is built from
            // truncated integers, the placement can shift by less than one unit.
            g.DrawImage(skiaBitmap, backRec, new AK.Rectangle(0, 0, skiaBitmap.Width, skiaBitmap.Height), AK.GraphicsUnit.Pixel);
        }

        /// <summary>
        /// The Css string is reparsed into a new CssRenderer on every paint, so changes show on the
        /// next redraw without any stored state.
        /// </summary>
        private static void CanvasByCssOnPaintSurface(object sender, AK.Graphics canvas)
        {
            if (sender is not Misalio.Views.CssView sk) return;

            var css = GetCss(sk);
            var renderer = new CssRenderer(css);
            renderer.Render(canvas, (float)sk.Width, (float)sk.Height);
        }
    }
}
