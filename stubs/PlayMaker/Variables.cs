// Stand-in for PlayMaker's FSM variables (Hutong Games): each keeps a Value; FsmVariables holds an FSM's
// named variables. A Get* call adds the named variable when the FSM has none yet (the FSM graphs that would
// declare them are assets that don't exist), a Find* call does not.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		public string Name { get; set; } = "";

		internal NamedVariable Copy()
		{
			return (NamedVariable)MemberwiseClone();
		}
	}

	public abstract class FsmValue<T> : NamedVariable
	{
		public T Value { get; set; }
	}

	public class FsmBool : FsmValue<bool>
	{
		public static implicit operator FsmBool(bool value)
		{
			return new FsmBool { Value = value };
		}
	}

	public class FsmInt : FsmValue<int>
	{
	}

	public class FsmFloat : FsmValue<float>
	{
	}

	public class FsmString : FsmValue<string>
	{
		public FsmString()
		{
			Value = "";
		}

		public static implicit operator FsmString(string value)
		{
			return new FsmString { Value = value };
		}
	}

	public class FsmGameObject : FsmValue<GameObject>
	{
	}

	public class FsmObject : FsmValue<Object>
	{
	}

	public class FsmTexture : FsmValue<Texture>
	{
	}

	public class FsmEnum : FsmValue<Enum>
	{
	}

	public class FsmVariables
	{
		readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

		public FsmObject GetFsmObject(string name)
		{
			return Get<FsmObject>(name);
		}

		public FsmGameObject GetFsmGameObject(string name)
		{
			return Get<FsmGameObject>(name);
		}

		public FsmObject FindFsmObject(string name)
		{
			NamedVariable variable;
			return variables.TryGetValue(name, out variable) ? variable as FsmObject : null;
		}

		internal Dictionary<NamedVariable, NamedVariable> CopyTo(FsmVariables target)
		{
			Dictionary<NamedVariable, NamedVariable> map = new Dictionary<NamedVariable, NamedVariable>();
			foreach (KeyValuePair<string, NamedVariable> pair in variables) target.variables[pair.Key] = map[pair.Value] = pair.Value.Copy();
			return map;
		}

		T Get<T>(string name) where T : NamedVariable, new()
		{
			NamedVariable variable;
			if (!variables.TryGetValue(name, out variable))
			{
				variables[name] = variable = new T { Name = name };
			}
			return variable as T;
		}
	}
}
