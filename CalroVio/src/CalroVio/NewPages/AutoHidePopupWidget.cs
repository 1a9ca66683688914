/*
 * A popup that Show makes visible and then hides after a timeout given in milliseconds.
 */
using System.Threading;
using System.Threading.Tasks;
using Widgets.Ext;
using Utils;

namespace CalroVio.NewPages
{
    internal class AutoHidePopupWidget : OverflowWidget
    {
        CancellationTokenSource _cts;

        public AutoHidePopupWidget()
        {
            Visible = false;
        }

        public async void Show(int timeout = 2500)      // 2.5 sec
        {
            // The token comes from the source that Tasks.NewCts stores in _cts. If that source is
            // cancelled during the wait, this call returns without hiding the popup.
            var token = Tasks.NewCts(ref _cts).Token;
            Visible = true;
            await Task.Delay(timeout);
            if (token.IsCancellationRequested)
                return;
            Visible = false;
        }
    }
}
