/*
 * Finds and reads resources embedded in the assemblies gathered from every registered
 * EmbeddedResourceProfile. A short name is resolved to a full manifest resource name, and a
 * successful lookup is remembered. The resource is then opened as a stream or read whole into a
 * byte array. A name that matches nothing gives null from both readers.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace Services
{
    public abstract class EmbeddedResourceProfile
    {
        public abstract Assembly[] Assemblies { get; }
    }

    public class EmbeddedResourceService
    {
        public EmbeddedResourceService(IEnumerable<EmbeddedResourceProfile> profiles)
        {
            _assemblies = profiles.SelectMany(it => it.Assemblies).ToArray();
        }

        public Stream GetStream(string name)
        {
            var (t, a) = GetInfo(name);
            return a?.GetManifestResourceStream(t);
        }
        
        public byte[] GetBytes(string name)
        {
            var stream = GetStream(name);
            if (stream == null) return null;
            using (var reader = new BinaryReader(stream))
            {
                return reader.ReadBytes((int)stream.Length);
            }
        }

        private readonly Assembly[] _assemblies;
        private readonly Dictionary<string, (string, Assembly)> _infoCache = new Dictionary<string, (string, Assembly)>();

        private (string, Assembly) GetInfo(string name)
        {
            if (_infoCache.TryGetValue(name, out var gg))
            {
                return gg;
            }

            foreach (var assembly in _assemblies)
            {
                var names = assembly.GetManifestResourceNames();

                foreach (var r in names)
                {
                    // This is a case-insensitive suffix match, so "click.mp3" finds
                    // "App.Sounds.Click.mp3". The first match wins, in profile order and then
                    // manifest order.
                    if (r.EndsWith(name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        gg = (r, assembly);
                        _infoCache[name] = gg;
                        return gg;
                    }
                }
            }

            // Misses are not cached, so an unknown name rescans every assembly on each call.
            return (null, null);
        }
       
    }
}
