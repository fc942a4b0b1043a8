// Stand-in for Unity's saved preferences, its JSON utility (the work handed to Newtonsoft.Json with Unity's field
// rules) and its WWW download class (the framework's HttpClient does the fetching).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store = new Store();
        internal static string file;

        internal static void Open(string path)
        {
            file = path;
            store = path != null && File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
        }

        /// <summary>
        /// Writes the whole store to the file on every SetInt, SetString and DeleteAll, while Unity
        /// keeps changes in memory until PlayerPrefs.Save or quitting.
        /// </summary>
        static void Save()
        {
            if (file != null)
            {
                File.WriteAllText(file, JsonConvert.SerializeObject(store));
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => store.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { store.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { store.strings[key] = value; Save(); }
        public static void DeleteAll() { store = new Store(); Save(); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        /// <summary>As Unity reads it back, a serializable class field or array element is never null.</summary>
        public static T FromJson<T>(string json)
        {
            var obj = JsonConvert.DeserializeObject<T>(json, settings);
            FillNulls(obj, 0);
            return obj;
        }

        static void FillNulls(object obj, int depth)
        {
            if (obj == null || depth > 10)
            {
                return;
            }
            foreach (var f in Engine.SerializedFields(obj.GetType()).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)))
            {
                var v = f.GetValue(obj);
                if (v is IList list)
                {
                    var elementType = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null && IsClass(elementType))
                        {
                            list[i] = Engine.NewInstance(elementType);
                        }
                        FillNulls(list[i], depth + 1);
                    }
                }
                else if (IsClass(f.FieldType))
                {
                    if (v == null)
                    {
                        f.SetValue(obj, v = Engine.NewInstance(f.FieldType));
                    }
                    FillNulls(v, depth + 1);
                }
            }
        }

        static bool IsClass(Type t) => t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t);

        class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Engine.SerializedFields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)
                    && !(f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                c.DefaultCreator = () => Engine.NewInstance(objectType);
                return c;
            }
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly System.Threading.Tasks.Task<byte[]> download;

        public WWW(string url)
        {
            download = client.GetByteArrayAsync(url);
        }

        public string error
        {
            get
            {
                try
                {
                    // Blocks until the download ends, while Unity's WWW never waits here and gives
                    // null while the request is still running.
                    download.Wait();
                    return null;
                }
                catch (Exception e)
                {
                    return e.GetBaseException().Message;
                }
            }
        }

        public string text => Encoding.UTF8.GetString(download.Result);

        /// <summary>Sized from the PNG header (width and height at bytes 16 to 23).</summary>
        public Texture2D texture
        {
            get
            {
                var b = download.Result;
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }

        /// <summary>
        /// Empty here, while Unity's Dispose aborts a download still running.
        /// </summary>
        public void Dispose() { }
    }
}
