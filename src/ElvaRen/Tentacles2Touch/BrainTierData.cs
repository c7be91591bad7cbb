/*
 * Holds the pixel sizes that BrainTier uses to size a tier's background: the height per entry, the
 * minimum list height and the fixed header height.
 */
namespace ElvaRen.Tentacles2Touch
{
	public class BrainTierData : UnityEngine.ScriptableObject
	{
		[UnityEngine.SerializeField] private int _minHeight;
		[UnityEngine.SerializeField] private int _entryHeight;
		[UnityEngine.SerializeField] private int _tierHeight;

		public int EntryHeight 
		{
			get 
			{
				return _entryHeight;
			}
		}

		public int TierHeight
		{
			get
			{
				return _tierHeight;
			}
		}

		public int MinHeight
		{
			get 
			{
				return _minHeight;
			}
		}
	}
}
