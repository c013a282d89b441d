/*
 * Saves and loads data at paths the caller gives, objects through BinaryFormatter and strings as
 * plain text, each call opening and closing its own file.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Reads and writes the game's saved files in the platform's data folder.
/// </summary>
public class FileManager {

	public static string getPlatformPath()
	{
		return Application.persistentDataPath;
	}

	public static bool IsFileExists(string path)
	{
		return File.Exists(path);
	}

	public static void WriteToBinaryFile(string path, object data)
	{
		// File.Create replaces any file already at path, and the using block closes the stream
		// even when Serialize throws.
		using(FileStream stream = File.Create(path))
		{
			new BinaryFormatter().Serialize(stream, data);
		}
	}

	public static T ReadFromBinaryFile<T>(string path)
	{
		using(FileStream stream = File.OpenRead(path))
		{
			return (T)new BinaryFormatter().Deserialize(stream);
		}
	}

	public static void WriteToTextFile(string path, string text)
	{
		File.WriteAllText(path, text);
	}

	public static string ReadFromTextFile(string path)
	{
		return File.ReadAllText(path);
	}
}
