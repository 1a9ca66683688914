/*
 * Read-only view of a value; Changed carries no argument, so handlers read Value again.
 */
using System;

namespace Widgets.Core;

public interface IBindableValue< T >
{
    T Value { get; }

    event Action Changed;
}
