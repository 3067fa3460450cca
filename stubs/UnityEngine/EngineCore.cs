// Unity engine stand-in: the engine core (object registry, messages by reflection, serialized-field placeholders, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineCore
	{
		const int MaxPlaceholderDepth = 7;
		const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject s_ConstructingFor;
		internal static int s_Suspend;       // > 0: no messages (a scene is being built, a copy is being made)
		internal static int s_AssetDepth;    // > 0: new GameObjects are prefab assets (in no scene)

		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();

		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> s_SerializedFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> s_CopiedFields = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// ---- registry ----

		internal static void RegisterGameObject(GameObject go)
		{
			go.m_Scene = s_AssetDepth > 0 ? null : SceneManagement.SceneManager.SceneForNewObject();
			s_GameObjects.Add(go);
		}

		internal static void AttachTransform(GameObject go, Type type)
		{
			GameObject prev = s_ConstructingFor;
			s_ConstructingFor = go;
			try
			{
				Transform t = type == typeof(RectTransform) ? new RectTransform() : new Transform();
				t.m_GameObject = go;
				Transform old = go.m_Transform;
				if (old != null)
				{
					Vector3 lp = old.m_LocalPosition;
					t.TakeOver(old);
					t.localPosition = lp;
					old.m_Destroyed = true;
					go.m_Components[go.m_Components.IndexOf(old)] = t;
				}
				else go.m_Components.Add(t);
				go.m_Transform = t;
			}
			finally { s_ConstructingFor = prev; }
		}

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (go.IsLive) yield return go;
		}

		internal static IEnumerable<Object> FindLive(Type type)
		{
			foreach (GameObject go in LiveGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject) || type == typeof(Object)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// the GameObject and all its descendants, parents first
		internal static List<GameObject> Hierarchy(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(root.m_Transform, list);
			return list;
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform c in t.m_Children) Collect(c, list);
		}

		// ---- components ----

		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			if (type == typeof(Transform)) return go.m_Transform;
			if (type == typeof(RectTransform))
			{
				if (!(go.m_Transform is RectTransform)) AttachTransform(go, typeof(RectTransform));
				return go.m_Transform;
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
			{
				Debug.LogWarning("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0, depth);

			Component c = Create(go, type);
			if (depth < MaxPlaceholderDepth) FillFields(c, c.GetType(), go, depth);
			if (c is MonoBehaviour mb) Refresh(mb);
			return c;
		}

		static Component Create(GameObject go, Type type)
		{
			GameObject prev = s_ConstructingFor;
			s_ConstructingFor = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { throw e.InnerException; }
			finally { s_ConstructingFor = prev; }
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
			return c;
		}

		// ---- serialized-field placeholders ----

		// the serialized fields of a type and its bases (below the engine's own), cached; copied: also
		// every field but a readonly one of a stand-in type, as Instantiate copies them
		static FieldInfo[] FieldsOf(Type type, Dictionary<Type, FieldInfo[]> cache, bool copied)
		{
			FieldInfo[] result;
			if (cache.TryGetValue(type, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
			{
				bool engineType = copied && t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro"));
				foreach (FieldInfo f in t.GetFields(AllInstance))
					if (engineType ? !f.IsLiteral && !f.IsInitOnly : IsSerialized(f)) list.Add(f);
			}
			result = list.ToArray();
			cache[type] = result;
			return result;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(ScriptableObject);
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static Type ListElement(Type t)
		{
			if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		static void FillFields(object target, Type type, GameObject go, int depth)
		{
			foreach (FieldInfo f in FieldsOf(type, s_SerializedFields, false))
			{
				if (f.GetValue(target) != null) continue;
				object v = Placeholder(f.FieldType, f.Name, go, depth);
				if (v != null) f.SetValue(target, v);
			}
		}

		static object Placeholder(Type ft, string name, GameObject go, int depth)
		{
			if (ft == typeof(string)) return "";
			if (typeof(Object).IsAssignableFrom(ft))
			{
				if (ft.IsAbstract || IsEngineBase(ft) && ft != typeof(Transform)) return null;
				if (ft == typeof(GameObject)) return PlaceholderChild(go, name);
				if (typeof(Component).IsAssignableFrom(ft))
				{
					Component owner = typeof(MonoBehaviour).IsAssignableFrom(ft) ? Owner(go, ft) : null;
					if (owner != null) return owner;
					GameObject child = PlaceholderChild(go, name);
					return AddComponent(child, ft, depth + 1);
				}
				return CreateAsset(ft, name);
			}
			Type el = ListElement(ft);
			if (el != null)
			{
				if (!IsSerializableType(el)) return null;
				if (ft.IsArray && el == typeof(Sprite))
				{
					// missing art: one blank frame
					Array frames = Array.CreateInstance(el, 1);
					frames.SetValue(CreateAsset(el, name), 0);
					return frames;
				}
				return ft.IsArray ? (object)Array.CreateInstance(el, 0) : Activator.CreateInstance(ft);
			}
			if (ft.IsClass && IsSerializableType(ft) && depth + 1 < MaxPlaceholderDepth && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object o = Activator.CreateInstance(ft, true);
				FillFields(o, ft, go, depth + 1);
				return o;
			}
			return null;
		}

		// a part's reference back to the behaviour that holds it, as a scene wires a view's part to its view
		static Component Owner(GameObject go, Type ft)
		{
			for (Transform t = go.m_Transform.parent; t != null; t = t.parent)
				foreach (Component c in t.gameObject.m_Components)
					if (ft.IsInstanceOfType(c)) return c;
			return null;
		}

		static GameObject PlaceholderChild(GameObject parent, string name)
		{
			GameObject child;
			s_AssetDepth++;
			try { child = new GameObject(name); }
			finally { s_AssetDepth--; }
			if (parent.m_Transform is RectTransform) AttachTransform(child, typeof(RectTransform));
			child.m_Transform.SetParent(parent.m_Transform, false);
			return child;
		}

		// a blank asset (Sprite, Material, ScriptableObject, ...)
		internal static Object CreateAsset(Type type, string name)
		{
			Object o;
			if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
			else
			{
				try { o = (Object)Activator.CreateInstance(type, true); }
				catch (MissingMethodException) { return null; }
			}
			o.name = name;
			return o;
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(AllInstance))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && (argCount < 0 || mi.GetParameters().Length == argCount)) { m = mi; break; }
			s_Methods[key] = m;
			return m;
		}

		// a Unity message: logged, not thrown, when it fails; an IEnumerator result runs as a coroutine
		internal static void Call(MonoBehaviour b, string message, object[] args = null)
		{
			MethodInfo m = FindMethod(b.GetType(), message, args == null ? 0 : args.Length);
			if (m == null) return;
			object r;
			try { r = m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, b); return; }
			// Any message that returns IEnumerator runs as a coroutine here; Unity allows that for
			// Start but not for Awake.
			if (r is IEnumerator e2 && !b.m_Destroyed) b.StartCoroutine(e2);
		}

		internal static void CallAssetMessage(Object o, string message)
		{
			MethodInfo m = FindMethod(o.GetType(), message, 0);
			if (m == null) return;
			try { m.Invoke(o, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, o); }
		}

		// a method by name, no argument or one (Invoke, StartCoroutine(string), SendMessage)
		internal static object CallByName(Component target, string methodName, object value)
		{
			MethodInfo m = FindMethod(target.GetType(), methodName, 1);
			if (m == null || value == null) m = FindMethod(target.GetType(), methodName, 0) ?? m;
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); return null; }
		}

		internal static void SendMessage(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
					if (FindMethod(c.GetType(), methodName, 1) == null && FindMethod(c.GetType(), methodName, 0) == null) continue;
					received = true;
					object r = CallByName(c, methodName, value);
					if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// brings a behaviour's Awake/OnEnable/OnDisable in line with its object's state
		internal static void Refresh(MonoBehaviour b)
		{
			if (s_Suspend > 0 || b.m_Destroyed) return;
			GameObject go = b.m_GameObject;
			bool active = go.IsLive && go.activeInHierarchy;
			if (active && !b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake");
				if (b.m_Destroyed) return;
				active = go.IsLive && go.activeInHierarchy;
			}
			bool on = active && b.m_Enabled;
			if (on && !b.m_On)
			{
				b.m_On = true;
				if (!b.m_Started) s_PendingStart.Add(b);
				Call(b, "OnEnable");
			}
			else if (!on && b.m_On)
			{
				b.m_On = false;
				Call(b, "OnDisable");
			}
			if (!active) CoroutineScheduler.StopAll(b);
		}

		internal static void RefreshObject(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) Refresh(mb);
		}

		internal static void RefreshHierarchy(GameObject go)
		{
			if (s_Suspend > 0) return;
			foreach (GameObject g in Hierarchy(go)) RefreshObject(g);
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void ProcessDestroys()
		{
			if (s_PendingDestroy.Count == 0) return;
			List<KeyValuePair<Object, float>> due = s_PendingDestroy.FindAll(p => p.Value <= Time.time);
			s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
		}

		internal static void Compact()
		{
			s_GameObjects.RemoveAll(g => g.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_PendingStart.RemoveAll(b => b.m_Destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> all = Hierarchy(go);
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_On) { mb.m_On = false; Call(mb, "OnDisable"); }
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
				Transform parent = go.m_Transform.m_Parent;
				if (parent != null) parent.m_Children.Remove(go.m_Transform);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components)
					{
						c.m_Destroyed = true;
						if (c is MonoBehaviour mb) { CoroutineScheduler.StopAll(mb); CoroutineScheduler.CancelInvoke(mb, null); }
					}
					g.m_Destroyed = true;
				}
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					if (mb.m_On) { mb.m_On = false; Call(mb, "OnDisable"); }
					if (mb.m_Awoken) Call(mb, "OnDestroy");
					CoroutineScheduler.StopAll(mb);
					CoroutineScheduler.CancelInvoke(mb, null);
				}
				comp.m_Destroyed = true;
				if (comp.m_GameObject != null) comp.m_GameObject.m_Components.Remove(comp);
				return;
			}
			obj.m_Destroyed = true;
		}

		internal static void MoveToDontDestroyOnLoad(GameObject go)
		{
			if (go.m_Transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			if (go.m_Scene == null) return;
			go.m_Scene = SceneManagement.SceneManager.DontDestroyScene;
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
			if (srcGo == null)
			{
				Object copy;
				if (original is Material mat) copy = new Material(mat);
				else
				{
					copy = original.ShallowCopy();
					copy.m_InstanceID = Object.NextId();
					CopyFieldsOf(original, copy, original.GetType(), new Dictionary<Object, Object>(), 0);
				}
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root;
			s_Suspend++;
			try
			{
				int saveAsset = s_AssetDepth;
				s_AssetDepth = 0;
				try { root = CopyObject(srcGo, null, map); }
				finally { s_AssetDepth = saveAsset; }
				root.name = srcGo.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> p in map)
					if (p.Key is Component sc) CopyFields(sc, (Component)p.Value, map);
				Transform rt = root.m_Transform, st = srcGo.m_Transform;
				if (parent != null)
				{
					rt.SetParent(parent, false);
					if (worldSpace && position == null)
					{
						rt.position = st.position;
						rt.rotation = st.rotation;
					}
				}
				else if (position == null && st.m_Parent != null)
				{
					rt.position = st.position;
					rt.rotation = st.rotation;
				}
				if (position != null) rt.position = position.Value;
				if (rotation != null) rt.rotation = rotation.Value;
			}
			finally { s_Suspend--; }
			RefreshHierarchy(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			map[src] = dst;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			if (src.m_Transform is RectTransform) AttachTransform(dst, typeof(RectTransform));
			Transform s = src.m_Transform, d = dst.m_Transform;
			map[s] = d;
			if (parent != null) d.SetParent(parent, false);
			d.m_LocalRotation = s.m_LocalRotation;
			d.m_LocalScale = s.m_LocalScale;
			d.m_LocalPosition = s.m_LocalPosition;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				map[c] = Create(dst, c.GetType());
			}
			foreach (Transform child in s.m_Children)
				if (!child.m_GameObject.m_Destroyed) CopyObject(child.m_GameObject, d, map);
			return dst;
		}

		static readonly object Keep = new object();

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			CopyFieldsOf(src, dst, src.GetType(), map, 0);
		}

		static void CopyFieldsOf(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in FieldsOf(type, s_CopiedFields, true))
			{
				object v = CloneValue(f.GetValue(src), map, depth);
				if (v != Keep) f.SetValue(dst, v);
			}
		}

		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate || depth > 5) return Keep;
			if (v is Array a && a.Rank == 1)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CloneValue(a.GetValue(i), map, depth + 1);
					copy.SetValue(e == Keep ? a.GetValue(i) : e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in src)
				{
					object e = CloneValue(item, map, depth + 1);
					copy.Add(e == Keep ? item : e);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				// a dictionary as Full Inspector serializes it (AudioController's clips)
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry entry in (IDictionary)v)
				{
					object e = CloneValue(entry.Value, map, depth + 1);
					copy[entry.Key] = e == Keep ? entry.Value : e;
				}
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType
				&& (t.Namespace == null || !t.Namespace.StartsWith("System") && !t.Namespace.StartsWith("UnityEngine.Events")))
			{
				object copy = s_MemberwiseClone.Invoke(v, null);
				CopyFieldsOf(v, copy, t, map, depth + 1);
				return copy;
			}
			return Keep;
		}

		// ---- reset ----

		internal static void Reset()
		{
			s_Suspend = 0;
			s_AssetDepth = 0;
			foreach (GameObject go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_PendingStart.Clear();
			s_PendingDestroy.Clear();
		}
	}
}
