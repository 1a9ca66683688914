/*
 * Reports Customer.io push deliveries and opens back to Customer.io's tracking endpoint. It
 * listens for notification reaction changes, posts each new qualifying reaction once as a small
 * JSON event, and then consumes it. Reactions are remembered in a set, so repeated change events
 * never post the same reaction twice.
 */
using Services;

namespace Misalio;

public class TrackCustomerIoPushNotificationController
{
    /// <summary>
    /// Where delivery and open events are posted.
    /// </summary>
    public static string TrackUrl = "https://track.customer.io/api/v1/push/events";


    private readonly INotificationService _notificationService;
    private readonly HttpClient _httpClient;
    private readonly HashSet<NotificationReaction> _processedReactions = new();
    

    public TrackCustomerIoPushNotificationController(TorlaToContainer servicesContainer)
    {
        _notificationService = servicesContainer.Notifications;
        // Each controller owns its own HttpClient for these posts.
        _httpClient = new HttpClient();
        
        _notificationService.NotificationReactionsChanged += OnReactionsChanged;
        OnReactionsChanged();
    }

    /// <summary>
    /// Reactions are posted one after another. A reaction is marked before its post is awaited, so
    /// a change event raised in the meantime skips it.
    /// </summary>
    private async void OnReactionsChanged()
    {
        foreach (var reaction in _notificationService.NotificationReactions)
        {
            if (!_processedReactions.Add(reaction))
            {
                continue;
            }

            await TrackReactionAsync(reaction);
        }
    }

    private async Task TrackReactionAsync(NotificationReaction reaction)
    {
        Console.WriteLine($"=== reaction: {reaction}");
        
        if (reaction.Source == NotificationSourceEnum.CustomerIO )
        {
            var payload = reaction.Payload;
            // Reactions from other sources, or missing either payload entry, are neither posted
            // nor consumed.
            if (payload != null
                && payload.TryGetValue("CIO-Delivery-ID", out var deliveryId)
                && payload.TryGetValue("CIO-Delivery-Token", out var deviceId)
                )
            {
                string @event;
                switch (reaction.Reaction)
                {
                    case ReactionEnum.Delivered:
                        @event = "delivered";
                        break;
                    case ReactionEnum.Opened:
                        @event = "opened";
                        break;
                    default:
                        // Reaction kinds other than delivered and opened leave here, so they are
                        // not consumed either.
                        return;
                }

                // Whole seconds since the Unix epoch with the fraction dropped: 90.7 seconds after
                // the epoch gives 90.
                long timestamp = (long) (reaction.Timestamp - DateTimeOffset.UnixEpoch).TotalSeconds;

                var data = new Dictionary<string, object>
                {
                    { "event", @event },
                    { "delivery_id", deliveryId },
                    { "device_id", deviceId },
                    { "timestamp", timestamp }
                };

                await PostMessageAsync(TrackUrl, data);
                // Runs even when the post failed, because PostMessageAsync prints errors instead
                // of throwing them.
                _notificationService.Consume(reaction);
            }
        }
    }

    private async Task PostMessageAsync(string url, Dictionary<string, object> body)
    {
        var message = new HttpRequestMessage(HttpMethod.Post, url);
        var bodyString = AKJson.Json.Encode(body);
        Console.WriteLine(bodyString);
        message.Content = new StringContent(bodyString);
        try
        {
            // The status code and response body are only printed; neither changes what the caller
            // does next.
            var response = await _httpClient.SendAsync(message);
            Console.WriteLine(response.StatusCode);
            Console.WriteLine(await response.Content.ReadAsStringAsync());
        }
        catch (Exception ex)
        { 
            Console.WriteLine(ex);
        }
    }
}
