/*
 * Holds a reflected member, whether it is a field, and its type.
 */
using System;

namespace LitJson {
	internal struct PropertyMetadata {
		public System.Reflection.MemberInfo Info;
		public bool IsField;
		public Type Type;
	}
}
