// Stand-in for PlayMaker's action attributes (Hutong Games). PlayMaker's editor reads them; here they are plain
// markers.
using System;

namespace HutongGames.PlayMaker
{
	public enum UIHint
	{
		Variable,
		FsmGameObject,
		Enum,
	}

	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category)
		{
		}
	}

	public sealed class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint)
		{
		}
	}

	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	public sealed class ObjectTypeAttribute : Attribute
	{
		public ObjectTypeAttribute(Type objectType)
		{
		}
	}

	public sealed class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type0)
		{
		}
	}
}
