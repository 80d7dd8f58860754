// Stands in for the ZSerializer package (third-party Unity save package): saves the persistent
// objects of the active scene (or of a level, the objects under a parent) to JSON files under
// Application.persistentDataPath and restores them.
//
// Files: scene_<buildIndex>.json (a scene's save), groups.json (scene group name -> build index of
// its last saved scene), levels/<escaped name>.json (named levels).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace ZSerializer
{
    public static class ZSerialize
    {
        /// <summary>Components being saved or loaded, by group and ZUID ("path|Type#index").</summary>
        public static Dictionary<int, Dictionary<string, Component>> idMap = new Dictionary<int, Dictionary<string, Component>>();
        public static int CurrentGroupID;

        static readonly Dictionary<Type, Type> serializerCache = new Dictionary<Type, Type>();
        static readonly JsonSerializerOptions Indented = new JsonSerializerOptions { WriteIndented = true };

        // ---- scenes ----

        public static Task SaveScene()
        {
            Scene scene = SceneManager.GetActiveScene();
            Send(Persistents(null), p => p.OnPreSave());
            JsonObject save = Capture(Engine.SceneRoots);
            save["scene"] = scene.name;
            save["buildIndex"] = scene.buildIndex;
            WriteJson(SceneFile(scene.buildIndex), save);
            SceneGroup group = ZSerializerSettings.Instance.GroupOf(scene.buildIndex);
            if (group != null)
            {
                Dictionary<string, int> groups = ReadGroups();
                groups[group.name] = scene.buildIndex;
                WriteGroups(groups);
            }
            Send(Persistents(null), p => p.OnPostSave());
            return Task.CompletedTask;
        }

        /// <summary>Restores the active scene from its save; does nothing when it has none.</summary>
        public static Task LoadScene()
        {
            JsonObject save = ReadJson(SceneFile(SceneManager.GetActiveScene().buildIndex));
            if (save != null)
            {
                Send(Persistents(null), p => p.OnPreLoad());
                HashSet<Object> doomed = Restore(save, Engine.SceneRoots);
                Send(Persistents(null).Where(p => !doomed.Contains(p) && !doomed.Contains(p.gameObject)), p => p.OnPostLoad());
            }
            return Task.CompletedTask;
        }

        /// <summary>Loads the group's last saved scene, or its first scene when none was saved.</summary>
        public static void LoadSceneGroup(string name, out string currentScene, LoadSceneMode mode)
        {
            SceneGroup group = ZSerializerSettings.Instance.GroupNamed(name);
            if (group == null || group.scenes.Count == 0)
            {
                Debug.LogError("ZSerializer: no scene group named " + name);
                currentScene = null;
                return;
            }
            int buildIndex = group.scenes[0];
            if (ReadGroups().TryGetValue(name, out int last) && group.scenes.Contains(last) && File.Exists(SceneFile(last)))
            {
                buildIndex = last;
            }
            currentScene = SceneName(buildIndex);
            SceneManager.LoadScene(buildIndex, mode);
        }

        public static void DeleteSaveFile(int buildIndex)
        {
            File.Delete(SceneFile(buildIndex));
            Dictionary<string, int> groups = ReadGroups();
            foreach (string group in groups.Where(g => g.Value == buildIndex).Select(g => g.Key).ToList())
            {
                groups.Remove(group);
            }
            WriteGroups(groups);
        }

        public static void DeleteAllSaveFiles()
        {
            foreach (string file in Directory.GetFiles(Folder, "scene_*.json"))
            {
                File.Delete(file);
            }
            File.Delete(GroupsFile);
            if (Directory.Exists(LevelFolder))
            {
                Directory.Delete(LevelFolder, true);
            }
        }

        // ---- levels ----

        public static void SaveLevel(string levelName, Transform parent)
        {
            Send(Persistents(parent), p => p.OnPreSave());
            JsonObject save = Capture(ZIndex.Children(parent.gameObject));
            save["level"] = levelName;
            Directory.CreateDirectory(LevelFolder);
            WriteJson(LevelFile(levelName), save);
            Send(Persistents(parent), p => p.OnPostSave());
        }

        public static void LoadLevel(string levelName, Transform parent)
        {
            JsonObject save = ReadJson(LevelFile(levelName));
            if (save == null)
            {
                Debug.LogWarning("ZSerializer: no level named " + levelName);
                return;
            }
            Send(Persistents(parent), p => p.OnPreLoad());
            HashSet<Object> doomed = Restore(save, ZIndex.Children(parent.gameObject));
            Send(Persistents(parent).Where(p => !doomed.Contains(p) && !doomed.Contains(p.gameObject)), p => p.OnPostLoad());
        }

        public static List<string> GetLevelNames()
        {
            if (!Directory.Exists(LevelFolder))
            {
                return new List<string>();
            }
            return Directory.GetFiles(LevelFolder, "*.json")
                .Select(f => Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(f)))
                .OrderBy(n => n, StringComparer.Ordinal)
                .ToList();
        }

        // ---- saving ----

        /// <summary>
        /// Every object under domain that holds a persistent component or is a prefab's clone, in
        /// hierarchy order (parents first): path, parent, name, active state, local transform,
        /// source prefab and the components' values.
        /// </summary>
        static JsonObject Capture(IEnumerable<GameObject> domain)
        {
            var index = new ZIndex(Engine.SceneRoots);
            var values = new ZValues(index);
            var ids = idMap[CurrentGroupID] = new Dictionary<string, Component>();
            var skipped = new HashSet<string>();
            var objects = new JsonArray();
            foreach (GameObject go in Walk(domain).Where(Saveable))
            {
                string path = index.PathOf[go];
                Transform t = go.transform;
                var components = new JsonArray();
                foreach (Component c in go.GetComponents<Component>())
                {
                    Type type = c == null ? null : c.GetType();
                    Type serializer = type == null ? null : SerializerFor(type);
                    bool persistent = c is PersistentMonoBehaviour;
                    if (type == null || c is Transform || (!persistent && (serializer == null || skipped.Contains(type.FullName))))
                    {
                        continue;
                    }
                    int number = ZValues.ComponentIndex(c);
                    string zuid = path + "|" + type.FullName + "#" + number;
                    ids[zuid] = c;
                    var entry = new JsonObject { ["type"] = type.FullName, ["index"] = number };
                    try
                    {
                        if (serializer != null)
                        {
                            object data = Activator.CreateInstance(serializer, zuid, path);
                            entry["serializer"] = serializer.FullName;
                            entry["values"] = values.WriteFields(data, SerializerFields(serializer));
                        }
                        else
                        {
                            entry["values"] = values.WriteFields(c, ZValues.SavedFields(type, typeof(PersistentMonoBehaviour)));
                        }
                    }
                    catch (Exception e)
                    {
                        e = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                        Debug.LogWarning("ZSerializer: " + type.Name + " on " + go.name + " not saved through its serializer: " + e.Message);
                        if (!persistent)
                        {
                            skipped.Add(type.FullName);
                            continue;
                        }
                        entry.Remove("serializer");
                        entry["values"] = values.WriteFields(c, ZValues.SavedFields(type, typeof(PersistentMonoBehaviour)));
                    }
                    components.Add(entry);
                }
                objects.Add(new JsonObject
                {
                    ["path"] = path,
                    ["parent"] = t.parent == null ? null : index.PathOf[t.parent.gameObject],
                    ["name"] = go.name,
                    ["active"] = go.activeSelf,
                    ["prefab"] = PrefabName(go),
                    ["position"] = values.Write(t.localPosition, 0),
                    ["rotation"] = values.Write(t.localRotation, 0),
                    ["scale"] = values.Write(t.localScale, 0),
                    ["components"] = components
                });
            }
            return new JsonObject { ["objects"] = objects, ["skipped"] = new JsonArray(skipped.Select(s => (JsonNode)s).ToArray()) };
        }

        // ---- loading ----

        /// <summary>
        /// Puts back the saved objects of domain: those found at their saved path are kept, the
        /// others are a spare object of the same name moved into place or a new clone of their
        /// prefab; saveable objects that the save lacks are destroyed. Then active state, local
        /// transforms and component values. Returns what was destroyed.
        /// </summary>
        static HashSet<Object> Restore(JsonObject save, IEnumerable<GameObject> domain)
        {
            var index = new ZIndex(Engine.SceneRoots);
            var values = new ZValues(index);
            var ids = idMap[CurrentGroupID] = new Dictionary<string, Component>();
            var skipped = new HashSet<string>(save["skipped"].AsArray().Select(n => (string)n));
            List<JsonObject> entries = save["objects"].AsArray().Select(n => n.AsObject()).ToList();
            List<GameObject> present = Walk(domain).Where(Saveable).ToList();
            var bound = new GameObject[entries.Count];
            var claimed = new HashSet<GameObject>();
            for (int i = 0; i < entries.Count; i++)
            {
                bound[i] = index.Find((string)entries[i]["path"]);
                if (bound[i] != null)
                {
                    claimed.Add(bound[i]);
                }
            }
            for (int i = 0; i < entries.Count; i++)
            {
                bound[i] = bound[i] ?? index.Find((string)entries[i]["path"]) ?? Remake(entries[i], index, present, claimed);
                if (bound[i] != null)
                {
                    claimed.Add(bound[i]);
                }
            }
            var doomed = new HashSet<Object>();
            foreach (GameObject go in present)
            {
                if (!claimed.Contains(go) && !Ancestors(go).Any(a => doomed.Contains(a.gameObject)))
                {
                    doomed.Add(go);
                    Object.Destroy(go);
                }
            }
            for (int i = 0; i < entries.Count; i++)
            {
                if (bound[i] == null)
                {
                    continue;
                }
                JsonObject entry = entries[i];
                Transform t = bound[i].transform;
                t.localPosition = (Vector3)values.Read(entry["position"], typeof(Vector3), 0);
                t.localRotation = (Quaternion)values.Read(entry["rotation"], typeof(Quaternion), 0);
                t.localScale = (Vector3)values.Read(entry["scale"], typeof(Vector3), 0);
                if (bound[i].activeSelf != (bool)entry["active"])
                {
                    bound[i].SetActive((bool)entry["active"]);
                }
            }
            for (int i = 0; i < entries.Count; i++)
            {
                if (bound[i] != null)
                {
                    RestoreComponents(bound[i], (string)entries[i]["path"], entries[i]["components"].AsArray(), values, ids, skipped, doomed);
                }
            }
            return doomed;
        }

        /// <summary>A saved object that the scene lacks: a spare object of that name moved under the saved parent, else its prefab's clone.</summary>
        static GameObject Remake(JsonObject entry, ZIndex index, List<GameObject> present, HashSet<GameObject> claimed)
        {
            string name = (string)entry["name"];
            string parentPath = (string)entry["parent"];
            GameObject parentObject = index.Find(parentPath);
            if (parentPath != null && parentObject == null)
            {
                Debug.LogWarning("ZSerializer: parent " + parentPath + " of saved " + name + " not found");
                return null;
            }
            Transform parent = parentObject == null ? null : parentObject.transform;
            GameObject go = present.FirstOrDefault(s => s != null && !claimed.Contains(s) && s.name == name
                && (parent == null || (s.transform != parent && !Ancestors(parentObject).Contains(s.transform))));
            if (go != null)
            {
                go.transform.SetParent(parent, false);
            }
            else if ((string)entry["prefab"] != null && ZValues.FindAsset((string)entry["prefab"], typeof(GameObject).FullName) is GameObject prefab)
            {
                go = parent == null ? Object.Instantiate(prefab) : Object.Instantiate(prefab, parent);
            }
            else
            {
                Debug.LogWarning("ZSerializer: saved object " + entry["path"] + " can't be made again (no prefab)");
                return null;
            }
            go.name = name;
            index.Add(go, (string)entry["path"]);
            return go;
        }

        static void RestoreComponents(GameObject go, string path, JsonArray saved, ZValues values, Dictionary<string, Component> ids, HashSet<string> skipped, HashSet<Object> doomed)
        {
            var kept = new HashSet<Component>();
            foreach (JsonObject entry in saved.Select(n => n.AsObject()))
            {
                Type type = ZValues.FindType((string)entry["type"]);
                if (type == null)
                {
                    Debug.LogWarning("ZSerializer: unknown component type " + entry["type"]);
                    continue;
                }
                int number = (int)entry["index"];
                Component c = ZValues.FindComponent(go, type, number) ?? go.AddComponent(type);
                kept.Add(c);
                ids[path + "|" + type.FullName + "#" + number] = c;
                Type serializer = ZValues.FindType((string)entry["serializer"]);
                try
                {
                    if (serializer != null)
                    {
                        var data = (Internal.ZSerializer)RuntimeHelpers.GetUninitializedObject(serializer);
                        List<FieldInfo> left = values.ReadFields(data, SerializerFields(serializer), entry["values"].AsObject());
                        if (left.Count > 0)
                        {
                            // Fields that could not be saved keep the component's current values.
                            object live = Activator.CreateInstance(serializer, path + "|" + type.FullName + "#" + number, path);
                            left.ForEach(f => f.SetValue(data, f.GetValue(live)));
                        }
                        data.RestoreValues(c);
                    }
                    else
                    {
                        values.ReadFields(c, ZValues.SavedFields(type, typeof(PersistentMonoBehaviour)), entry["values"].AsObject());
                    }
                }
                catch (Exception e)
                {
                    e = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    Debug.LogWarning("ZSerializer: " + type.Name + " on " + go.name + " not restored: " + e.Message);
                }
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                bool tracked = c is PersistentMonoBehaviour
                    || (c != null && !(c is Transform) && SerializerFor(c.GetType()) != null && !skipped.Contains(c.GetType().FullName));
                if (tracked && !kept.Contains(c))
                {
                    doomed.Add(c);
                    Object.Destroy(c);
                }
            }
        }

        // ---- helpers ----

        static bool Saveable(GameObject go)
        {
            return go.GetComponents<PersistentMonoBehaviour>().Any() || PrefabName(go) != null;
        }

        /// <summary>Name of the prefab that go is the clone root of, else null.</summary>
        static string PrefabName(GameObject go)
        {
            GameObject prefab = Engine.PrefabOf(go);
            Transform parent = go.transform.parent;
            if (prefab == null || prefab.transform.parent != null || (parent != null && Engine.PrefabOf(parent.gameObject) == prefab))
            {
                return null;
            }
            return prefab.name;
        }

        /// <summary>Objects under the given roots, inactive included, parents before children.</summary>
        static IEnumerable<GameObject> Walk(IEnumerable<GameObject> roots)
        {
            foreach (GameObject go in roots.ToList())
            {
                if (go == null)
                {
                    continue;
                }
                yield return go;
                foreach (GameObject child in Walk(ZIndex.Children(go)))
                {
                    yield return child;
                }
            }
        }

        static IEnumerable<Transform> Ancestors(GameObject go)
        {
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                yield return t;
            }
        }

        /// <summary>The persistent components of the scene (inactive included) or of parent's subtree.</summary>
        static List<PersistentMonoBehaviour> Persistents(Transform parent)
        {
            IEnumerable<PersistentMonoBehaviour> all = parent == null
                ? Engine.AllComponents<PersistentMonoBehaviour>(true)
                : parent.GetComponentsInChildren<PersistentMonoBehaviour>(true);
            return all.Where(p => p != null).ToList();
        }

        static void Send(IEnumerable<PersistentMonoBehaviour> targets, Action<PersistentMonoBehaviour> callback)
        {
            foreach (PersistentMonoBehaviour p in targets.ToList())
            {
                try
                {
                    callback(p);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }

        /// <summary>`<Type>ZSerializer` next to a game component, `ZSerializer.<Type>ZSerializer` for a Unity one.</summary>
        static Type SerializerFor(Type type)
        {
            lock (serializerCache)
            {
                if (!serializerCache.TryGetValue(type, out Type serializer))
                {
                    serializer = typeof(PersistentMonoBehaviour).IsAssignableFrom(type)
                        ? type.Assembly.GetType(type.FullName + "ZSerializer")
                        : typeof(Transform).IsAssignableFrom(type) ? null : ZValues.FindType("ZSerializer." + type.Name + "ZSerializer");
                    if (serializer != null && !typeof(Internal.ZSerializer).IsAssignableFrom(serializer))
                    {
                        serializer = null;
                    }
                    serializerCache[type] = serializer;
                }
                return serializer;
            }
        }

        static IEnumerable<FieldInfo> SerializerFields(Type serializer)
        {
            return serializer.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsNotSerialized && ZValues.CanSave(f.FieldType));
        }

        static string SceneName(int buildIndex)
        {
            return Engine.SceneName(buildIndex);
        }

        // ---- files ----

        static string Folder
        {
            get
            {
                string folder = Application.persistentDataPath;
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        static string SceneFile(int buildIndex)
        {
            return Path.Combine(Folder, "scene_" + buildIndex + ".json");
        }

        static string GroupsFile => Path.Combine(Folder, "groups.json");

        static string LevelFolder => Path.Combine(Folder, "levels");

        static string LevelFile(string levelName)
        {
            return Path.Combine(LevelFolder, Uri.EscapeDataString(levelName) + ".json");
        }

        static JsonObject ReadJson(string file)
        {
            return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file))?.AsObject() : null;
        }

        static void WriteJson(string file, JsonNode json)
        {
            File.WriteAllText(file, json.ToJsonString(Indented));
        }

        static Dictionary<string, int> ReadGroups()
        {
            return File.Exists(GroupsFile)
                ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(GroupsFile))
                : new Dictionary<string, int>();
        }

        static void WriteGroups(Dictionary<string, int> groups)
        {
            File.WriteAllText(GroupsFile, JsonSerializer.Serialize(groups, Indented));
        }
    }
}
