/*
 * Delegates that convert an input value into another, in public generic and internal untyped
 * forms.
 */
namespace LitJson {
	public delegate TValue ImporterFunc<TJson,TValue>(TJson input);
	internal delegate object ImporterFunc(object input);
}
