/*
 * Base view model with Loading and NoInternet flags, which notify through Setter. WithLoading and
 * WithCheckInternet wrap an action: they set Loading and wait one frame, so the UI can show the
 * indicator, before running it. The check variant stops, shows NoInternet and clears Loading when
 * the connectivity check fails. Otherwise clearing Loading is left to the wrapped action.
 */
using System;
using Misalio.QLib;
using Utils;

namespace Misalio.Pages2;

internal class DefaultBaseViewModel : NotifyPropertyChanged
{
    // Fields -----------------------------------
    private bool    _loading;
    private bool    _noInternet;

    // Properties -------------------------------
    public bool Loading
    {
        get => _loading;
        set => Setter(ref _loading, value);
    }

    public bool NoInternet
    {
        get => _noInternet;
        set => Setter(ref _noInternet, value);
    }

    public Action NoInternetClose => () =>
    {
        NoInternet = false;
    };

    // Methods ----------------------------------
    public Action WithLoading(Action action) => async () =>
    {
        Loading = true;
        await Tasks.NextFrame();
        
        action();
    };

    public Action WithCheckInternet(Action action) => async () =>
    {
        Loading = true;
        await Tasks.NextFrame();

        var internetOk = await MisalioApi.CheckInternet();
        if (!internetOk)
        {
            NoInternet = true;
            Loading = false;
            return;
        }
        
        action();
    };
}
