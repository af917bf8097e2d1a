using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Small helpers that the scene builders share: objects, components and inspector fields.
static class B
{
	// A new GameObject under parent (null: a root), with tag and active state, and the components named.
	// A child of a UI object gets a RectTransform, as the editor gives it.
	public static GameObject Obj(string name, Transform parent = null, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			if (parent is RectTransform) go.AddComponent<RectTransform>();
			go.transform.SetParent(parent, false);
		}
		foreach (var t in components) go.AddComponent(t);
		return go;
	}

	public static GameObject Tagged(this GameObject go, string tag) { go.tag = tag; return go; }

	public static GameObject Off(this GameObject go) { go.SetActive(false); return go; }

	// A child with a Text component, the way a label is made in the editor.
	public static Text Label(string name, Transform parent, string text = "")
	{
		var t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static FieldInfo Field(object target, string field) =>
		target.GetType().GetField(field, Fields) ?? throw new MissingFieldException(target.GetType().Name, field);

	// Sets a field (public or private, as the editor's serializer does) on the component.
	public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

	// Reads a field (public or private) of the component.
	public static object Get(object target, string field) => Field(target, field).GetValue(target);
}
