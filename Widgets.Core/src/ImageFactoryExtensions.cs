/*
 * Loads images and fonts from resources embedded in an assembly through an IImageFactory. The
 * generic and Type overloads only pick the assembly and then forward to the Assembly overload.
 * With exactName the name must match a resource name exactly. Otherwise the first resource whose
 * full name ends with the given name is used, and null is returned when none matches.
 */
using System;
using System.Reflection;

namespace Widgets.Core
{
    public static class ImageFactoryExtensions
    {
        public static IImage FromEmbeddedResource<TFromAssembly>(this IImageFactory self, string name,
            bool exactName = false)
        {
            var assembly = typeof(TFromAssembly).Assembly;
            return FromEmbeddedResource(self, name, assembly, exactName);
        }

        public static IImage FromEmbeddedResource(this IImageFactory self, string name, Type typeFromAssembly,
            bool exactName = false)
        {
            var assembly = typeFromAssembly.Assembly;
            return FromEmbeddedResource(self, name, assembly, exactName);
        }

        public static IImage FromEmbeddedResource(this IImageFactory self, string name, Assembly assembly,
            bool exactName = false)
        {
            if (exactName)
            {
                // The stream is disposed as soon as the factory call returns, so FromStream must
                // finish reading it before it returns.
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    return self.FromStream(stream);
                }
            }

            foreach (var sampleName in assembly.GetManifestResourceNames())
            {
                // Suffix matching lets a caller pass a short name such as icon.png instead of the
                // full manifest resource name. If several resources end with that name, the order
                // from GetManifestResourceNames decides which one is used.
                if (sampleName.EndsWith(name))
                {
                    using (var stream = assembly.GetManifestResourceStream(sampleName))
                    {
                        return self.FromStream(stream);
                    }
                }
            }

            return null;
        }

        public static IFont LoadFontFromEmbeddedResource(this IImageFactory self, string name,
            Assembly assembly, bool exactName = false)
        {
            if (exactName)
            {
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    return self.LoadFont(stream);
                }
            }

            foreach (var sampleName in assembly.GetManifestResourceNames())
            {
                if (sampleName.EndsWith(name))
                {
                    using (var stream = assembly.GetManifestResourceStream(sampleName))
                    {
                        return self.LoadFont(stream);
                    }
                }
            }

            return null;
        }
    }
}
