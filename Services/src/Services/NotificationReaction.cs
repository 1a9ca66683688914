/*
 * Defines two value types for notifications: NotificationReaction records what happened to one
 * notification, and LocalNotificationRequest describes a local notification to schedule. Both
 * expose only get-only properties. ChangeReaction and ChangeTimestamp build copies that share the
 * original payload dictionary. Both constructors accept a null payload and store an empty
 * dictionary instead, so Payload is never null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Services
{
    public enum NotificationSourceEnum
    {
        Local,
        CustomerIO
    }

    public enum ReactionEnum
    {
        Delivered,
        Opened,
        Cancelled
    }

    /// <summary>
    /// What happened to one notification; equal when every field and the payload are equal.
    /// </summary>
    public class NotificationReaction
    {
        public NotificationSourceEnum Source { get; }
        public ReactionEnum Reaction { get; }
        public string Title { get; }
        public string Body { get; }
        public DateTimeOffset Timestamp { get; }
        public Dictionary<string, string> Payload { get; }

        public NotificationReaction(NotificationSourceEnum source, ReactionEnum reaction, string title, string body, DateTimeOffset timestamp, Dictionary<string, string> payload)
        {
            Source = source;
            Reaction = reaction;
            Title = title;
            Body = body;
            Timestamp = timestamp;
            Payload = payload ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// The payload is copied here, so later changes to the request's dictionary do not reach
        /// the reaction.
        /// </summary>
        public static NotificationReaction From(ReactionEnum reaction, LocalNotificationRequest request)
            => new(NotificationSourceEnum.Local, reaction, request.Title, request.Body, DateTimeOffset.Now, new Dictionary<string, string>(request.Payload));

        public string? GetPayload(string key) => Payload.TryGetValue(key, out var value) ? value : null;

        public NotificationReaction ChangeTimestamp() => new(Source, Reaction, Title, Body, DateTimeOffset.Now, Payload);

        /// <summary>
        /// This keeps the original Timestamp, unlike ChangeTimestamp, which stamps the current
        /// time.
        /// </summary>
        public NotificationReaction ChangeReaction(ReactionEnum reaction) => new(Source, reaction, Title, Body, Timestamp, Payload);

        /// <summary>
        /// Payloads compare as sets of key-value pairs: the counts must be equal and no pair of
        /// this payload may be missing from the other, so key order does not matter.
        /// </summary>
        public override bool Equals(object? obj)
            => obj is NotificationReaction o && Source == o.Source && Reaction == o.Reaction && Title == o.Title && Body == o.Body
               && Timestamp == o.Timestamp && Payload.Count == o.Payload.Count && !Payload.Except(o.Payload).Any();

        /// <summary>
        /// The payload is left out of the hash. Equal reactions still hash alike, because all the
        /// hashed fields must match for them to be equal.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Source, Reaction, Title, Body, Timestamp);

        public override string ToString()
            => $"{nameof(NotificationReaction)}({Source}, {Reaction}, {Title}, {Body}, {Timestamp}, {string.Join(", ", Payload.Select(it => it.Key + ":" + it.Value))})";
    }

    public class LocalNotificationRequest
    {
        public string Id { get; }
        public string Title { get; }
        public string Body { get; }
        public DateTimeOffset Time { get; }
        public Dictionary<string, string> Payload { get; }

        /// <summary>
        /// Duplicate keys in payload make ToDictionary throw an ArgumentException.
        /// </summary>
        public LocalNotificationRequest(string id, string title, string body, DateTimeOffset time, params (string key, string value)[] payload)
            : this(id, title, body, time, payload.ToDictionary(it => it.key, it => it.value))
        {
        }

        /// <summary>
        /// System.Text.Json uses this constructor when decoding, matching each parameter to the
        /// property of the same name.
        /// </summary>
        [JsonConstructor]
        private LocalNotificationRequest(string id, string title, string body, DateTimeOffset time, Dictionary<string, string> payload)
        {
            Id = id;
            Title = title;
            Body = body;
            Time = time;
            Payload = payload ?? new Dictionary<string, string>();
        }
    }
}
