// Stand-in for UnityEngine.ScriptableObject: a plain data object; CreateInstance makes one and EngineLoop sends it
// Awake/OnEnable as the engine does.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(System.Type type)
		{
			var so = (ScriptableObject)System.Activator.CreateInstance(type, true);
			EngineLoop.FillSerialized(so);
			EngineLoop.Created(so);
			return so;
		}
	}
}
