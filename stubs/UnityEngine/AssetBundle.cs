// Stand-in for the Unity engine (not the real engine): an asset bundle is one prefab text file; its root is the main asset.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		GameObject root;

		AssetBundle(GameObject root, string name)
		{
			this.root = root;
			m_Name = name;
		}

		public Object mainAsset { get { return root; } }

		// Null (with an error logged) when the file is missing; a malformed file throws naming file and line.
		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			return new AssetBundle(PrefabLoader.Load(File.ReadAllText(path, Encoding.UTF8), path), Path.GetFileNameWithoutExtension(path));
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null || binary.Length == 0) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
			return new AssetBundle(PrefabLoader.Load(Encoding.UTF8.GetString(binary), "<bundle in memory>"), "Memory");
		}

		// The root or the first object in it with that name.
		public Object LoadAsset(string name)
		{
			if (root == null) return null;
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
				if (t.name == name) return t.gameObject;
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name) as T; }

		// With true, the objects loaded from the bundle go too (instances made from them stay).
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && root != null)
				foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
				{
					t.gameObject.destroyed = true;
					foreach (Component c in t.gameObject.components) c.destroyed = true;
				}
			root = null;
		}
	}
}
