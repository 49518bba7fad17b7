using UnityEngine;
using System.Reflection;

// menu object is attatched to objects that function as buttons. Upon
// being selected, an object can call a particular function either
// on itself or on another object.
public class MenuObject : MonoBehaviour {

	public GameObject target;
	public string function;
	public string message;
	public bool publicFunction;

	// called when the menu object is selected
	public void OnSelection(){
		// Only one visibility is searched: public when publicFunction is set, otherwise
		// non-public, always instance methods.
		BindingFlags bindingFlags = (publicFunction ? BindingFlags.Public : BindingFlags.NonPublic) | BindingFlags.Instance;
		// A null message calls the method with no arguments. Otherwise the message string is its
		// only argument.
		Utils.InvokeToTarget( function, target, 
		                     (message == null) ? null : new object[]{message},
		                     bindingFlags );
	}
}
