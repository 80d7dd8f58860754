// Stands in for the ZSerializer package (third-party Unity save package): turns field values into
// JSON and back, fields only (as the engine serializes), with references to scene objects saved as
// hierarchy paths and references to assets saved as the asset's name and type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

namespace ZSerializer
{
    /// <summary>
    /// Paths of a hierarchy: "Name#k/Child#k", k counting the siblings of the same name, so a path
    /// built again for a freshly built scene names the same object.
    /// </summary>
    internal sealed class ZIndex
    {
        public readonly Dictionary<GameObject, string> PathOf = new Dictionary<GameObject, string>();
        public readonly Dictionary<string, GameObject> ByPath = new Dictionary<string, GameObject>();

        public ZIndex(IEnumerable<GameObject> roots)
        {
            AddSiblings(roots, "");
        }

        public void AddSiblings(IEnumerable<GameObject> siblings, string prefix)
        {
            var counts = new Dictionary<string, int>();
            foreach (GameObject go in siblings)
            {
                if (go == null)
                {
                    continue;
                }
                counts.TryGetValue(go.name, out int k);
                counts[go.name] = k + 1;
                Add(go, prefix + go.name + "#" + k);
            }
        }

        /// <summary>Records go (and its subtree) under path, e.g. after a load has put it there.</summary>
        public void Add(GameObject go, string path)
        {
            PathOf[go] = path;
            ByPath[path] = go;
            AddSiblings(Children(go), path + "/");
        }

        public GameObject Find(string path)
        {
            return path != null && ByPath.TryGetValue(path, out GameObject go) && go != null ? go : null;
        }

        public static IEnumerable<GameObject> Children(GameObject go)
        {
            Transform t = go.transform;
            var list = new List<GameObject>();
            for (int i = 0; i < t.childCount; i++)
            {
                list.Add(t.GetChild(i).gameObject);
            }
            return list;
        }
    }

    /// <summary>Writes values to JSON nodes and reads them back, resolving references through a ZIndex.</summary>
    internal sealed class ZValues
    {
        /// <summary>Read result for a reference that could not be saved: leave the field as it is.</summary>
        public static readonly object Skip = new object();

        static readonly Assembly EngineAssembly = typeof(UnityEngine.Object).Assembly;
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals | JsonNumberHandling.AllowReadingFromString
        };
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        const int MaxDepth = 16;

        readonly ZIndex scene;
        readonly Dictionary<GameObject, ZIndex> prefabIndices = new Dictionary<GameObject, ZIndex>();

        public ZValues(ZIndex scene)
        {
            this.scene = scene;
        }

        // ---- which fields and types are saved ----

        /// <summary>
        /// Saved fields of t and its bases (up to and including stop): public or [SerializeField],
        /// every field of an engine struct; never [NonSerialized], [NonZSerialized] or unsaveable types.
        /// </summary>
        public static List<FieldInfo> SavedFields(Type t, Type stop)
        {
            var fields = new List<FieldInfo>();
            for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
            {
                bool engineStruct = c.IsValueType && c.Assembly == EngineAssembly;
                foreach (FieldInfo f in c.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsDefined(typeof(NonZSerializedAttribute), true) || !CanSave(f.FieldType))
                    {
                        continue;
                    }
                    if (engineStruct || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    {
                        fields.Add(f);
                    }
                }
                if (c == stop)
                {
                    break;
                }
            }
            return fields;
        }

        public static bool CanSave(Type t)
        {
            if (t.IsPointer || t.IsByRef || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(UnityEngine.Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && CanSave(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                Type g = t.GetGenericTypeDefinition();
                Type[] args = t.GetGenericArguments();
                return (g == typeof(List<>) && CanSave(args[0]))
                    || (g == typeof(Dictionary<,>) && CanSave(args[0]) && CanSave(args[1]));
            }
            if (t.IsAbstract || t.IsInterface || t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            if (t.Assembly == EngineAssembly)
            {
                return t.IsValueType;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        public static Type FindType(string fullName)
        {
            if (fullName == null)
            {
                return null;
            }
            lock (typeCache)
            {
                if (!typeCache.TryGetValue(fullName, out Type found))
                {
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        found = a.GetType(fullName);
                        if (found != null)
                        {
                            break;
                        }
                    }
                    typeCache[fullName] = found;
                }
                return found;
            }
        }

        // ---- writing ----

        public JsonObject WriteFields(object owner, IEnumerable<FieldInfo> fields)
        {
            var json = new JsonObject();
            foreach (FieldInfo f in fields)
            {
                json[f.Name] = Write(f.GetValue(owner), 0);
            }
            return json;
        }

        public JsonNode Write(object value, int depth)
        {
            if (value == null || depth > MaxDepth)
            {
                return null;
            }
            if (value is UnityEngine.Object o)
            {
                return WriteReference(o);
            }
            Type t = value.GetType();
            if (t.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(value));
            }
            if (t.IsPrimitive || t == typeof(string) || t == typeof(decimal))
            {
                return JsonSerializer.SerializeToNode(value, t, Options);
            }
            if (value is IDictionary dictionary)
            {
                var pairs = new JsonArray();
                foreach (DictionaryEntry e in dictionary)
                {
                    pairs.Add(new JsonObject { ["k"] = Write(e.Key, depth + 1), ["v"] = Write(e.Value, depth + 1) });
                }
                return pairs;
            }
            if (value is IList list)
            {
                var items = new JsonArray();
                foreach (object item in list)
                {
                    items.Add(Write(item, depth + 1));
                }
                return items;
            }
            var json = new JsonObject();
            foreach (FieldInfo f in SavedFields(t, null))
            {
                json[f.Name] = Write(f.GetValue(value), depth + 1);
            }
            return json;
        }

        /// <summary>{go, comp, idx} for a scene object, {asset, type[, go, comp, idx]} for an asset.</summary>
        JsonNode WriteReference(UnityEngine.Object o)
        {
            if (o == null)
            {
                return null;
            }
            var component = o as Component;
            GameObject go = component != null ? component.gameObject : o as GameObject;
            var json = new JsonObject();
            if (go != null && scene.PathOf.TryGetValue(go, out string path))
            {
                json["go"] = path;
            }
            else if (go != null && Engine.IsAsset(go))
            {
                GameObject root = go.transform.root.gameObject;
                json["asset"] = root.name;
                json["type"] = typeof(GameObject).FullName;
                json["go"] = PrefabIndex(root).PathOf[go];
            }
            else if (go == null && Engine.IsAsset(o))
            {
                json["asset"] = o.name;
                json["type"] = o.GetType().FullName;
                return json;
            }
            else
            {
                json["unknown"] = o.GetType().FullName;
                return json;
            }
            if (component != null)
            {
                json["comp"] = component.GetType().FullName;
                json["idx"] = ComponentIndex(component);
            }
            return json;
        }

        public static int ComponentIndex(Component component)
        {
            if (component is Transform)
            {
                return 0;
            }
            int index = 0;
            foreach (Component c in component.gameObject.GetComponents<Component>())
            {
                if (c == component)
                {
                    return index;
                }
                if (c != null && c.GetType() == component.GetType())
                {
                    index++;
                }
            }
            return index;
        }

        public static Component FindComponent(GameObject go, Type type, int index)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type.IsInstanceOfType(go.transform) ? go.transform : null;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c != null && c.GetType() == type && index-- == 0)
                {
                    return c;
                }
            }
            return null;
        }

        ZIndex PrefabIndex(GameObject root)
        {
            if (!prefabIndices.TryGetValue(root, out ZIndex index))
            {
                index = new ZIndex(new[] { root });
                prefabIndices[root] = index;
            }
            return index;
        }

        // ---- reading ----

        /// <summary>
        /// Sets each saved field of owner from json. A value holding a reference that could not be
        /// saved (an object neither in the scene nor an asset) is left out; those fields are returned.
        /// </summary>
        public List<FieldInfo> ReadFields(object owner, IEnumerable<FieldInfo> fields, JsonObject json)
        {
            var left = new List<FieldInfo>();
            foreach (FieldInfo f in fields)
            {
                if (json != null && json.TryGetPropertyValue(f.Name, out JsonNode node))
                {
                    object value = Read(node, f.FieldType, 0);
                    if (value == Skip)
                    {
                        left.Add(f);
                    }
                    else
                    {
                        f.SetValue(owner, value);
                    }
                }
            }
            return left;
        }

        public object Read(JsonNode node, Type type, int depth)
        {
            if (node == null || depth > MaxDepth)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                return ReadReference(node.AsObject(), type);
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, node.GetValue<long>());
            }
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
            {
                return node.Deserialize(type, Options);
            }
            if (type.IsArray)
            {
                JsonArray items = node.AsArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = Read(items[i], type.GetElementType(), depth + 1);
                    if (item == Skip)
                    {
                        return Skip;
                    }
                    array.SetValue(item, i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] args = type.GetGenericArguments();
                var dictionary = (IDictionary)Activator.CreateInstance(type);
                foreach (JsonNode pair in node.AsArray())
                {
                    object key = Read(pair["k"], args[0], depth + 1);
                    object value = Read(pair["v"], args[1], depth + 1);
                    if (key == Skip || value == Skip)
                    {
                        return Skip;
                    }
                    if (key != null)
                    {
                        dictionary[key] = value;
                    }
                }
                return dictionary;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonNode item in node.AsArray())
                {
                    object value = Read(item, type.GetGenericArguments()[0], depth + 1);
                    if (value == Skip)
                    {
                        return Skip;
                    }
                    list.Add(value);
                }
                return list;
            }
            object instance = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in SavedFields(type, null))
            {
                if (node.AsObject().TryGetPropertyValue(f.Name, out JsonNode saved))
                {
                    object value = Read(saved, f.FieldType, depth + 1);
                    if (value == Skip)
                    {
                        return Skip;
                    }
                    f.SetValue(instance, value);
                }
            }
            return instance;
        }

        object ReadReference(JsonObject json, Type type)
        {
            if (json.ContainsKey("unknown"))
            {
                return Skip;
            }
            UnityEngine.Object found = null;
            string path = (string)json["go"];
            if (json.ContainsKey("asset"))
            {
                found = FindAsset((string)json["asset"], (string)json["type"]);
                if (found is GameObject root && path != null)
                {
                    found = PrefabIndex(root).Find(path);
                }
            }
            else
            {
                found = scene.Find(path);
            }
            if (found is GameObject go && json.ContainsKey("comp"))
            {
                Type componentType = FindType((string)json["comp"]);
                found = componentType == null ? null : FindComponent(go, componentType, (int)json["idx"]);
            }
            if (found == null)
            {
                return null;
            }
            if (type.IsInstanceOfType(found))
            {
                return found;
            }
            if (type == typeof(GameObject) && found is Component c)
            {
                return c.gameObject;
            }
            if (typeof(Component).IsAssignableFrom(type) && found is GameObject g)
            {
                return g.GetComponent(type);
            }
            return null;
        }

        /// <summary>The last registered asset of that name and type (a scene built again registers its prefabs again).</summary>
        public static UnityEngine.Object FindAsset(string name, string typeName)
        {
            UnityEngine.Object found = null;
            foreach (UnityEngine.Object asset in Engine.Assets)
            {
                if (asset != null && asset.name == name && asset.GetType().FullName == typeName
                    && !(asset is GameObject go && go.transform.parent != null))
                {
                    found = asset;
                }
            }
            return found;
        }
    }
}
