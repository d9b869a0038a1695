// Replaces part of the runtime library Codeer.LowCode.Blazor: JSON of the designs, keeping the concrete type of each polymorphic member.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Codeer.LowCode.Blazor.Json;

/// <summary>
/// JSON変換 (フィールド、レイアウト、条件などは "$type" に型名を持つ)
/// </summary>
public static class JsonConverterEx
{
    static readonly Type[] ModelTypes = typeof(JsonConverterEx).Assembly.GetTypes()
        .Where(t => t.IsClass && t.IsPublic && !t.IsGenericType && !typeof(Attribute).IsAssignableFrom(t)).ToArray();

    static readonly JsonSerializerOptions Options = CreateOptions(false);
    static readonly JsonSerializerOptions IndentedOptions = CreateOptions(true);

    public static string SerializeObject(object value, bool indent = false)
        => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), indent ? IndentedOptions : Options);

    public static T DeserializeObject<T>(string json) => JsonSerializer.Deserialize<T>(json, Options)!;

    public static T JsonClone<T>(T value)
        => value is null ? value : (T)JsonSerializer.Deserialize(JsonSerializer.Serialize(value, value.GetType(), Options), value.GetType(), Options)!;

    static JsonSerializerOptions CreateOptions(bool indent)
    {
        var resolver = new DefaultJsonTypeInfoResolver();
        resolver.Modifiers.Add(AddDerivedTypes);
        return new JsonSerializerOptions
        {
            WriteIndented = indent,
            TypeInfoResolver = resolver,
            AllowOutOfOrderMetadataProperties = true,
            Converters = { new JsonStringEnumConverter() },
        };
    }

    /// <summary>
    /// 派生クラスを持つ (または基底を持つ) このライブラリのクラスを、型名で区別して読み書きする
    /// </summary>
    static void AddDerivedTypes(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object || info.Type.Assembly != typeof(JsonConverterEx).Assembly) return;
        var derived = ModelTypes.Where(t => !t.IsAbstract && info.Type.IsAssignableFrom(t)).ToList();
        var hasBase = info.Type.BaseType is { } b && b != typeof(object) && b.Assembly == info.Type.Assembly;
        if (derived.Count == 0 || (derived.Count == 1 && derived[0] == info.Type && !hasBase)) return;
        info.PolymorphismOptions = new JsonPolymorphismOptions { UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToNearestAncestor };
        foreach (var t in derived) info.PolymorphismOptions.DerivedTypes.Add(new JsonDerivedType(t, t.Name));
    }
}
