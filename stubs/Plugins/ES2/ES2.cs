// Stands in for the ES2 save plug-in: a small working store, one JSON object per file (tag -> value) under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

namespace ES2Types { internal sealed class ES2TypesMarker { } }

public static class ES2
{
	static readonly JsonSerializerOptions Options = new JsonSerializerOptions {
		IncludeFields = true, IgnoreReadOnlyProperties = true, WriteIndented = true,
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };

	// "file.rw?tag=name" -> full file path and tag ("" when the path names the whole file).
	static void Split(string path, out string file, out string tag)
	{
		int q = path.IndexOf('?');
		string name = q < 0 ? path : path.Substring(0, q);
		tag = "";
		if (q >= 0)
			foreach (string p in path.Substring(q + 1).Split('&'))
				if (p.StartsWith("tag=")) tag = p.Substring(4);
		file = Path.IsPathRooted(name) ? name : Path.Combine(Application.persistentDataPath, name);
	}

	static JsonObject Read(string file) =>
		File.Exists(file) ? (JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? new JsonObject()) : null;

	static void Write(string file, JsonObject data)
	{
		string dir = Path.GetDirectoryName(file);
		if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
		File.WriteAllText(file, data.ToJsonString(Options));
	}

	public static void Save<T>(T value, string path)
	{
		Split(path, out string file, out string tag);
		JsonObject data = Read(file) ?? new JsonObject();
		// Every call rereads and rewrites the whole file as JSON, whereas the real Easy Save 2
		// writes its own binary format.
		data[tag] = JsonSerializer.SerializeToNode(value, Options);
		Write(file, data);
	}

	public static void Save<K, V>(Dictionary<K, V> value, string path) => Save<Dictionary<K, V>>(value, path);

	public static T Load<T>(string path)
	{
		Split(path, out string file, out string tag);
		JsonObject data = Read(file) ?? throw new FileNotFoundException("ES2: no file " + file, file);
		if (!data.TryGetPropertyValue(tag, out JsonNode node)) throw new KeyNotFoundException("ES2: tag '" + tag + "' not found in " + file);
		return node == null ? default(T) : node.Deserialize<T>(Options);
	}

	public static Dictionary<K, V> LoadDictionary<K, V>(string path) => Load<Dictionary<K, V>>(path);

	public static bool Exists(string path)
	{
		Split(path, out string file, out string tag);
		if (tag == "") return File.Exists(file);
		JsonObject data = Read(file);
		return data != null && data.ContainsKey(tag);
	}

	public static void Delete(string path)
	{
		Split(path, out string file, out string tag);
		if (tag == "") { if (File.Exists(file)) File.Delete(file); return; }
		JsonObject data = Read(file);
		if (data != null && data.Remove(tag)) Write(file, data);
	}
}
