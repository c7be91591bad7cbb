// Stand-in for PlayMaker's action attributes (Hutong Games). PlayMaker's editor reads them; here they only
// keep their arguments.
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
		public readonly string Category;

		public ActionCategoryAttribute(string category)
		{
			Category = category;
		}
	}

	public sealed class UIHintAttribute : Attribute
	{
		public readonly UIHint Hint;

		public UIHintAttribute(UIHint hint)
		{
			Hint = hint;
		}
	}

	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	public sealed class ObjectTypeAttribute : Attribute
	{
		public readonly Type ObjectType;

		public ObjectTypeAttribute(Type objectType)
		{
			ObjectType = objectType;
		}
	}

	public sealed class CheckForComponentAttribute : Attribute
	{
		public readonly Type Type0;

		public CheckForComponentAttribute(Type type0)
		{
			Type0 = type0;
		}
	}
}
