using UnityEngine;

public abstract class Manager : MonoBehaviour {
	protected static bool shuttingDown = false;

	protected static T GetInstance <T>( ref T instance ) where T : Manager
	{
		if ( instance == null ) {
			// A scene object with the type's name is reused first. Otherwise one is created under
			// a "Managers" parent.
			GameObject gameObject = GameObject.Find( typeof(T).ToString() );
			if ( gameObject == null ) {
				GameObject managerFolder = GameObject.Find("Managers");
				if ( managerFolder == null ){
					managerFolder = new GameObject("Managers");
				}
				
				gameObject = new GameObject( typeof(T).ToString() );
				gameObject.transform.parent = managerFolder.transform;
			}
			instance = gameObject.GetComponent<T>();
			
			if ( instance == null ){
				instance = gameObject.AddComponent<T>();
			}
			// Init runs whenever the static reference is filled, including again after the
			// previous component was destroyed.
			instance.Init();
		}
		return instance;
	}

	protected abstract void Init();

	protected virtual void OnDestroy(){
	}

	// The flag is static and shared by all managers: once the application quits, registration
	// calls return early, so no manager is made anew while objects are destroyed.
	private void OnApplicationQuit(){
		shuttingDown = true;
	}
}
