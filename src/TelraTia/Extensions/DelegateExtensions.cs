namespace TelraTia.Extensions
{
	using System;

	/// <summary>
	/// Extension methods that call a delegate only when it is not null, so optional callbacks can
	/// be passed as null.
	/// </summary>
	public static class DelegateExtensions
	{
		/// <summary>
		/// Safe to call method when no object to call on.
		/// </summary>
		/// <param name="action"></param>
		public static void SafeInvoke(this Action action)
		{
			if (action != null)
				action();
		}

		/// <summary>
		/// When the action is null, the value is ignored and nothing runs.
		/// </summary>
		public static void SafeInvoke<T>(this Action<T> action, T value)
		{
			if (action != null)
				action(value);
		}

		public static void SafeInvoke<T, U>(this Action<T, U> action, T obj1, U obj2)
		{
			if (action != null)
				action(obj1, obj2);
		}
	}
}
