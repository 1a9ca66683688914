/*
 * Consumes every notification reaction 30 seconds after first seeing it, whatever its content. The
 * constructor subscribes and then scans once, so reactions present before construction are handled
 * too.
 */
using Services;

namespace Misalio;

class ConsumeNotificationReactionsByTimeoutController
{
    private readonly INotificationService _notificationService;
    /// <summary>
    /// _queued holds reactions still waiting out their delay and _consumed holds those already
    /// consumed; together they stop repeated change events from scheduling the same reaction twice.
    /// </summary>
    private readonly HashSet<NotificationReaction> _consumed = new();
    private readonly HashSet<NotificationReaction> _queued = new();

    public ConsumeNotificationReactionsByTimeoutController(INotificationService notificationService)
    {
        _notificationService = notificationService;
        
        _notificationService.NotificationReactionsChanged += OnReactionsChanged;
        OnReactionsChanged();
    }

    private void OnReactionsChanged()
    {
        foreach (var reaction in _notificationService.NotificationReactions)
        {
            if (_consumed.Contains(reaction) || _queued.Contains(reaction))
            {
                continue;
            }

            ConsumeByTimeout(reaction);
        }
    }

    private async void ConsumeByTimeout(NotificationReaction reaction)
    {
        if (!_queued.Add(reaction))
        {
            return;
        }

        await Task.Delay(30000);
            
        _consumed.Add(reaction);
        _queued.Remove(reaction);
        _notificationService.Consume(reaction);
            
        Console.WriteLine($"==== CONSUME ==== {reaction}");
    }
}
