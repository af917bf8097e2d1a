/*
 * Gives each component type T one shared instance: Instance finds an existing one or creates a
 * named GameObject holding it, and Awake keeps the first across scene loads and destroys later
 * duplicates.
 */
using UnityEngine;

public class GenericSingletonClass<T> : MonoBehaviour where T : Component{
	private static T instance;
	
	public static T Instance{
		get{
			if(instance == null){
				instance = (T) FindObjectOfType(typeof(T));
				if (instance == null){
					GameObject obj = new GameObject();
					obj.name = typeof(T).Name;
					instance = obj.AddComponent<T>();
				}
			}
			return instance;
		}
	}

	public virtual void Awake(){
		DontDestroyOnLoad(gameObject);
		if(instance == null){
			instance = this as T;
		}else{
			Destroy(gameObject);
		}
	}
}
