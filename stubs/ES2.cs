// Replacement for the Easy Save 2 plug-in, only the members the game calls: each key's value is
// kept as the bytes its ES2Type writes, all keys in one file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public abstract class ES2Type
{
	static Dictionary<Type, ES2Type> types = new Dictionary<Type, ES2Type>();

	public readonly Type type;
	public byte key;

	protected ES2Type(Type type)
	{
		this.type = type;
	}

	public abstract void Write(object data, ES2Writer writer);
	public abstract object Read(ES2Reader reader);

	/// <summary>The ES2Type made for this type, from this assembly or a loaded one built on it.</summary>
	internal static ES2Type For(Type type)
	{
		string stubs = typeof(ES2Type).Assembly.GetName().Name;
		if (!types.ContainsKey(type))
			types = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a.GetName().Name == stubs || a.GetReferencedAssemblies().Any(r => r.Name == stubs))
				.SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(ES2Type)) && !t.IsAbstract)
				.Select(t => (ES2Type)Activator.CreateInstance(t)).ToDictionary(t => t.type);
		return types[type];
	}
}

public class ES2Writer
{
	public readonly BinaryWriter writer;

	internal ES2Writer(Stream stream)
	{
		writer = new BinaryWriter(stream);
	}

	/// <summary>A count, then each element through the element type's ES2Type.</summary>
	public void Write<T>(T[] data)
	{
		ES2Type type = ES2Type.For(typeof(T));
		writer.Write(data.Length);
		foreach (T item in data)
			type.Write(item, this);
	}
}

public class ES2Reader
{
	public readonly BinaryReader reader;

	internal ES2Reader(Stream stream)
	{
		reader = new BinaryReader(stream);
	}

	public T[] ReadArray<T>(ES2Type type)
	{
		T[] data = new T[reader.ReadInt32()];
		for (int i = 0; i < data.Length; i++)
			data[i] = (T)type.Read(this);
		return data;
	}
}

public sealed class ES2_int : ES2Type
{
	public ES2_int() : base(typeof(int)) { }

	public override void Write(object data, ES2Writer writer) => writer.writer.Write((int)data);
	public override object Read(ES2Reader reader) => reader.reader.ReadInt32();
}

public sealed class ES2_float : ES2Type
{
	public ES2_float() : base(typeof(float)) { }

	public override void Write(object data, ES2Writer writer) => writer.writer.Write((float)data);
	public override object Read(ES2Reader reader) => reader.reader.ReadSingle();
}

public static class ES2
{
	static string path => Path.Combine(Application.persistentDataPath, "save.es2");

	public static void Save<T>(T data, string key) => Store(key, writer => ES2Type.For(typeof(T)).Write(data, writer));
	public static void Save<T>(T[] data, string key) => Store(key, writer => writer.Write(data));

	public static bool Exists(string key) => ReadFile().ContainsKey(key);

	public static T Load<T>(string key) => (T)ES2Type.For(typeof(T)).Read(Reader(key));
	public static T[] LoadArray<T>(string key) => Reader(key).ReadArray<T>(ES2Type.For(typeof(T)));

	static ES2Reader Reader(string key) => new ES2Reader(new MemoryStream(ReadFile()[key]));

	/// <summary>Replaces this key's bytes in the file and keeps the other keys.</summary>
	static void Store(string key, Action<ES2Writer> write)
	{
		MemoryStream value = new MemoryStream();
		ES2Writer valueWriter = new ES2Writer(value);
		write(valueWriter);
		valueWriter.writer.Flush();

		Dictionary<string, byte[]> file = ReadFile();
		file[key] = value.ToArray();
		Directory.CreateDirectory(Application.persistentDataPath);
		using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
		{
			writer.Write(file.Count);
			foreach (KeyValuePair<string, byte[]> entry in file)
			{
				writer.Write(entry.Key);
				writer.Write(entry.Value.Length);
				writer.Write(entry.Value);
			}
		}
	}

	static Dictionary<string, byte[]> ReadFile()
	{
		Dictionary<string, byte[]> file = new Dictionary<string, byte[]>();
		if (File.Exists(path))
			using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
				for (int count = reader.ReadInt32(); count > 0; count--)
					file[reader.ReadString()] = reader.ReadBytes(reader.ReadInt32());
		return file;
	}
}
