/*
 * Splits a menu path on slashes or backslashes and drops empty parts; e.g. "File//Open/" becomes
 * [File, Open].
 */
using System;

namespace Widgets.Core
{
    public static class MenuManagerExtension
    {
        public static IDisposable AddMenu(this IMenuManager self, string path, Action action)
        {
            return self.AddMenu(path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries), action);
        }
    }
}
