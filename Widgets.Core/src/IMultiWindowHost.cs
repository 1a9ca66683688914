/*
 * Shows windows that are told apart by their IWindowKey equality.
 */
namespace Widgets.Core;

public interface IMultiWindowHost
{
    public void ShowWindow( IWindowKey key, RootWidget content );
}
