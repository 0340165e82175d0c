/*
 * Converts objects to JSON with the Newtonsoft library bundled under Valve, giving either UTF-8
 * bytes or a Base64 string of those bytes, and converts both forms back.
 */
using System;
using System.Text;
using Valve.Newtonsoft.Json;

public class Serializer
{
    /// <summary>
    /// Object to String
    /// </summary>
    public static string ObjectToStringSerialize(object obj)
    {
        string json = JsonConvert.SerializeObject(obj);
        // Base64 turns the UTF-8 bytes into plain ASCII text that fits a string store.
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));    //Byte를 String으로 변환시켜서 리턴
    }

    public static byte[] ObjectToByteArraySerialize(object obj)
    {
        string json = JsonConvert.SerializeObject(obj);
        return Encoding.UTF8.GetBytes(json);
    }
    /// <summary>
    /// String to Object
    /// </summary>
    public static T Deserialize<T>(string base64Text)
    {
        // Null or empty input returns default(T), which is null for arrays such as RankData[]. A
        // string that is not valid Base64 makes Convert.FromBase64String throw FormatException,
        // and this method does not catch it.
        if (base64Text != null && base64Text != string.Empty)
        {
            //String을 Byte로 변환
            byte[] byteData = Convert.FromBase64String(base64Text);
            return Deserialize<T>(byteData);
        }
        return default(T);
    }

    public static T Deserialize<T>(byte[] byteData)
    {
        try
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(byteData));
        }
        catch (JsonException)
        {
            return default(T);
        }
    }
}
