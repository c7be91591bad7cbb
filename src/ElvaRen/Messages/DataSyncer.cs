/*
 * Applies values parsed from JSON onto Unity objects. Each DataSyncer asset loaded from Resources
 * holds a list of keys, each tied to an object. When a sync-data message arrives, each syncer
 * takes the section named after its asset and copies matching values onto those objects by
 * reflection. Static dictionaries hold the loaded syncers by asset name and a member cache per
 * type. LoadAllSyncers must run first, since it registers the handlers and fills the registry.
 * Loads and reads announce SyncDone, and a full run ends with SyncAllDone.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Reflection;
using JsonFx.Json;
using ElvaRen.Framework;
using ElvaRen.Messages;
using Object = UnityEngine.Object;

/// <summary>
/// Marks a member whose synced value replaces the whole object instead of being merged member by
/// member.
/// </summary>
[AttributeUsageAttribute(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
public class OverwriteObjectOnSyncAttribute : System.Attribute
{
	
}

public class DataSyncer : ScriptableObject
{
	[Serializable]
	public class SyncInfo : IComparable<SyncInfo>
	{
		public string Key;
		public Object ConnectedObject;
		public bool Active;

		/// <summary>
		/// A null other compares as smaller, so null entries sort first. Otherwise the order is by
		/// Key.
		/// </summary>
		public int CompareTo(SyncInfo other)
		{
			if(other == null)
				return 1;

			return Key.CompareTo(other.Key);
		}
	}

	public bool SyncInEditor;

	public List<SyncInfo> Data = new List<SyncInfo>();

	private Dictionary<string, int> _lookup = new Dictionary<string, int>();

	/// <summary>
	/// Keyed by asset name, so two syncer assets with the same name make Dictionary.Add throw.
	/// </summary>
	private static Dictionary<string, DataSyncer> _syncers = new Dictionary<string, DataSyncer>();

	private static Dictionary<string, Dictionary<string, MemberInfo>> _fieldCache = new Dictionary<string, Dictionary<string, MemberInfo>>();

	public static void LoadAllSyncers()
	{
		MessageSystem.Register<DataSyncMessages.NewSyncData>(SyncAll);
		MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.IdentityMessages.LiftLoginDone>(IdentityConnected);

		var o = Resources.LoadAll("Sync");

		for (int i = 0; i < o.Length; i++) 
		{
			var syncer = o[i] as DataSyncer;
			if(syncer != null)
			{
				_syncers.Add(syncer.name, syncer);
				// true marks this announcement as coming from the bundled data loaded here, not
				// from received data.
				MessageSystem.Send(new ElvaRen.Messages.DataSyncMessages.SyncDone(syncer, true));
			}
		}
	}

	private static void IdentityConnected(ElvaRen.Messages.Tentacles2Touch.IdentityMessages.LiftLoginDone signal)
	{
		// With online sync disabled, login alone ends the sync run.
		if(BuildVersionInfo.Get().DisableSyncItemsOnline)
			MessageSystem.Send(new DataSyncMessages.SyncAllDone());
	}

	private static void SyncAll(DataSyncMessages.NewSyncData message)
	{
		if(!BuildVersionInfo.Get().DisableSyncItemsOnline)
		{
			foreach (var syncer in _syncers) 
			{
				// In the editor, only syncers flagged SyncInEditor take part.
				if(Application.isEditor)
				{
					if(!syncer.Value.SyncInEditor)
						continue;
				}

				var data = message.GetData(syncer.Key);

				if(data != null)
					syncer.Value.ReadData(data);
			}
		}

		// Sent even when online sync is disabled or no syncer found its section.
		MessageSystem.Send(new DataSyncMessages.SyncAllDone());
	}

	public void SortByKey()
	{
		Data.Sort();
		// Sorting moves indices, so the cache is cleared to force a rebuild on the next access.
		_lookup.Clear();
	}

	private Dictionary<string, int> lookup
	{
		get
		{
			// A rebuild is triggered only by a count mismatch. ReadData removes keys from this
			// same dictionary, so the next read also rebuilds it.
			if(_lookup.Count != Data.Count)
			{
				_lookup.Clear();

				// Walks backwards so that RemoveAt never shifts an unvisited entry, which keeps
				// the last entry for each key. Worked example: keys A, B, A keep index 2 and
				// remove index 0, leaving B, A.
				for (int i = Data.Count - 1; i >= 0; i--) 
				{
					var key = Data[i].Key;

					if(_lookup.ContainsKey(key))
						Data.RemoveAt(i);
					else
						_lookup.Add(key, i);
				}

				// Indices stored during the backwards pass are stale after removals, so they are
				// reassigned. Continuing the example: B becomes 0 and A becomes 1.
				for (int i = 0; i < Data.Count; i++)
					_lookup[Data[i].Key] = i;
			}

			return _lookup;
		}
	}

	private void ReadData(Dictionary<string, object> data)
	{
		// lut is the cached dictionary itself, so removing keys below changes it.
		var lut = lookup;

		var i = 0;
		if (data.Count > 0)
		{
			foreach (var keyValuePair in data)
			{
				if(lut.ContainsKey(keyValuePair.Key))
				{
					// The key is removed once applied, so the updated count i counts distinct
					// matched keys.
					TransferValues(Data[lut[keyValuePair.Key]].ConnectedObject, keyValuePair.Value);
					lut.Remove(keyValuePair.Key);
					i++;
				}
			}
			Debug.Log(string.Format("Syncer {0} read {1} objects. Updated {2}.", name, data.Count, i));
		}
		else
		{
			Debug.Log(string.Format("Syncer {0}. No new data.", name));
		}

		// false marks this announcement as coming from received data.
		MessageSystem.Send(new ElvaRen.Messages.DataSyncMessages.SyncDone(this, false));
	}

	/// <summary>
	/// Merges a dictionary into destination by matching each key to a public property or field of
	/// the same name. Overwrite-marked members are replaced whole. Nested dictionaries recurse into
	/// the member's current value, and lists are updated element by element. Plain values go
	/// through GetValue. A non-dictionary value is only logged.
	/// </summary>
	private void TransferValues(object destination, object value)
	{
		var dict = value as Dictionary<string, object>;
		if (dict != null)
		{
			var fieldCache = GetFieldCache(destination.GetType());

			foreach (var keyValuePair in dict)
			{
				if (fieldCache.ContainsKey(keyValuePair.Key))
				{
					var member = fieldCache[keyValuePair.Key];
					var typeName = string.Empty ;
					try
					{
						var field = member as FieldInfo;
						if (field != null)
						{
							typeName = field.FieldType.FullName;

							if(field.IsDefined(typeof(OverwriteObjectOnSyncAttribute),true))
							{
								// Round-trips the value through JSON text to build a fresh
								// instance of the field's type.
								var s = JsonWriter.Serialize(keyValuePair.Value);
								var o = JsonReader.Deserialize(s, field.FieldType);
								field.SetValue(destination, o);
							}
							else if(keyValuePair.Value is Dictionary<string,object>)
							{
								// Updates the object already held by the field instead of
								// replacing it.
								TransferValues (field.GetValue(destination), keyValuePair.Value);
							}
							else if(keyValuePair.Value is IList)
							{
								TransferCollection(field.GetValue(destination) as IList, keyValuePair.Value as IList);
							}
							else
							{
								object val;
								var ok = GetValue(field.FieldType, keyValuePair.Value, out val);
								if (ok)
									field.SetValue(destination, val);
								else
									Debug.LogWarning(string.Format("Could not get value of field {0} in {1} of type {2}. Value to parse {3}", 
									                               keyValuePair.Key, destination.GetType(), typeName, keyValuePair.Value));
							}
						}
						else
						{
							var propertyInfo = member as PropertyInfo;
							// Properties without a setter are skipped with no log.
							if (propertyInfo != null && propertyInfo.CanWrite)
							{
								typeName = propertyInfo.PropertyType.FullName;

								if(member.IsDefined(typeof(OverwriteObjectOnSyncAttribute),true))
								{
									// Properties coerce the raw value directly instead of
									// round-tripping it through JSON text.
									propertyInfo.SetValue(destination, (JsonReader.CoerceType(propertyInfo.PropertyType,keyValuePair.Value)), null);
								}
								else if(keyValuePair.Value is Dictionary<string, object>)
								{
									TransferValues (propertyInfo.GetValue(destination, null), keyValuePair.Value);
								}
								else if(keyValuePair.Value is IList)
								{
									TransferCollection(propertyInfo.GetValue(destination, null) as IList, keyValuePair.Value as IList);
								}
								else
								{
									object val;
									var ok = GetValue(propertyInfo.PropertyType, keyValuePair.Value, out val);
									if (ok)
									{
										propertyInfo.SetValue(destination, val, null);
									}
									else
										Debug.LogWarning(string.Format("Could not get value of field {0} in {1} of type {2}. Value to parse {3}", 
										                               keyValuePair.Key, destination.GetType(), typeName, keyValuePair.Value));
								}
							}
						}
					}
					catch (Exception e)
					{
						Debug.LogError(string.Format("Could not set value of field {0} in {1} of type {2}. {3}", 
						                             keyValuePair.Key, destination.GetType(), typeName, e.Message));
					}

				}
				else
				{
					Debug.Log(string.Format ("Type {0} does not have a member {1}.", destination.GetType(), keyValuePair.Key));
				}
			}
		}
		else
		{
			Log.Error("Sync data is unknown "+ value);
		}
	}

	/// <summary>
	/// Touches only the indices both lists share, so neither list changes length. Worked example: a
	/// destination of 3 and incoming data of 5 update indices 0 to 2 and ignore the other two.
	/// </summary>
	private void TransferCollection(IList destinationCollection, IList valueCollection)
	{
		var count = Math.Min(destinationCollection.Count,valueCollection.Count);

		for (int i = 0; i < count; i++) 
		{
			var inValue = destinationCollection[i];
			var val = valueCollection[i];

			if( val is Dictionary<string,object>)
			{
				TransferValues(destinationCollection[i], valueCollection[i]);
			}
			else if(val is IList)
			{
				TransferCollection(inValue as IList, val as IList);
			}
			else
			{
				object newVal;
				// The conversion target is the runtime type of the element already stored.
				var ok = GetValue(inValue.GetType(), val, out newVal);
				if(ok)
				{
					destinationCollection[i] = newVal;
				}
				else
					Debug.LogWarning(string.Format("Could not get value for collection of type {0}. Value to parse {1}", inValue.GetType(), val));
			}

		}
	}

	/// <returns><c>true</c>, if value was converted, <c>false</c> otherwise.</returns>
	/// <param name="fieldType">Field type.</param>
	/// <param name="value">Value.</param>
	/// <param name="returnValue">Return value.</param>
	private bool GetValue(Type fieldType, object value, out object returnValue)
	{
		// null counts as a successful conversion to null.
		if (value == null)
		{
			returnValue = null;
			return true;
		}
		
		if (value.GetType() == fieldType)
		{
			returnValue = value;
			return true;
		}
		
		// Strings convert only to enums. Enum.Parse throws for a name that is not in the enum.
		if (value is string)
		{
			var s = value.ToString();
			if (fieldType.IsEnum)
			{
				returnValue = Enum.Parse(fieldType, s);
				return true;
			}

			returnValue = null;
			return false;
		}
		
		// Non-string values convert only to float. Worked example: a parsed integer 3 becomes 3f,
		// while any other mismatch returns false.
		if (fieldType == typeof (float))
		{
			returnValue = Convert.ToSingle(value);
			return true;
		}

		returnValue = null;
		return false;
	}

	/// <summary>
	/// Builds a map from name to member, with public properties first and then public fields, so a
	/// field that shares a property's name is logged and dropped. The map is cached by the type's
	/// full name and shared by all syncers.
	/// </summary>
	private Dictionary<string, MemberInfo> GetFieldCache(Type tp)
	{
		if (!_fieldCache.ContainsKey(tp.FullName))
		{
			var dict = new Dictionary<string, MemberInfo>();

			var propertyInfos = tp.GetProperties();
			foreach (var propertyInfo in propertyInfos)
			{
				if (dict.ContainsKey(propertyInfo.Name))
				{
					Debug.LogError(string.Format("Duplicate property key: " + propertyInfo.Name));
				}
				else
				{
					dict.Add(propertyInfo.Name, propertyInfo);
				}
			}

			var fieldInfos = tp.GetFields();
			foreach (var fieldInfo in fieldInfos)
			{
				if (dict.ContainsKey(fieldInfo.Name))
				{
					Debug.LogError(string.Format("Duplicate field key: " + fieldInfo.Name));
				}
				else
				{
					dict.Add(fieldInfo.Name, fieldInfo);
				}
			}
			_fieldCache.Add(tp.FullName, dict);
			return dict;
		}
		return _fieldCache[tp.FullName];
	}
}

namespace ElvaRen.Messages
{
	public partial struct DataSyncMessages
	{
		public struct NewSyncData : Framework.Message
		{
			/// <summary>
			/// Top-level keys are syncer asset names, and each value is that syncer's section.
			/// </summary>
			public readonly Dictionary<string, object> Data;

			public NewSyncData(string data)
			{
				Dictionary<string, object> o = null;
				try
				{
					// Malformed JSON, or a top level that is not an object, leaves an empty
					// dictionary instead of throwing.
					o = (Dictionary<string, object>)JsonReader.Deserialize(data);
				}
				catch 
				{
					o = new Dictionary<string, object>();
				}

				Data = o;
			}

			public Dictionary<string, object> GetData(string key)
			{
				// The cast throws if the section is not an object.
				if (Data != null && Data.ContainsKey(key))
					return (Dictionary<string, object>) Data[key];
				return null;
			}
		}

		public struct SyncDone : Framework.Message
		{
			public readonly DataSyncer Syncer;
			public readonly bool OfflineSync;

			public SyncDone(DataSyncer syncer, bool offlineSync)
			{
				Syncer = syncer;
				OfflineSync = offlineSync;
			}
		}
	}
}
