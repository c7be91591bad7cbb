/*
 * Property attribute that stores the enum type passed to its constructor.
 */
using UnityEngine ;

public class EnumIndexedArrayAttribute : PropertyAttribute
{
	public EnumIndexedArrayAttribute( System.Type enumType )
	{
		this.EnumType = enumType;
	}
	
	public System.Type EnumType { get; private set; }
}
