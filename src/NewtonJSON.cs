/*
 * Wraps Json.NET conversion in static helpers that log to the Unity console and return a fallback
 * instead of throwing.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class NewtonJSON : MonoBehaviour
{
    public static TObject GetObjectFromJSON<TObject>(string json)
    {
        try
        {
            return JsonConvert.DeserializeObject<TObject>(json);
        }
        catch (Exception)
        {
            Debug.LogError("Json to object failed");
            // A failed parse gives null for reference types and the zero value for value types, so
            // callers can't tell it from a parsed default.
            return default(TObject);
        }
    }

    public static string GetJSONString(object o)
    {
        if (o == null)
        {
            return string.Empty;
        }
        try
        {
            return JsonConvert.SerializeObject(o);
        }
        catch (Exception)
        {
            Debug.LogError("Json conversion failed.");
            // Null input and failed serialization both come back as an empty string.
            return string.Empty;
        }
    }
}
