// Replacement for Easy Save 2 (ES2): each save is a file named as given in
// Application.persistentDataPath; strings are stored as they are, other data as JSON.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class ES2
{
	private static string PathOf(string name) { return Path.Combine(Application.persistentDataPath, name); }

	public static void Save<T>(T data, string name)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(PathOf(name), data is string ? data as string : JsonConvert.SerializeObject(data));
	}

	public static T Load<T>(string name)
	{
		string text = File.ReadAllText(PathOf(name));
		return typeof(T) == typeof(string) ? (T)(object)text : JsonConvert.DeserializeObject<T>(text);
	}

	public static Dictionary<K, V> LoadDictionary<K, V>(string name) { return Load<Dictionary<K, V>>(name); }

	public static bool Exists(string name) { return File.Exists(PathOf(name)); }

	public static void Delete(string name) { File.Delete(PathOf(name)); }
}
