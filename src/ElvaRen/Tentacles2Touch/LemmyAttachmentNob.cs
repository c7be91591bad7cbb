using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	/// <summary>
	/// When a lemmy tentacle latches onto a LemmyAttachmentNob it signals all Attachments on said Nob.
	/// (I know, it's not a button...just go with it.)
	/// </summary>
	public class LemmyAttachmentNob : MonoBehaviour 
	{
		public string attachmentNobID = string.Empty;

		public static Dictionary<string, LemmyAttachmentNob> nobs = new Dictionary<string, LemmyAttachmentNob>();

		/// <summary>
		/// IDs must be unique; a duplicate ID, including two empty ones, makes Add throw.
		/// </summary>
		void Awake()
		{
			nobs.Add(attachmentNobID, this);
		}

		void OnDestroy()
		{
			nobs.Remove(attachmentNobID);
		}
	}
}
