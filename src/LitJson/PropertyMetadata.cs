#region Header
/**
 * PropertyMetadata.cs
 *   Stores information about an object's property (either a field or a
 *   property).
 **/
#endregion


using System;
using System.Reflection;


namespace LitJson
{
	/// <summary>
	/// IsField tells whether Info is a field or a property; Type is the member's value type.
	/// </summary>
	struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}
}
