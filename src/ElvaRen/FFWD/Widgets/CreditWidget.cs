using UnityEngine;

namespace ElvaRen.FFWD.Widgets
{
	/// <summary>
	/// Template entry of the credits list.
	/// </summary>
	public class CreditWidget : MonoBehaviour
	{
	}
}
