using System;
using System.Collections;
using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Code.Framework.Social
{
	/// <summary>
	/// A player or friend as a social network knows them. Every person made is kept by id, so a
	/// saved id finds the same person again; the picture is loaded only when asked for.
	/// </summary>
	public class Person
	{
		private static readonly Dictionary<string, Person> people = new Dictionary<string, Person>();

		private readonly Dictionary<string, string> data;

		public string Id { get; private set; }
		public string Name { get; set; }
		public SocialAccount Network { get; private set; }

		/// <summary>
		/// For a person whose name and data arrive after it is made; every person here gets them
		/// when it is made.
		/// </summary>
		public event Action<Person> OnAllDataSet;

		public Person(string id, string name, SocialAccount network, Dictionary<string, string> data = null)
		{
			Id = id;
			Name = name;
			Network = network;
			this.data = data ?? new Dictionary<string, string>();
			people[id] = this;
		}

		public static Person GetPerson(string id)
		{
			Person person;
			people.TryGetValue(id ?? string.Empty, out person);
			return person;
		}

		public static Person GetPersonByName(string name)
		{
			foreach (Person person in people.Values)
			{
				if (person.Name == name)
				{
					return person;
				}
			}
			return null;
		}

		/// <summary>
		/// The player signed in to the platform's game service, which here is Google Play Games.
		/// </summary>
		public static Person CreateFromUnitySocialUser(ILocalUser user)
		{
			return GetPerson(user.id) ?? new Person(user.id, user.userName, SocialAccount.GooglePlayGames);
		}

		/// <summary>
		/// Data the network gave with the person ("token", "picture" ...), or null.
		/// </summary>
		public string GetData(string key)
		{
			string value;
			data.TryGetValue(key, out value);
			return value;
		}

		/// <summary>
		/// Hands the picture to the callback when it has loaded; a person of no network, or a failed
		/// load, gets the fallback.
		/// </summary>
		public void GetImageTexture(Action<Texture> callback, Texture fallback = null)
		{
			if (Network == SocialAccount.Facebook)
			{
				MonoSingleton<IdentityHandler>.Instance.StartCoroutine(LoadFBTexture(callback, fallback));
			}
			else if (Network == SocialAccount.GooglePlayGames)
			{
				MonoSingleton<IdentityHandler>.Instance.StartCoroutine(LoadGoogleTexture(callback, fallback));
			}
			else
			{
				callback(fallback);
			}
		}

		public IEnumerator LoadFBTexture(Action<Texture> callback, Texture fallback)
		{
			return LoadTexture("https://graph.facebook.com/" + Id + "/picture?type=square", callback, fallback);
		}

		public IEnumerator LoadGoogleTexture(Action<Texture> callback, Texture fallback)
		{
			return LoadTexture(GetData("picture"), callback, fallback);
		}

		private static IEnumerator LoadTexture(string url, Action<Texture> callback, Texture fallback)
		{
			if (string.IsNullOrEmpty(url))
			{
				callback(fallback);
				yield break;
			}
			WWW www = new WWW(url);
			yield return www;
			callback(string.IsNullOrEmpty(www.error) ? www.texture : fallback);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
