/*
 * A serializable tombstone record holding its owner's id, the level, a position and an
 * orientation. The owner Person is resolved lazily.
 */
using System;
using Assets.Code.Framework.Social;
using JsonFx.Json;
using ElvaRen.FFWD;
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	[Serializable]
	public class Tombstone
	{
	    public string Id;
		public string PersonId;

  		public string level;
  		public Vector3 position;
  		public Quaternion orientation;

        [JsonIgnore]
	    public Person Person
	    {
            get
            {
                // Looks the owner up by id, then by name, then falls back to the local identity. A
                // null result is retried on the next access.
                if (_person == null)
                {
                    _person = Person.GetPerson(PersonId) 
                    ?? Person.GetPersonByName(PersonId) 
                    ?? MonoSingleton<IdentityHandler>.Instance.Me;
                }
                return _person;
            }
            set
            {
                // The setter keeps PersonId in sync, storing an empty string when the value is
                // null.
                _person = value;
                if (_person != null)
                {
                    PersonId = _person.Id;
                }
                else {
                    PersonId = string.Empty;
                }
            }
	    }

		private Person _person = null;
	}
}
