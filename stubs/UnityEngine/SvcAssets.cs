// Stand-in for the Unity engine's Resources, TextAsset and JsonUtility: blank placeholder assets, JSON through System.Text.Json.
using System;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>No art ships: a blank object of the asked type, named after the path.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = path;
            return asset;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => Encoding.UTF8.GetBytes(text);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
