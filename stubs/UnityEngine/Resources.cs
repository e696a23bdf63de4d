// Stand-in for the Unity engine's Resources: objects registered under a path by the host or a test,
// files of the game's Resources/ folder, and blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	// A file of the Resources/ folder, loaded as text (not used by the scripts themselves).
	internal sealed class TextAsset : Object
	{
		internal string text;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> sPlaceholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] sArtTypes = { "Texture2D", "Texture", "AudioClip", "PhysicMaterial", "Material", "Shader", "Font", "UIFont", "UIAtlas" };

		static string Clean(string path) { return path.Replace('\\', '/').Trim('/'); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = Clean(path);
			if (registered.TryGetValue(path, out Object found) && Fits(found, systemTypeInstance)) return AsType(found, systemTypeInstance);
			string file = FindFile(path);
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
			// For the art types listed, a path that is neither registered nor a file gives a blank
			// object named after the path's last part, cached per type and path; Unity's
			// Resources.Load gives null for a missing resource.
			if (!sArtTypes.Contains(systemTypeInstance.Name)) return null;
			string key = systemTypeInstance.Name + ":" + path;
			if (!sPlaceholders.TryGetValue(key, out Object blank) || blank == null)
			{
				blank = typeof(Component).IsAssignableFrom(systemTypeInstance)
					? EngineHost.NewPrefab(path.Substring(path.LastIndexOf('/') + 1)).AddComponent(systemTypeInstance)
					: (Object)Activator.CreateInstance(systemTypeInstance, true);
				blank.name = path.Substring(path.LastIndexOf('/') + 1);
				sPlaceholders[key] = blank;
			}
			return blank;
		}

		static bool Fits(Object o, Type type)
		{
			return type.IsInstanceOfType(o) || (o is GameObject go && typeof(Component).IsAssignableFrom(type) && go.GetComponent(type) != null);
		}
		static Object AsType(Object o, Type type) { return type.IsInstanceOfType(o) ? o : ((GameObject)o).GetComponent(type); }

		static string FindFile(string path)
		{
			string folder = EngineHost.ResourcesFolder;
			if (!Directory.Exists(folder)) return null;
			string full = Path.Combine(folder, path);
			if (File.Exists(full)) return full;
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = Clean(path);
			// Only registered objects are listed here, never files of the Resources folder nor
			// placeholders; Unity's LoadAll returns the assets stored under that path.
			var list = registered.Where(p => (p.Key + "/").StartsWith(path + "/", StringComparison.OrdinalIgnoreCase) && Fits(p.Value, systemTypeInstance))
				.Select(p => AsType(p.Value, systemTypeInstance)).ToList();
			return ToArray(list, systemTypeInstance);
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var p in sPlaceholders.Where(p => p.Value == (object)assetToUnload).ToArray()) sPlaceholders.Remove(p.Key);
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
			foreach (Object o in registered.Values.Concat(sPlaceholders.Values))
				if (o && Fits(o, type) && !list.Contains(AsType(o, type))) list.Add(AsType(o, type));
			return ToArray(list, type);
		}

		static Object[] ToArray(List<Object> list, Type type)
		{
			Array arr = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Object[])arr;
		}
	}
}
