using UnityEngine;

//===========
// SingletonBase
// Use this base class to automatically hook up the instance to this component.
// NOTE: You should set the component to the first thing to instantiate in the scene.
//===========
public abstract class SingletonBase<T> : MonoBehaviour where T : Object {
	//===========
	// Instance Data
	//===========
	private static T m_instance;

	public static T Instance
	{
		get { return m_instance; }
	}

	protected virtual void Awake()
	{
		m_instance = this as T;
	}
}
