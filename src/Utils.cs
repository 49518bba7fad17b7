using System.Reflection;

public static class Utils {

	/// <summary>
	/// Calls the named method of the target's type, found with the given flags, and returns what it
	/// returns; with no name, no target or no such method it returns null.
	/// </summary>
	public static object InvokeToTarget( string function, object target, object[] args, BindingFlags flags )
	{
		if ( function == null || target == null ) {
			return null;
		}
		MethodInfo method = target.GetType().GetMethod( function, flags );
		if ( method == null ) {
			return null;
		}
		return method.Invoke( target, args );
	}
}
