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

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public readonly string Category;

		public ActionCategoryAttribute(string category)
		{
			Category = category;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public readonly UIHint Hint;

		public UIHintAttribute(UIHint hint)
		{
			Hint = hint;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ObjectTypeAttribute : Attribute
	{
		public readonly Type ObjectType;

		public ObjectTypeAttribute(Type objectType)
		{
			ObjectType = objectType;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public readonly Type Type0;

		public CheckForComponentAttribute(Type type0)
		{
			Type0 = type0;
		}
	}
}
