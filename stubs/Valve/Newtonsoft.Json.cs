// Stand-in for the JSON library SteamVR ships as Valve.Newtonsoft.Json: a thin wrapper that hands
// the work on to the Newtonsoft.Json package and throws its own JsonException for Newtonsoft's.
using System;

namespace Valve.Newtonsoft.Json
{
    public class JsonException : Exception
    {
        public JsonException(string message, Exception inner) : base(message, inner) { }
    }

    public static class JsonConvert
    {
        public static string SerializeObject(object value)
        {
            return global::Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }

        public static T DeserializeObject<T>(string value)
        {
            try { return global::Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value); }
            catch (global::Newtonsoft.Json.JsonException e) { throw new JsonException(e.Message, e); }
        }
    }
}

namespace Valve.Newtonsoft.Json.Linq
{
}
