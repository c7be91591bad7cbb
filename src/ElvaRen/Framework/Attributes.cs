/*
 * Declares two marker attributes: one holding a category string, one carrying no data.
 */
namespace ElvaRen.Framework
{
	using System ;
	
	public class CategoryAttribute : Attribute
	{
		public CategoryAttribute(global::System.String category) { this.Category = category; }
		public readonly global::System.String Category;
	}
	
	public class HiddenAttribute : global::System.Attribute
	{
		public HiddenAttribute() { }
	}
}
