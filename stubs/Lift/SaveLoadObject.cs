// Stand-in for the Lift back-end library's local save containers: one file per key in the persistent data path.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using JsonFx.Json;

namespace Lift.Infrastructure
{
	/// <summary>
	/// Keyed, versioned containers, one file each in the persistent data path: the version, then
	/// the data. With autoCreate, writing to a missing container creates it.
	/// </summary>
	public class SaveLoadObject
	{
		private readonly bool autoCreate;

		public SaveLoadObject(bool autoCreate)
		{
			this.autoCreate = autoCreate;
		}

		private static string PathOf(string key)
		{
			return Path.Combine(Application.persistentDataPath, key + ".sav");
		}

		public bool Exists(string key)
		{
			return File.Exists(PathOf(key));
		}

		/// <summary>
		/// Creates an empty container; an existing one is kept. The size is only a first capacity,
		/// containers grow as needed.
		/// </summary>
		public SaveLoadResult Create(string key, int size)
		{
			if (!Exists(key))
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllBytes(PathOf(key), BitConverter.GetBytes(0u));
			}
			return SaveLoadResult.Ok;
		}

		public SaveLoadResult Delete(string key)
		{
			if (!Exists(key))
			{
				return SaveLoadResult.ErrorContainerDoesNotExist;
			}
			File.Delete(PathOf(key));
			return SaveLoadResult.Ok;
		}

		public SaveLoadResult Write(string key, uint version, byte[] data)
		{
			if (!Exists(key))
			{
				if (!autoCreate)
				{
					return SaveLoadResult.ErrorContainerDoesNotExist;
				}
				Create(key, data.Length);
			}
			byte[] file = new byte[4 + data.Length];
			BitConverter.GetBytes(version).CopyTo(file, 0);
			data.CopyTo(file, 4);
			File.WriteAllBytes(PathOf(key), file);
			return SaveLoadResult.Ok;
		}

		public SaveLoadResult Read(string key, out byte[] data, out uint version)
		{
			data = null;
			version = 0;
			if (!Exists(key))
			{
				return SaveLoadResult.ErrorContainerDoesNotExist;
			}
			byte[] file = File.ReadAllBytes(PathOf(key));
			if (file.Length < 4)
			{
				return SaveLoadResult.ErrorCorrupt;
			}
			version = BitConverter.ToUInt32(file, 0);
			data = new byte[file.Length - 4];
			Array.Copy(file, 4, data, 0, data.Length);
			return SaveLoadResult.Ok;
		}

		public SaveLoadResult WriteJsonObject<T>(string key, uint version, T obj)
		{
			byte[] bytes;
			return WriteJsonObject(key, version, obj, out bytes);
		}

		public SaveLoadResult WriteJsonObject<T>(string key, uint version, T obj, out byte[] bytes)
		{
			bytes = Encoding.UTF8.GetBytes(JsonWriter.Serialize(obj));
			return Write(key, version, bytes);
		}

		/// <summary>
		/// An empty container, or one that does not hold a T, reads as corrupt.
		/// </summary>
		public SaveLoadResult ReadJsonObject<T>(string key, out T obj, out uint version)
		{
			obj = default(T);
			byte[] data;
			SaveLoadResult result = Read(key, out data, out version);
			if (result != SaveLoadResult.Ok)
			{
				return result;
			}
			try
			{
				obj = JsonReader.Deserialize<T>(Encoding.UTF8.GetString(data));
			}
			catch (Exception)
			{
				return SaveLoadResult.ErrorCorrupt;
			}
			return obj == null ? SaveLoadResult.ErrorCorrupt : SaveLoadResult.Ok;
		}
	}
}
