/*
 * Builds and animates a water mesh for a FluidVolumeModifier. CreateWater assigns a two-submesh
 * mesh derived from the modifier's polygon: a thin surface band raised on the edge from shape[0]
 * to shape[1], and the body below it. Awake caches the renderer material, and Start tiles its
 * texture vertically into frameSplits bands. Update then steps through those bands as animation
 * frames while swaying the texture sideways.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
	/// <summary>
	/// Component that handles the display of FluidVolumeModifier's surface as well as constructing appropriate geometry on demand
	/// </summary>
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	public class WaterDisplay : MonoBehaviour
	{
		private void Start ()
		{
			Vector2 scale = new Vector2(1, 1f / frameSplits);
			_surfaceMaterial.SetTextureScale("_MainTex", scale);
			_surfaceMaterial.mainTexture.wrapMode = TextureWrapMode.Repeat;
		}

		private int sineIndex = 0;

		private void Update ()
		{
			// The frame index cycles at framesPerSecond; for example, 1.3 s at 20 fps gives 26,
			// and with frames = 4 that is frame 2, which offsets V by 2 / frameSplits.
			float currentFrame = (int)(Time.timeSinceLevelLoad * framesPerSecond) % frames;
			sineIndex++;
			// The sine argument advances once per Update call, so the sway speed follows the frame
			// rate rather than elapsed time.
			offset.Set(Mathf.Sin(0.02f * sineIndex), currentFrame / frameSplits);
			_surfaceMaterial.SetTextureOffset("_MainTex", offset);
		}
		
		public string SortingLayer				= "VFX";
		public float MinX						= -3.8f;
		public float MaxX						= 3.8f;
		public float MinY						= -5;
		public float MaxY						= 5;
		public float SurfaceHeight				= 0.2f;
		public int frames						= 1; 
		public int frameSplits					= 1; 
		public int framesPerSecond				= 20; 
		
		private Vector2 offset					= Vector2.zero;
		private Material _surfaceMaterial;
	
		private void Awake()
		{
			_surfaceMaterial = GetComponent<MeshRenderer>().materials[0];
		}

		public void CreateWater(FluidVolumeModifier mod)
		{
			GetComponent<MeshRenderer>().sortingLayerName	= SortingLayer;
			GetComponent<MeshFilter>().mesh					= CreateMesh(mod);
			
		}

		private Mesh CreateMesh(FluidVolumeModifier mod)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<int> firstTriangles = new List<int>();
			List<int> secondTriangles = new List<int>();
			
			// The shape must have at least four points, because indices 0 to 3 are read directly
			// below.
			List<Vector2> shape = mod.PolygonShape;
			Vector3 worldPos = mod.PPiece.CachedTransform.position;
			
			float firstPolygonalDifference = Mathf.Abs(shape[2].y - shape[1].y);
			float firstRelativeShift = SurfaceHeight / firstPolygonalDifference;
			// Each top corner sits SurfaceHeight above its edge point, with x moved the same
			// fraction along the side; for example, SurfaceHeight 0.2 over a side 1 unit tall
			// moves x 20% of the way from shape[1].x toward shape[2].x.
			Vector2 topRightCorner = new Vector2(Mathf.Lerp(shape[1].x, shape[2].x, firstRelativeShift), shape[1].y + SurfaceHeight);
			
			float secondPolygonalDifference = Mathf.Abs(shape[3].y - shape[0].y);
			float secondRelativeShift = SurfaceHeight / secondPolygonalDifference;
			Vector2 topLeftCorner = new Vector2(Mathf.Lerp(shape[0].x, shape[3].x, secondRelativeShift), shape[0].y + SurfaceHeight);

			vertices.Add(topLeftCorner);	// 0
			vertices.Add(topRightCorner);	// 1
			vertices.Add(shape[2]);			// 2
			vertices.Add(shape[3]);			// 3
			vertices.Add(shape[1]);			// 4
			vertices.Add(shape[0]);			// 5
			// Positions 6 and 7 repeat shape[1] and shape[0], so the body submesh can map them by
			// world extent while vertices 4 and 5 keep the surface band's V of 0.1.
			vertices.Add(shape[1]);			// 6
			vertices.Add(shape[0]);			// 7
			
			uv.Add(new Vector2(vertices[0].x, 1)); 																// 0
			uv.Add(new Vector2(vertices[1].x, 1)); 																// 1
			uv.Add(new Vector2(UFromExtend(vertices[2].x), VFromExtend(vertices[2].y + worldPos.y)));			// 2
			uv.Add(new Vector2(UFromExtend(vertices[3].x), VFromExtend(vertices[3].y + worldPos.y)));			// 3
			uv.Add(new Vector2(vertices[4].x, 0.1f)); 															// 4
			uv.Add(new Vector2(vertices[5].x, 0.1f)); 															// 5
			uv.Add(new Vector2(UFromExtend(vertices[6].x), VFromExtend(vertices[6].y + worldPos.y)));			// 6
			uv.Add(new Vector2(UFromExtend(vertices[7].x), VFromExtend(vertices[7].y + worldPos.y)));			// 7
			
			firstTriangles.Add(0);
			firstTriangles.Add(1);
			firstTriangles.Add(5);
			firstTriangles.Add(1);
			firstTriangles.Add(4);
			firstTriangles.Add(5);
			
			secondTriangles.Add(7);
			secondTriangles.Add(6);
			secondTriangles.Add(3);
			secondTriangles.Add(6);
			secondTriangles.Add(2);
			secondTriangles.Add(3);
			
			Mesh m 			 = new Mesh();
			m.subMeshCount	 = 2;
			m.vertices		 = vertices.ToArray(); 
			m.uv			 = uv.ToArray();
			m.SetTriangles(firstTriangles.ToArray(), 0);
			m.SetTriangles(secondTriangles.ToArray(), 1);
			m.RecalculateNormals();
			
			return m;
		}

		private float UFromExtend(float x)
		{
			// InverseLerp clamps, so positions outside MinX..MaxX map to 0 or 1; with the
			// defaults, x = 0 gives 0.5.
			return Mathf.InverseLerp(MinX,MaxX,x);
		}
		
		private float VFromExtend(float x)
		{
			return Mathf.InverseLerp(MinY,MaxY,x);
		}
	}
}
