// Stand-in for the Unity engine's Resources and assets: files under Resources/ beside the program. A
// ScriptableObject is a text file of `field: value` lines (the first, `script: Type`); a prefab lists one
// object a line, `path: Component, Component` (`.` is the root); a .spriteatlas lists sprite names; .txt is
// a TextAsset; .mesh and .wav are empty placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Mesh : Object { }
    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public static class Resources
    {
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var dir = Path.GetDirectoryName(Path.Combine(root, path));
            var name = Path.GetFileName(path);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
            // Each load reads the file anew, so loading one path twice gives two separate objects,
            // whereas Unity returns the same loaded asset.
            var asset = file == null ? null : Read(file);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(Read).Where(type.IsInstanceOfType).ToArray();
        }

        static Object Read(string file)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            var lines = File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l => l.Split(':', 2)).ToList();
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".asset":
                    asset = (Object)Activator.CreateInstance(FindType(lines[0][1].Trim()));
                    foreach (var l in lines.Skip(1))
                    {
                        var f = asset.GetType().GetField(l[0].Trim());
                        f.SetValue(asset, Convert.ChangeType(l[1].Trim(), f.FieldType));
                    }
                    break;
                case ".prefab":
                    var go = new GameObject(name, false, true);
                    foreach (var l in lines)
                    {
                        var t = go.transform;
                        if (l[0].Trim() != ".")
                            foreach (var part in l[0].Trim().Split('/'))
                                t = t.Find(part) ?? NewChild(t, part);
                        foreach (var c in l[1].Split(',').Select(s => s.Trim()).Where(s => s != "")) t.gameObject.AddComponent(FindType(c));
                    }
                    return go;
                case ".spriteatlas":
                    asset = new U2D.SpriteAtlas { sprites = File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l => l.Trim()).ToList() };
                    break;
                case ".txt":
                    asset = new TextAsset { text = File.ReadAllText(file) };
                    break;
                case ".mesh":
                    asset = new Mesh();
                    break;
                default:
                    asset = new AudioClip();
                    break;
            }
            asset.name = name;
            return asset;
        }

        static Transform NewChild(Transform parent, string name)
        {
            var child = new GameObject(name, false, true).transform;
            child.SetParent(parent, false);
            return child;
        }

        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Stubs"))
            .Append(typeof(Object).Assembly).SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Object).IsAssignableFrom(t));
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal List<string> sprites;
        public Sprite GetSprite(string name) => sprites.Contains(name) ? new Sprite { name = name } : null;
    }
}
