namespace Assets.Code.Tentacles2Touch.Core
{
	/// <summary>
	/// Scene objects that strip or bake themselves before a build.
	/// </summary>
	public interface IPreBuildOptimizable
	{
		void OnPreBuildOptimize();
	}
}
