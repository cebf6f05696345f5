/*
 * Reads JSON into a type with System.Text.Json, filling public fields as well as properties.
 */
using System.Text.Json;

public class JSONSerializer
{
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    public T Deserialize<T>(string json)
    {
        return JsonSerializer.Deserialize<T>(json, options);
    }
}
