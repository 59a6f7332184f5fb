using System;

namespace NorleRia.Dressup.Tags
{
	/// <summary>
	/// Holder of the categories of tags a clothing item carries.
	/// </summary>
	public class eTagCategory : TypeSafeEnum
	{
		public static readonly eTagCategory SUBTYPE = new eTagCategory();
		public static readonly eTagCategory HASHTAG = new eTagCategory();
		public static readonly eTagCategory IS_TRANSPARENT = new eTagCategory();

		public static implicit operator eTagCategory(string value)
		{
			return CastedImplicitOperator<eTagCategory>(value);
		}
	}
}
