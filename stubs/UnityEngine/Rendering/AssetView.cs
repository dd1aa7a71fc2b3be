// Stand-in for Unity's engine (UnityEngine.dll): reads the JSON view files that stand for asset bundles and
// Resources assets (format in the README) and builds their assets: blank art placeholders and prefab templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;

namespace UnityEngine
{
    internal class AssetView
    {
        // Prefab roots built from views: kept inactive so no script on them runs; Instantiate's clones of them
        // are active unless the view marks the root "active": false.
        static readonly HashSet<GameObject> templates = new HashSet<GameObject>();

        readonly List<Dictionary<string, object>> entries;
        readonly Dictionary<Dictionary<string, object>, Object> built = new Dictionary<Dictionary<string, object>, Object>();
        internal readonly Dictionary<string, object> root;

        AssetView(Dictionary<string, object> root)
        {
            this.root = root;
            entries = List(root, "assets").Cast<Dictionary<string, object>>().ToList();
        }

        internal static bool IsTemplate(GameObject go)
        {
            return templates.Contains(go);
        }

        internal static AssetView Read(string text)
        {
            try
            {
                var root = new JavaScriptSerializer().DeserializeObject(text) as Dictionary<string, object>;
                return root != null ? new AssetView(root) : null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        internal static object[] List(Dictionary<string, object> d, string key)
        {
            object v;
            return d != null && d.TryGetValue(key, out v) && v is object[] ? (object[])v : new object[0];
        }

        static string Str(Dictionary<string, object> d, string key)
        {
            object v;
            return d.TryGetValue(key, out v) ? v as string : null;
        }

        internal IEnumerable<string> Names { get { return entries.Select(e => Str(e, "name")); } }

        static string Bare(string name)
        {
            return Path.GetFileNameWithoutExtension(name ?? "").ToLowerInvariant();
        }

        // Unity finds an asset by its full path in the bundle or by its file name, any case.
        Dictionary<string, object> Find(string name)
        {
            return entries.Find(e => string.Equals(Str(e, "name"), name, StringComparison.OrdinalIgnoreCase))
                ?? entries.Find(e => Bare(Str(e, "name")) == Bare(name));
        }

        internal bool Contains(string name)
        {
            return Find(name) != null;
        }

        internal Object Load(string name, Type type)
        {
            var e = Find(name);
            return e != null ? As(Build(e), type) : null;
        }

        internal Object[] LoadAll(Type type)
        {
            return entries.Select(e => As(Build(e), type)).Where(o => o != null).ToArray();
        }

        // A sprite's view entry also stands for its texture, as an imported image holds both.
        static Object As(Object o, Type type)
        {
            if (o is Sprite && !type.IsInstanceOfType(o) && type.IsAssignableFrom(typeof(Texture2D)))
                return ((Sprite)o).texture;
            return type.IsInstanceOfType(o) ? o : null;
        }

        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            Type found;
            if (name == null)
                return null;
            if (!typesByName.TryGetValue(name, out found) || found == null)
                typesByName[name] = found = SearchType(name);
            return found;
        }

        // An assembly-qualified name loads its assembly; else a full name first; a short name only among engine
        // objects, so "Text" is the UI Text.
        static Type SearchType(string name)
        {
            if (name.Contains(","))
                return Type.GetType(name, false);
            return SearchLoaded(name) ?? (LoadProgramAssemblies() ? SearchLoaded(name) : null);
        }

        // As in a player, every script assembly beside the program can hold a view's component types.
        static bool LoadProgramAssemblies()
        {
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            bool any = false;
            foreach (var dll in System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                if (loaded.Contains(System.IO.Path.GetFileNameWithoutExtension(dll)))
                    continue;
                try { Assembly.LoadFrom(dll); any = true; }
                catch (Exception) { }
            }
            return any;
        }

        static Type SearchLoaded(string name)
        {
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(asm =>
            {
                try { return asm.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); }
            }).ToArray();
            return all.FirstOrDefault(x => x.FullName == name)
                ?? all.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x));
        }

        Object Build(Dictionary<string, object> e)
        {
            Object o;
            // An asset destroyed since (as EngineLoop.Reset destroys every object) is built again, as Unity reloads it.
            if (built.TryGetValue(e, out o) && o != null)
                return o;
            string name = Str(e, "name"), typeName = Str(e, "type") ?? "GameObject";
            var type = FindType(typeName);
            int w = e.ContainsKey("width") ? Convert.ToInt32(e["width"]) : 2, h = e.ContainsKey("height") ? Convert.ToInt32(e["height"]) : 2;
            if (type == typeof(GameObject))
                o = BuildPrefab(e);
            else if (type == typeof(Texture2D) || type == typeof(Texture))
                o = new Texture2D(w, h);
            else if (type == typeof(Sprite))
                o = Sprite.Create(new Texture2D(w, h) { name = Bare(name) }, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Shader))
                o = Shader.Find(Str(e, "shader") ?? name);
            else if (type == typeof(Material))
                o = new Material(Shader.Find(Str(e, "shader") ?? "Standard"));
            else if (type != null && typeof(Object).IsAssignableFrom(type))
                o = (Object)Activator.CreateInstance(type, true);
            if (o == null)
                return null;
            if (!(o is GameObject) && !(o is Shader))
                o.name = Path.GetFileNameWithoutExtension(name);
            built[e] = o;
            foreach (var p in List(e, "properties"))
                (o as Shader)?.properties.Add((string)p);
            object values;
            if (o is Material && e.TryGetValue("properties", out values) && values is Dictionary<string, object>)
                foreach (var kv in (Dictionary<string, object>)values)
                    ((Material)o).values[kv.Key] = kv.Value is object[] ? Value(kv.Value, typeof(Color), null) : kv.Value is string ? (object)Load((string)kv.Value, typeof(Texture)) : Value(kv.Value, typeof(float), null);
            if (!(o is GameObject))
                SetFields(o, e, null);
            return o;
        }

        GameObject BuildPrefab(Dictionary<string, object> e)
        {
            var nodes = new List<KeyValuePair<Dictionary<string, object>, GameObject>>();
            var go = BuildNode(e, null, nodes);
            // References inside the prefab need every object built first.
            foreach (var n in nodes)
                foreach (Dictionary<string, object> c in List(n.Key, "components"))
                {
                    var type = FindType(Str(c, "type"));
                    if (type != null)
                    {
                        SetFields(n.Value.GetComponent(type), c, go);
                        AddCalls(n.Value.GetComponent(type), c, go);
                    }
                }
            return go;
        }

        GameObject BuildNode(Dictionary<string, object> e, GameObject parent, List<KeyValuePair<Dictionary<string, object>, GameObject>> nodes)
        {
            var go = new GameObject(Str(e, "name"));
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            else
            {
                // The template is inactive before its components come, so none of them wakes.
                if (!e.ContainsKey("active") || (bool)e["active"])
                    templates.Add(go);
                go.SetActive(false);
            }
            nodes.Add(new KeyValuePair<Dictionary<string, object>, GameObject>(e, go));
            foreach (Dictionary<string, object> c in List(e, "components"))
            {
                var type = FindType(Str(c, "type"));
                if (type == null)
                    Debug.LogError("View component type not found: " + Str(c, "type"));
                else if (go.GetComponent(type) == null)
                    go.AddComponent(type);
            }
            // A prefab's UI object is on the UI layer (5), where Unity's editor puts it.
            if (go.GetComponent<RectTransform>() != null)
                go.layer = 5;
            foreach (Dictionary<string, object> child in List(e, "children"))
                BuildNode(child, go, nodes);
            object active;
            if (parent != null && e.TryGetValue("active", out active) && !(bool)active)
                go.SetActive(false);
            return go;
        }

        // "calls": [{"event": name, "target": path, "method": name}], a prefab's persistent listeners: the
        // method of the GameObject at the path (from the prefab's root) is called with the event's argument
        // (a Toggle's onValueChanged -> SetActive shows the tab's bar).
        void AddCalls(Component component, Dictionary<string, object> c, GameObject prefab)
        {
            foreach (Dictionary<string, object> call in List(c, "calls"))
            {
                var ev = (UnityEngine.Events.UnityEventBase)component.GetType().GetField(Str(call, "event")).GetValue(component);
                ev.AddPersistentCall(prefab.transform.Find(Str(call, "target")).gameObject, Str(call, "method"));
            }
        }

        // "fields": {"name": value}, set on fields or settable properties (public or not) of the target.
        void SetFields(object target, Dictionary<string, object> e, GameObject prefab)
        {
            object fields;
            if (target == null || !e.TryGetValue("fields", out fields) || !(fields is Dictionary<string, object>))
                return;
            foreach (var kv in (Dictionary<string, object>)fields)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                for (var t = target.GetType(); t != null; t = t.BaseType)
                {
                    var f = t.GetField(kv.Key, all);
                    var p = f == null ? t.GetProperty(kv.Key, all) : null;
                    if (f != null)
                        f.SetValue(target, Value(kv.Value, f.FieldType, prefab));
                    else if (p != null && p.GetSetMethod(true) != null)
                        p.SetValue(target, Value(kv.Value, p.PropertyType, prefab), null);
                    else
                        continue;
                    break;
                }
            }
        }

        object Value(object v, Type type, GameObject prefab)
        {
            var d = v as Dictionary<string, object>;
            var list = v as object[];
            if (v == null || type.IsInstanceOfType(v))
                return v;
            if (d != null && d.ContainsKey("ref"))
            {
                var path = (string)d["ref"];
                var t = path == "" ? prefab.transform : prefab.transform.Find(path);
                if (t == null)
                    return null;
                var want = d.ContainsKey("type") ? FindType((string)d["type"]) : type;
                return want == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(want);
            }
            if (d != null && d.ContainsKey("asset"))
                return Load((string)d["asset"], type);
            if (d != null)
            {
                var o = Activator.CreateInstance(type, true);
                SetFields(o, new Dictionary<string, object> { { "fields", d } }, prefab);
                return o;
            }
            if (list != null && type.IsArray)
            {
                var a = Array.CreateInstance(type.GetElementType(), list.Length);
                for (int i = 0; i < list.Length; i++)
                    a.SetValue(Value(list[i], type.GetElementType(), prefab), i);
                return a;
            }
            if (list != null && typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    l.Add(Value(item, type.GetGenericArguments()[0], prefab));
                return l;
            }
            // Numbers for a struct (Vector3, Color, Rect...) go to its constructor taking that many floats.
            if (list != null)
                return Activator.CreateInstance(type, list.Select(n => (object)System.Convert.ToSingle(n)).ToArray());
            if (type.IsEnum)
                return v is string ? Enum.Parse(type, (string)v) : Enum.ToObject(type, v);
            return System.Convert.ChangeType(v, type);
        }
    }
}
