using UnityEngine;

namespace ElvaRen.Framework
{
	/// <summary>
	/// Root of a group of objects that receive entity messages together (GameObject.Send/Register).
	/// The group is mapped when one of its objects first registers, and unmapped when the root is
	/// destroyed.
	/// </summary>
	public class MessageEntity : MonoBehaviour
	{
		void OnDestroy()
		{
			MessageSystem.UnRegisterSignalEntity(this);
		}
	}
}
