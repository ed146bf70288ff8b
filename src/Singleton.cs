/*
 * Base component that gives each subclass T one static Instance. The instance is set by whichever
 * T last ran Awake, or created on demand by createInstance.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static volatile T _instance;
    public static T Instance
	{
        get { return _instance; }
    }

    static Singleton() { }
	
	virtual protected void initInstance()
	{
	}

	protected void Awake()
	{
		_instance = this as T;
		initInstance();
	}

	protected virtual void OnDestroy()
	{
	}

    public static void createInstance()
    {
        if (_instance == null)
        {
            var go = new GameObject(typeof(T).Name);
            _instance = Libs.attachComponent<T>(go);
        }
    }

    public static void destroyInstance()
    {
        if (_instance != null)
        {
            var go = Singleton<T>.Instance.gameObject;
            // Destroys the whole GameObject at once, not just this component, then clears the
            // reference.
            DestroyImmediate(go);
            _instance = null;
        }
    }
}
