/*
 * Window keys compare through IEquatable. The base class sends object.Equals to the typed Equals
 * and hashes by runtime type, so a subclass's Equals must match only keys of its own type.
 */
using System;

namespace Widgets.Core;

public interface IWindowKey : IEquatable< IWindowKey >;

public abstract class AbstractWindowKey : IWindowKey
{
    public abstract bool Equals( IWindowKey? other );

    public override bool Equals( object? obj ) => obj is IWindowKey key && Equals( key );

    public override int GetHashCode() => GetType().GetHashCode();
}
