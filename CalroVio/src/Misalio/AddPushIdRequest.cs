/*
 * Request body that registers a push token for a user and device, with an integer type field.
 */
using AKJson;

namespace Misalio
{
    [Serializable(SerializableModes.OptIn | SerializableModes.Input)]
    public class AddPushIdRequest
    {
        public string userId { get; set; }
        public string token { get; set; }
        public string deviceId { get; set; }
        public int type { get; set; }
    }
}
