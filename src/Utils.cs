using UnityEngine;
using System.Reflection;

public static class Utils {

	/// <summary>
	/// Calls the named method, found with the given flags, on the target, or on the first component
	/// that has it when the target is a GameObject, and returns what it returns; with no name, no
	/// target or no such method it returns null.
	/// </summary>
	public static object InvokeToTarget( string function, object target, object[] args, BindingFlags flags )
	{
		if ( function == null || target == null ) {
			return null;
		}
		object[] candidates = (target is GameObject) ? ((GameObject)target).GetComponents<Component>() : new object[]{ target };
		foreach ( object candidate in candidates ) {
			MethodInfo method = candidate.GetType().GetMethod( function, flags );
			if ( method != null ) {
				return method.Invoke( candidate, args );
			}
		}
		return null;
	}
}
