/*
 * Records one design pass on a section: which pass it was, who signed it, a comment and when. A
 * pass counts as done once a signee is set. Sign fills all three and stamps the current local
 * time.
 */
using System;
using UnityEngine;
using ElvaRen.Framework;
using System.Xml.Serialization;

namespace ElvaRen.LevelSections
{
	[Serializable]
	public class LevelSectionDesignPass
	{
        /// <summary>
        /// Lets serializers such as XmlSerializer create instances. pass then holds the enum's zero
        /// value.
        /// </summary>
        public LevelSectionDesignPass() { }

        public DesignPassType pass;

		public string _dateSigned;

		public DateTime dateSigned
		{
			get{
				if(string.IsNullOrEmpty(_dateSigned))
				{
					return DateTime.MinValue;
				}
				return DateTime.Parse(_dateSigned);
			}

			set
			{	
				_dateSigned = value.ToString();
			}
		}
		public string signee;
		public string comment;
		
		public LevelSectionDesignPass(DesignPassType pass)
		{
			this.pass = pass;
		}

		/// <summary>
		/// Only signee decides this, so signing with an empty name leaves the pass not done.
		/// </summary>
		public bool isDone { get { return !string.IsNullOrEmpty(signee); } }

		public void Sign(string signee, string comment)
		{
			this.signee = signee;
			this.comment = comment;
			this.dateSigned = DateTime.Now;
		}

		public override string ToString()
		{
			string displayString = null;
			// The date appears only when a signing date has been stored, and it is shown as the
			// raw stored string.
			if(!string.IsNullOrEmpty(_dateSigned))
			{
				displayString = this.pass.ToString() + " " + this._dateSigned + "\n" + this.signee + "\n" + this.comment;
			}
			else
			{
				displayString = this.pass.ToString() + "\n" + this.signee + "\n" + this.comment;
			}
			return displayString;
		}

	}
}
