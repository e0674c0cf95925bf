// Stand-in for the Foxel framework: its JSON serializer, here on System.Text.Json.
using System.Text.Json;

namespace Foxel.Json;

public interface IJsonSerializer {
    string Serialize(object value);
}

public class TextJsonSerializer : IJsonSerializer {
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web);

    public string Serialize(object value) => JsonSerializer.Serialize(value, value.GetType(), Options);
}
