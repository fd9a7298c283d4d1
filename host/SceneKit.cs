// What the host's scene table builds scenes with. A scene's objects are made inactive, get their components and the
// inspector values the scripts cannot run without, and are woken together at the end (as a loaded scene is).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
	static readonly List<GameObject> made = new List<GameObject>();
	static readonly HashSet<GameObject> startInactive = new HashSet<GameObject>();

	/// <summary>A scene object (inactive until the scene is complete), optionally tagged and under a parent.</summary>
	public static GameObject Obj(string name, string tag = null, GameObject parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.SetParent(parent.transform, false);
		made.Add(go);
		return go;
	}

	/// <summary>Leaves a scene object inactive when the scene wakes (as the designer left it).</summary>
	public static GameObject Inactive(GameObject go) { startInactive.Add(go); return go; }

	/// <summary>The scene's "Main Camera", tagged MainCamera, with Camera and AudioListener.</summary>
	public static GameObject MainCamera()
	{
		GameObject cam = Obj("Main Camera", "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.transform.position = new Vector3(0, 1, -10);
		return cam;
	}

	/// <summary>Adds a script with its inspector defaults (as Unity's serializer leaves them), then the given values.</summary>
	public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
	{
		T c = go.AddComponent<T>();
		FillInspectorDefaults(c);
		setup?.Invoke(c);
		return c;
	}

	/// <summary>Called by the table after a scene's builder: wakes its objects in the order they were made.</summary>
	public static void Wake()
	{
		foreach (GameObject go in made.ToList())
			if (go && !startInactive.Contains(go)) go.SetActive(true);
		made.Clear();
		startInactive.Clear();
	}

	/// <summary>Serialized fields as Unity leaves them: strings "", lists and serializable classes made, GUIStyles made,
	/// and asset references (art, sound, skins, fonts, materials) that a designer set given blank placeholders.</summary>
	public static void FillInspectorDefaults(object target)
	{
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
				if (f.GetValue(target) != null) continue;
				object value = Blank(f.FieldType, f.Name, target);
				if (value != null) f.SetValue(target, value);
			}
	}

	static object Blank(Type type, string name, object owner)
	{
		if (type == typeof(string)) return "";
		if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
		if (type == typeof(AudioClip)) { AudioClip clip = AudioClip.Create(name, 44100, 1, 44100, false); return clip; }
		if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
		if (type == typeof(GUISkin)) { var skin = ScriptableObject.CreateInstance<GUISkin>(); skin.name = name; return skin; }
		if (type == typeof(GUIStyle)) return new GUIStyle();
		if (type == typeof(Font)) return new Font(name);
		if (type == typeof(TextAsset)) return new TextAsset("") { name = name };
		if (type == typeof(Sprite)) { var tex = new Texture2D(1, 1); return Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)); }
		if (type.IsArray && type.GetArrayRank() == 1) return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
		if (type.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetCustomAttribute<SerializableAttribute>() != null
			&& type.GetConstructor(Type.EmptyTypes) != null && type != owner.GetType())
		{
			object inner = Activator.CreateInstance(type);
			FillInspectorDefaults(inner);
			return inner;
		}
		return null;
	}
}
