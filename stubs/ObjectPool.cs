// Stand-in for the object pool plug-in: a small working replacement. Recycle deactivates an object
// and keeps it for its prefab; Spawn reuses a kept one or instantiates the prefab.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static readonly Dictionary<Component, Stack<Component>> pooled = new Dictionary<Component, Stack<Component>>();
	static readonly Dictionary<Component, Component> prefabs = new Dictionary<Component, Component>();

	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
	{
		Stack<Component> kept;
		T obj = null;
		if (pooled.TryGetValue(prefab, out kept)) {
			// Objects destroyed by a scene load are passed over.
			while (obj == null && kept.Count > 0) obj = (T)kept.Pop();
		}
		if (obj == null) {
			obj = Object.Instantiate(prefab);
			prefabs[obj] = prefab;
		}
		obj.transform.position = position;
		obj.gameObject.SetActive(true);
		return obj;
	}

	public static void Recycle<T>(this T obj) where T : Component
	{
		obj.gameObject.SetActive(false);
		Component prefab;
		if (!prefabs.TryGetValue(obj, out prefab)) {
			Object.Destroy(obj.gameObject);
			return;
		}
		if (!pooled.ContainsKey(prefab)) pooled[prefab] = new Stack<Component>();
		pooled[prefab].Push(obj);
	}
}
