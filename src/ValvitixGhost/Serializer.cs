using System.Text.Json;
using DataManagement;

namespace ValvitixGhost
{
    /// <summary>
    /// Ghosts as UTF-8 JSON bytes (the ghost files in Resources and the data sent with a score).
    /// </summary>
    public static class Serializer
    {
        public static byte[] Serialize(object obj)
        {
            return JsonSerializer.SerializeToUtf8Bytes(obj, obj.GetType(), DocsDataManager.JsonOptions);
        }

        public static T Deserialize<T>(byte[] data)
        {
            return JsonSerializer.Deserialize<T>(data, DocsDataManager.JsonOptions);
        }
    }
}
