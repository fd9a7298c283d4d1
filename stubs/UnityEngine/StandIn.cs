// Part of the engine stand-in (UnityEngine): the player loop that the host drives (not a Unity class).
// One call of Frame() is one frame: input, Start, FixedUpdate + physics, Update, Invoke, coroutines, LateUpdate, OnGUI,
// end-of-frame coroutines, destruction and scene loads. Game time advances a fixed step a frame, so runs repeat exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class StandIn
	{
		/// <summary>
		/// Game time moves by this fixed step every frame, whatever real time a frame takes; Unity
		/// advances it by the measured frame time, so runs here repeat exactly.
		/// </summary>
		public const float FrameStep = 1f / 30f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> behaviours = new List<Component>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static PendingLoad pendingLoad;
		static GameObject mouseDownTarget;
		static GameObject mouseUpTarget;
		static Vector2? pendingPick;

		class InvokeEntry { public MonoBehaviour owner; public string method; public float due; public float rate; }
		class PendingLoad { public string name; public bool additive; public AsyncOperation operation; public PendingLoad before; }

		/// <summary>Every log line (Debug.Log, scene loads, OpenURL, ...); the host prints them as they come.</summary>
		public static readonly List<string> LogLines = new List<string>();
		public static Action<string> Output = Console.WriteLine;
		public static bool QuitRequested { get; internal set; }
		public static string CurrentScene { get; internal set; } = "";
		public static int CurrentSceneIndex { get; internal set; }
		public static bool IsLoading { get { return pendingLoad != null; } }

		static string resourcesRoot;
		/// <summary>The project's Resources folder: setting GAME_RESOURCES, else the nearest folder named Resources beside src/ above the program.</summary>
		public static string ResourcesRoot
		{
			get
			{
				if (resourcesRoot != null) return resourcesRoot;
				string fromSetting = Environment.GetEnvironmentVariable("GAME_RESOURCES");
				if (!string.IsNullOrEmpty(fromSetting)) return resourcesRoot = fromSetting;
				for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
					if (Directory.Exists(Path.Combine(dir.FullName, "Resources")) && Directory.Exists(Path.Combine(dir.FullName, "src")))
						return resourcesRoot = Path.Combine(dir.FullName, "Resources");
				return resourcesRoot = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
			}
			set { resourcesRoot = value; }
		}

		public static void Write(string line)
		{
			LogLines.Add(line);
			Output?.Invoke(line);
		}

		// ---- scenes ----
		public static void RegisterScene(string name, Action build)
		{
			if (!sceneBuilders.ContainsKey(name)) sceneOrder.Add(name);
			sceneBuilders[name] = build;
		}
		public static IList<string> SceneNames { get { return sceneOrder; } }

		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			if (name == null || !sceneBuilders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			pendingLoad = new PendingLoad { name = name, additive = additive, operation = new AsyncOperation(),
				before = additive && pendingLoad != null && pendingLoad.additive ? pendingLoad : null }; // additive loads of one frame all happen
			return pendingLoad.operation;
		}
		internal static AsyncOperation RequestLoad(int index, bool additive)
		{
			return RequestLoad(index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : "#" + index, additive);
		}

		/// <summary>Loads a scene at once (the host's first scene, the host's `scene` command).</summary>
		public static void LoadScene(string name)
		{
			if (RequestLoad(name, false) != null) PerformLoad();
		}

		static void PerformLoad()
		{
			PendingLoad load = pendingLoad;
			pendingLoad = null;
			if (load.before != null) { pendingLoad = load.before; PerformLoad(); }
			if (!load.additive)
				foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.destroyed).ToList())
					DestroyNow(go);
			if (!load.additive) { CurrentScene = load.name; CurrentSceneIndex = sceneOrder.IndexOf(load.name); }
			Write("[scene] " + (load.additive ? "added " : "loaded ") + load.name);
			sceneBuilders[load.name]();
			load.operation.done = true;
			int index = sceneOrder.IndexOf(load.name);
			foreach (Component c in behaviours.ToList())
				if (IsLive(c)) CallMethod(c, "OnLevelWasLoaded", index, false);
		}

		// ---- objects and life cycle ----
		internal static IEnumerable<GameObject> AllObjects { get { return objects.Where(g => !g.destroyed).ToList(); } }

		internal static void Register(GameObject go) { objects.Add(go); }

		static bool IsLive(Component c)
		{
			return !c.destroyed && c.gameObject != null && !c.gameObject.destroyed && !c.gameObject.isTemplate && c.gameObject.activeInHierarchy;
		}
		static bool IsRunning(Component c) { return IsLive(c) && (!(c is Behaviour b) || b.enabled); }

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isTemplate) return;
			if (c is MonoBehaviour) behaviours.Add(c);
			if (c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			if (awoken.Add(c)) CallMethod(c, "Awake", null, false);
			if (IsRunning(c)) CallMethod(c, "OnEnable", null, false);
		}

		internal static void Activated(GameObject go) { foreach (Component c in go.components.ToList()) if (!c.destroyed) Wake(c); }

		internal static void Deactivated(GameObject go)
		{
			foreach (Component c in go.components.ToList())
			{
				if (!(c is MonoBehaviour mb)) continue;
				if (awoken.Contains(c) && mb.enabled) CallMethod(c, "OnDisable", null, false);
				StopCoroutines(mb, x => true);
			}
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			if (!(b is MonoBehaviour) || !awoken.Contains(b)) return;
			CallMethod(b, enabled ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
				go.transform.parent?.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour mb)
			{
				if (active && awoken.Contains(c) && mb.enabled) CallMethod(c, "OnDisable", null, false);
				if (awoken.Contains(c)) CallMethod(c, "OnDestroy", null, false);
				StopCoroutines(mb, x => true);
				invokes.RemoveAll(i => i.owner == mb);
				behaviours.Remove(c);
				awoken.Remove(c);
				started.Remove(c);
			}
			c.destroyed = true;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject || original is Component)
			{
				GameObject source = original as GameObject ?? ((Component)original).gameObject;
				var map = new Dictionary<Object, Object>();
				GameObject copy = CopyHierarchy(source, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				copy.name = source.name + "(Clone)";
				if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				foreach (GameObject g in copy.Descendants().ToList()) { g.isTemplate = false; Register(g); }
				foreach (GameObject g in copy.Descendants().ToList())
					foreach (Component c in g.components.ToList())
					{
						if (c is MonoBehaviour) behaviours.Add(c);
						if (g.activeInHierarchy) Wake(c);
					}
				return original is GameObject ? copy : map[original];
			}
			// Other objects get a shallow field-for-field copy, so a list or array inside stays
			// shared with the original; Unity's Instantiate copies such objects through
			// serialization instead.
			var clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			clone.name = original.name + "(Clone)";
			return clone;
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer, isStatic = source.isStatic };
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			if (source.transform is RectTransform rt)
			{
				var crt = (RectTransform)copy.AddComponent(typeof(RectTransform));
				crt.anchorMin = rt.anchorMin; crt.anchorMax = rt.anchorMax; crt.pivot = rt.pivot; crt.sizeDelta = rt.sizeDelta;
			}
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.Attach(copy);
				copy.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform.children)
				CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		// As Unity's serializer does: a clone gets its own copy of a list or array (references into the copied hierarchy
		// pointed at the copies), and a serialized list left null becomes an empty one.
		static object OwnCopy(FieldInfo f, object value, Dictionary<Object, Object> map)
		{
			Type t = f.FieldType;
			bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
			if (value == null)
				return list && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) ? Activator.CreateInstance(t) : null;
			if (!(value is Array) && !list) return value;
			IList copy = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(t, value);
			for (int i = 0; i < copy.Count; i++)
				if (copy[i] is Object o && !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped)) copy[i] = mapped;
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(from);
					if (value is Object o && !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped)) value = mapped;
					f.SetValue(to, OwnCopy(f, value, map));
				}
		}

		// ---- messages ----
		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methodCache.TryGetValue(key, out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(b => b.GetBaseDefinition() == m.GetBaseDefinition())));
			return methodCache[key] = list.ToArray();
		}

		/// <summary>Calls a message method of a component (any access); returns its result, or null when it has none.</summary>
		internal static object CallMethod(Component target, string name, object arg, bool logErrors)
		{
			MethodInfo[] candidates = Methods(target.GetType(), name);
			if (candidates.Length == 0) return null;
			MethodInfo m = candidates.FirstOrDefault(x => x.GetParameters().Length == 1 && arg != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
				?? candidates.FirstOrDefault(x => x.GetParameters().Length == 0)
				?? candidates[0];
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg ?? DefaultOf(m.GetParameters()[0].ParameterType) };
			if (args != null && args[0] != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0]))
				args[0] = Convert.ChangeType(args[0], m.GetParameters()[0].ParameterType);
			object result;
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			if (result is IEnumerator routine && target is MonoBehaviour mb && (name == "Start" || name == "OnLevelWasLoaded" || name.StartsWith("OnMouse") || name.StartsWith("OnTrigger") || name.StartsWith("OnCollision")))
				return StartCoroutine(mb, routine, name);
			return result;
		}

		static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		internal static bool Message(GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour && !c.destroyed && Methods(c.GetType(), name).Length > 0)
				{
					received = true;
					CallMethod(c, name, arg, true);
				}
			return received;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { c.finished = true; coroutines.Remove(c); }
		}

		static void Advance(Coroutine c)
		{
			while (!c.finished)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.finished) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingFor = y;
				c.endOfFrame = y is WaitForEndOfFrame;
				c.yieldedAt = Time.frameCount;
				c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
		}

		static void Finish(Coroutine c) { c.finished = true; coroutines.Remove(c); }

		static bool Ready(Coroutine c)
		{
			if (c.finished || !IsLive(c.owner)) return false;
			if (c.yieldedAt >= Time.frameCount) return false;
			switch (c.waitingFor)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case Coroutine other: return other.finished;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				default: return true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (c.endOfFrame == endOfFrame && (endOfFrame ? !c.finished && IsLive(c.owner) : Ready(c)))
					Advance(c);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + delay, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == owner && (method == null || i.method == method)); }

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.Where(i => Time.time >= i.due).OrderBy(i => i.due).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
				if (IsLive(i.owner)) CallMethod(i.owner, i.method, null, true);
			}
		}

		// ---- the frame ----
		static void CallAll(string name)
		{
			foreach (Component c in behaviours.ToList())
				if (IsRunning(c) && started.Contains(c)) CallMethod(c, name, null, true);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var todo = behaviours.Where(c => IsRunning(c) && !started.Contains(c)).ToList();
				if (todo.Count == 0) return;
				foreach (Component c in todo)
					if (IsRunning(c) && started.Add(c)) CallMethod(c, "Start", null, true); // a behaviour disabled by an earlier Start starts when enabled
			}
		}

		public static void Frame()
		{
			Time.Advance(FrameStep);
			StandInInput.BeginFrame();
			MouseEvents();
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				StandInPhysics.Step(Time.fixedDeltaTime);
			}
			CallAll("Update");
			RunInvokes();
			RunCoroutines(false);
			CallAll("LateUpdate");
			StandInGUI.BeginFrame();
			// Each running behaviour gets one OnGUI call a frame, ordered by the GUI.depth it left
			// on its previous call, highest first, so lower depths draw on top; Unity calls OnGUI
			// once per GUI event, several times a frame.
			foreach (Component c in behaviours.Where(IsRunning).OrderByDescending(GuiDepth).ToList())
				if (IsRunning(c)) { StandInGUI.BeginOnGUI(); GUI.depth = 0; CallMethod(c, "OnGUI", null, true); guiDepths[c] = GUI.depth; }
			StandInGUI.EndFrame();
			RunCoroutines(true);
			StandInInput.EndFrame();
			// Destroys that are due run at the very end of the frame, after end-of-frame
			// coroutines, whereas Unity finishes them before rendering.
			foreach (var pair in pendingDestroy.Where(p => p.Value <= Time.time).ToList())
			{
				pendingDestroy.Remove(pair);
				if (!pair.Key.destroyed) DestroyNow(pair.Key);
			}
			if (pendingLoad != null) PerformLoad();
		}

		static readonly Dictionary<Component, int> guiDepths = new Dictionary<Component, int>();
		static int GuiDepth(Component c) { return guiDepths.TryGetValue(c, out int d) ? d : 0; }

		public static void Frames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Frame(); }
		public static void Wait(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end && !QuitRequested) Frame();
		}

		// ---- input from the host ----
		/// <summary>A tap at a GUI point (y down): GUI controls, Input (mouse and touch) and OnMouseDown/Up of the object hit.</summary>
		public static void Tap(float x, float y)
		{
			StandInGUI.Tap(new Vector2(x, y));
			StandInInput.Press(0, new Vector2(x, Screen.height - y));
			pendingPick = new Vector2(x, Screen.height - y);
		}

		/// <summary>A drag through GUI points (y down), a frame a point: OnMouseDown on the object under the first, OnMouseOver on
		/// the object under each point and OnMouseDrag on the first while the button is held, then OnMouseUp on the first object,
		/// as Unity sends them.</summary>
		public static void Drag(params Vector2[] guiPoints)
		{
			GameObject down = null;
			StandInInput.Hold(true);
			for (int i = 0; i < guiPoints.Length; i++)
			{
				StandInInput.MousePosition = new Vector2(guiPoints[i].x, Screen.height - guiPoints[i].y);
				GameObject over = StandInPhysics.PickObject(StandInInput.MousePosition);
				if (over) Message(over, "OnMouseOver", null);
				if (i == 0 && over) { down = over; Message(down, "OnMouseDown", null); }
				else if (down) Message(down, "OnMouseDrag", null);
				Frame();
			}
			if (down) Message(down, "OnMouseUp", null);
			StandInInput.Hold(false);
			Frame();
		}

		/// <summary>Touches an object by name: OnMouseDown this frame, OnMouseUp and OnMouseUpAsButton the next.</summary>
		public static bool Touch(string objectName)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null) return false;
			Camera cam = Camera.main;
			if (cam != null)
			{
				Vector3 p = cam.WorldToScreenPoint(go.transform.position);
				StandInInput.Press(0, new Vector2(p.x, p.y));
			}
			mouseDownTarget = go;
			return true;
		}

		static void MouseEvents()
		{
			if (mouseUpTarget != null)
			{
				GameObject up = mouseUpTarget;
				mouseUpTarget = null;
				if (up) { Message(up, "OnMouseUp", null); Message(up, "OnMouseUpAsButton", null); }
			}
			if (pendingPick.HasValue)
			{
				mouseDownTarget = StandInPhysics.PickObject(pendingPick.Value);
				pendingPick = null;
			}
			if (mouseDownTarget != null)
			{
				GameObject down = mouseDownTarget;
				mouseDownTarget = null;
				if (down) { Message(down, "OnMouseOver", null); Message(down, "OnMouseDown", null); mouseUpTarget = down; }
			}
		}

		/// <summary>Ends the run as a player does: OnApplicationQuit, then PlayerPrefs written.</summary>
		public static void Quit()
		{
			foreach (Component c in behaviours.ToList()) if (IsLive(c)) CallMethod(c, "OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}

		/// <summary>Drops every object, coroutine, Invoke and pending load, and starts game time and Random as a new player process
		/// does (a fresh start for the next run in one process).</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); awoken.Clear(); started.Clear(); coroutines.Clear(); invokes.Clear();
			pendingDestroy.Clear(); pendingLoad = null; mouseDownTarget = mouseUpTarget = null; pendingPick = null;
			QuitRequested = false; CurrentScene = "";
			Time.Restart();
			// A fixed seed makes every run draw the same numbers; a Unity player seeds Random
			// differently at each start.
			Random.seed = 0;
			Resources.Forget();
		}
	}
}
