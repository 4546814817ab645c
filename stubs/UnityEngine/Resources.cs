// Stands in for the Unity engine: UnityEngine.Resources, reading the Resources/ folder beside the assembly.
// A component type loads from <path>.json (its public fields; enums as names; a field of a
// UnityEngine.Object type holds a resource path); TextAsset from <path>.txt or .xml; Sprite,
// Texture2D, AudioClip and GameObject (when no prefab was loaded there) are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();

        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Converters = { new JsonStringEnumConverter(), new ObjectConverter() },
            // Unity serializes fields, not properties.
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers = { info => { if (info.Kind == JsonTypeInfoKind.Object) foreach (var p in info.Properties.Where(p => p.AttributeProvider is PropertyInfo).ToArray()) info.Properties.Remove(p); } }
            }
        };

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            // Component types go to the .json loader below and skip the asset cache. Unity instead
            // loads the prefab at the path and returns the component on its root.
            if (typeof(Component).IsAssignableFrom(type)) return LoadComponent(path, type);
            if (type == typeof(GameObject) && prefabs.TryGetValue(path, out var prefab)) return prefab;
            if (assets.TryGetValue((path, type), out var asset)) return asset;
            // From here on, a GameObject, Sprite, Texture, Texture2D or AudioClip path gives a
            // placeholder even when no file exists, where Unity's Load returns null. Each
            // placeholder is cached by path and type, so later loads return the same object.
            var name = Path.GetFileName(path);
            if (type == typeof(TextAsset))
            {
                var file = new[] { ".txt", ".xml" }.Select(ext => Path.Combine(Root, path + ext)).FirstOrDefault(File.Exists);
                if (file == null) return null;
                asset = new TextAsset(File.ReadAllText(file));
            }
            else if (type == typeof(GameObject)) asset = new GameObject(name, true);
            else if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(AudioClip))
                asset = type == typeof(Texture) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
            else return null;
            asset.name = name;
            assets[(path, type)] = asset;
            return asset;
        }

        /// <summary>Every asset of the type in the folder and its subfolders, in path order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path.Replace('\\', '/').Trim('/'));
            if (!Directory.Exists(dir)) return new T[0];
            var extensions = typeof(T) == typeof(TextAsset) ? new[] { ".txt", ".xml" } : new[] { ".json" };
            var paths = Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Where(f => extensions.Contains(Path.GetExtension(f)))
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
                .OrderBy(p => p, StringComparer.Ordinal);
            var result = new List<T>();
            foreach (var assetPath in paths)
            {
                try
                {
                    if (Load(assetPath, typeof(T)) is T asset) result.Add(asset);
                }
                catch (JsonException e)
                {
                    Debug.Log("Resources: " + assetPath + " is not a " + typeof(T).Name + ": " + e.Message);
                }
            }
            return result.ToArray();
        }

        // The JSON object's property names must all be public fields of the type, else the file holds
        // another kind of asset and null is returned.
        static Component LoadComponent(string path, Type type)
        {
            if (prefabs.TryGetValue(path, out var cached)) return cached.GetComponent(type);
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            using (var json = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public).ToDictionary(f => f.Name);
                var properties = json.RootElement.EnumerateObject().ToArray();
                if (properties.Any(p => !fields.ContainsKey(p.Name))) return null;
                var go = new GameObject(Path.GetFileName(path), true);
                var component = (Component)Activator.CreateInstance(type, true);
                go.Attach(component);
                prefabs[path] = go;
                try
                {
                    foreach (var property in properties)
                        fields[property.Name].SetValue(component, property.Value.Deserialize(fields[property.Name].FieldType, options));
                }
                catch (Exception e)
                {
                    prefabs.Remove(path);
                    throw new JsonException(path + ".json: " + e.Message, e);
                }
                return component;
            }
        }

        sealed class ObjectConverter : JsonConverterFactory
        {
            public override bool CanConvert(Type type) { return typeof(Object).IsAssignableFrom(type); }

            public override JsonConverter CreateConverter(Type type, JsonSerializerOptions options)
            {
                return (JsonConverter)Activator.CreateInstance(typeof(PathConverter<>).MakeGenericType(type));
            }
        }

        sealed class PathConverter<T> : JsonConverter<T> where T : Object
        {
            public override T Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
            {
                if (reader.TokenType == JsonTokenType.Null) return null;
                var path = reader.GetString();
                if (path == "") return null;
                var asset = Load(path, type) as T;
                if (asset == null) Debug.Log("Resources: missing " + type.Name + " " + path);
                return asset;
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(value == null ? null : value.name);
            }
        }
    }
}
