// Stand-in for the Unity "JSONObject" helper (a small JSON tree): parsing and printing are
// handed to System.Text.Json (JsonDocument / Utf8JsonWriter).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// One JSON value. An object keeps its field names in <see cref="keys"/> and its values, in the
/// same order, in <see cref="list"/>; an array keeps its values in <see cref="list"/>. Both are
/// null for other types.
/// </summary>
public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public long i;
    public bool b;

    // Whether a NUMBER is printed from i (whole number) or from n.
    private bool useInt;

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    /// <summary>Parses str (invalid text gives NULL). Values deeper than maxDepth (&gt;= 0) are kept as
    /// STRING JSON text when storeExcessLevels, else NULL. Unless strict, comments and trailing commas are allowed.</summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrWhiteSpace(str)) return;
        var options = new JsonDocumentOptions
        {
            AllowTrailingCommas = !strict,
            CommentHandling = strict ? JsonCommentHandling.Disallow : JsonCommentHandling.Skip,
            MaxDepth = 1024,
        };
        try
        {
            using JsonDocument doc = JsonDocument.Parse(str, options);
            Load(doc.RootElement, 0, maxDepth, storeExcessLevels);
        }
        catch (JsonException)
        {
            type = Type.NULL; list = null; keys = null; this.str = null;
        }
    }

    private void Load(JsonElement e, int depth, int maxDepth, bool storeExcessLevels)
    {
        bool container = e.ValueKind == JsonValueKind.Object || e.ValueKind == JsonValueKind.Array;
        if (container && maxDepth >= 0 && depth > maxDepth)
        {
            if (storeExcessLevels) { type = Type.STRING; str = e.GetRawText(); }
            return;
        }
        switch (e.ValueKind)
        {
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.True:
            case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                if (e.TryGetInt64(out long whole)) { i = whole; n = whole; useInt = true; }
                else { double d = e.GetDouble(); n = (float)d; i = (long)d; }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY; list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    var child = new JSONObject(); child.Load(item, depth + 1, maxDepth, storeExcessLevels); list.Add(child);
                }
                break;
            case JsonValueKind.Object:
                type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    var child = new JSONObject(); child.Load(p.Value, depth + 1, maxDepth, storeExcessLevels);
                    keys.Add(p.Name); list.Add(child);
                }
                break;
            default: type = Type.NULL; break;
        }
    }

    /// <summary>Number of values in an array or object; 0 otherwise.</summary>
    public int Count => list?.Count ?? 0;

    /// <summary>The first field with that name, or null when missing or not an object.</summary>
    public JSONObject this[string key]
    {
        get
        {
            if (keys == null || key == null) return null;
            int index = keys.IndexOf(key);
            return index < 0 ? null : list[index];
        }
    }

    // Builders for leaf values.
    private static JSONObject Text(string s) => s == null ? new JSONObject() : new JSONObject(Type.STRING) { str = s };
    private static JSONObject Whole(long v) => new JSONObject(Type.NUMBER) { i = v, n = v, useInt = true };

    public void AddField(string name, string val) => AddField(name, Text(val));
    public void AddField(string name, int val) => AddField(name, Whole(val));

    /// <summary>Appends a field; a NULL object becomes an empty OBJECT first.</summary>
    public void AddField(string name, JSONObject obj)
    {
        if (type == Type.NULL) { type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>(); }
        if (type != Type.OBJECT) throw new InvalidOperationException("AddField needs an OBJECT, not " + type + ".");
        keys.Add(name ?? throw new ArgumentNullException(nameof(name)));
        list.Add(obj ?? new JSONObject());
    }

    public void Add(int val) => Add(Whole(val));

    /// <summary>Appends a value; a NULL object becomes an empty ARRAY first.</summary>
    public void Add(JSONObject obj)
    {
        if (type == Type.NULL) { type = Type.ARRAY; list = new List<JSONObject>(); }
        if (type != Type.ARRAY) throw new InvalidOperationException("Add needs an ARRAY, not " + type + ".");
        list.Add(obj ?? new JSONObject());
    }

    /// <summary>The JSON text of this value, indented when pretty.</summary>
    public string Print(bool pretty = false)
    {
        using var stream = new MemoryStream();
        using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions
        {
            Indented = pretty,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            SkipValidation = true,
        }))
        {
            Write(writer);
        }
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    private void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.STRING: if (str == null) w.WriteNullValue(); else w.WriteStringValue(str); break;
            case Type.BOOL: w.WriteBooleanValue(b); break;
            case Type.NUMBER:
                if (useInt) w.WriteNumberValue(i);
                else if (float.IsFinite(n)) w.WriteNumberValue(n);
                else w.WriteNullValue(); // JSON has no NaN or infinity
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                if (list != null) foreach (JSONObject item in list) (item ?? new JSONObject()).Write(w);
                w.WriteEndArray();
                break;
            case Type.OBJECT:
                w.WriteStartObject();
                for (int k = 0; k < Count; k++)
                {
                    w.WritePropertyName(keys != null && k < keys.Count ? keys[k] : string.Empty);
                    (list[k] ?? new JSONObject()).Write(w);
                }
                w.WriteEndObject();
                break;
            default: w.WriteNullValue(); break;
        }
    }

    public override string ToString() => Print();
}
