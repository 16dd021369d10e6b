/*
 * Persists serializable objects with BinaryFormatter, either as Base64 text in PlayerPrefs under a
 * key or as a binary file under Application.persistentDataPath. Each load method returns
 * default_value when the key or file is absent and otherwise returns the deserialized object,
 * which the caller must cast to the saved type.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class Storage
{
	public static void Save(string key, object data)
	{
		using( MemoryStream stream = new MemoryStream() )
		{
			BinaryFormatter formatter = new BinaryFormatter();

			formatter.Serialize(stream, data);
			stream.Flush(); stream.Position = 0;
			// Base64 turns the serialized bytes into text because PlayerPrefs stores strings.
			PlayerPrefs.SetString(key, Convert.ToBase64String( stream.ToArray() ) );
		}
	}


	public static object Load(string key, object default_value = null)
	{
		if( PlayerPrefs.HasKey(key) )
		{
			byte[] buffer = Convert.FromBase64String( PlayerPrefs.GetString(key) );

			using( MemoryStream stream = new MemoryStream(buffer) )
			{
				BinaryFormatter formatter = new BinaryFormatter();
				stream.Seek(0, SeekOrigin.Begin);
				return formatter.Deserialize(stream);
			}
		}

		return default_value;
	}


	public static void SaveDocument(string filename, object data)
	{
		using( MemoryStream stream = new MemoryStream() )
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, data);

			stream.Flush(); stream.Position = 0;

			string path = string.Format("{0}/{1}", Application.persistentDataPath, filename);
			// FileMode.Create replaces any existing file with the same name.
			using( FileStream fs = new FileStream(path, FileMode.Create) )
			{
				byte[] buffer = stream.ToArray();

				fs.Seek(0, SeekOrigin.Begin);
				fs.Write(buffer, 0, buffer.Length);
				fs.Flush();

				fs.Position = 0;
			}
		}
	}


	public static object LoadDocument(string filename, object default_value = null)
	{
		string path = string.Format("{0}/{1}", Application.persistentDataPath, filename);
		if( File.Exists( path ) == true )
		{
			using( FileStream fs = new FileStream(path, FileMode.Open) )
			{
				BinaryFormatter formatter = new BinaryFormatter();
				fs.Seek(0, SeekOrigin.Begin);
				// Data that is not a BinaryFormatter stream makes Deserialize throw, and the
				// exception reaches the caller.
				return formatter.Deserialize(fs);
			}
		}

		return default_value;
	}
}
