// Unity engine stand-in: rendering components that only hold their values (Renderer, SpriteRenderer, Mesh*, Canvas, CanvasGroup, Camera with 1:1 screen/world mapping, ParticleSystem), layers and sorting layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class SortingLayer
	{
		static readonly List<string> s_Names = new List<string> { "Default" };

		public static int NameToID(string name)
		{
			int i = s_Names.IndexOf(name);
			if (i < 0)
			{
				s_Names.Add(name);
				i = s_Names.Count - 1;
			}
			return i;
		}

		public static string IDToName(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : ""; }
	}

	// the built-in layers; other names get the next free layer from 8 on first use
	[Serializable]
	public struct LayerMask
	{
		static readonly string[] s_Names = new string[32];

		static LayerMask()
		{
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
		}

		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		/// <summary>
		/// Unity gives -1 for any name that is not defined in the project's layer settings; this
		/// stub gives -1 only for an empty name or once layers 8 to 31 are all taken.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			for (int i = 0; i < 32; i++)
				if (s_Names[i] == layerName) return i;
			for (int i = 8; i < 32; i++)
				if (s_Names[i] == null)
				{
					s_Names[i] = layerName;
					return i;
				}
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}
	}

	[Serializable]
	public class RectOffset
	{
		public RectOffset() { }

		public int left { get; set; }
	}

	public class Renderer : Component
	{
		Material m_SharedMaterial;
		Material m_Material;
		int m_SortingLayerID;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
		public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }

		// as in Unity, reading material makes this renderer's own copy
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
					m_Material.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default-Material") + " (Instance)";
				}
				return m_Material;
			}
			set { m_SharedMaterial = value; m_Material = value; }
		}

		/// <summary>
		/// Only one material slot exists in this stub: the getter gives a one-element array and the
		/// setter keeps just the first entry, while Unity renderers hold every slot.
		/// </summary>
		public Material[] materials
		{
			get { return new[] { material }; }
			set { material = value != null && value.Length > 0 ? value[0] : null; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		int m_SortingLayerID;

		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
		public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	// no projection: screen and world points map 1:1 (z kept)
	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineCore.LiveGameObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public float orthographicSize { get; set; } = 5f;

		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }

		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
		public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		/// <summary>
		/// This stub always gives true and only swaps in the rectangle's z; Unity casts a ray onto
		/// the rectangle's plane and gives false when the ray misses it.
		/// </summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			Vector3 p = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
			worldPoint = new Vector3(p.x, p.y, rect.position.z);
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world;
			ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world);
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
			return rect.rect.Contains(local);
		}
	}

	// holds its values; no particles are simulated
	public sealed class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public int particleCount { get; private set; }

		public void Emit(int count) { particleCount += count; }
	}
}
