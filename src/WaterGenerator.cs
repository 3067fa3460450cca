/*
 * Builds a textured quad from a polygon in the editor and cycles its texture every frame.
 * CreateWater makes a fresh mesh from the first four polygon points, while the 2D collider gets
 * the whole polygon. CreateBaseMesh resets the polygon to a 4×4 square centered on the origin.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class WaterGenerator : BaseBehavior {
    public List<Vector2> Polygon;

    public List<Texture> Textures;
    private int _textureIndex;
    public MeshRenderer Renderer;
    public PolygonCollider2D Collider;

    public List<Vector3> Verts;
    public List<Vector2> UVs;
    public List<int> Triangles;

    private float minX = -2f;
    private float maxX = 2f;

    [InspectorButton]
    public void CreateWater() {
        var mesh = GetMesh();
        GetComponent<MeshFilter>().mesh = mesh;

        // The lists are refilled before being copied into the mesh, so the mesh always reflects
        // the current Polygon.
        UpdateMesh();

        mesh.vertices = Verts.ToArray();
        mesh.uv = UVs.ToArray();
        mesh.triangles = Triangles.ToArray();
        mesh.RecalculateNormals();

        Collider.SetPath(0, Polygon.ToArray());
    }

    void UpdateMesh() {
        Verts.Clear();
        foreach (var point in Polygon) {
            // Only the first four points are used, and Polygon needs at least four because
            // Verts[3] is read below.
            if (Verts.Count == 4) break;
            Verts.Add(point);
        }

        UVs.Clear();
        // u maps x from -2..2 onto 0..1, clamped, so x = 1 gives 0.75. The first two points get v
        // = 1 and the last two get v = 0.
        UVs.Add(new Vector2(UVFromExtend(Verts[0].x), 1));
        UVs.Add(new Vector2(UVFromExtend(Verts[1].x), 1));
        UVs.Add(new Vector2(UVFromExtend(Verts[2].x), 0));
        UVs.Add(new Vector2(UVFromExtend(Verts[3].x), 0));

        Triangles.Clear();
        // The triangles (0,1,3) and (1,2,3) form a quad when points run top-left, top-right,
        // bottom-right, bottom-left, as in CreateBaseMesh.
        Triangles.Add(0);
        Triangles.Add(1);
        Triangles.Add(3);

        Triangles.Add(1);
        Triangles.Add(2);
        Triangles.Add(3);
    }

    [InspectorButton]
    void CreateBaseMesh() {
        //No mesh Needed
        Debug.Log("Meshing around :D");
        Polygon.Clear();
        Polygon.Add(new Vector2(-2f, 2f));
        Polygon.Add(new Vector2(2f, 2f));
        Polygon.Add(new Vector2(2f, -2f));
        Polygon.Add(new Vector2(-2f, -2f));
    }

    float UVFromExtend(float x) {
        return Mathf.InverseLerp(minX, maxX, x);
    }

    Mesh GetMesh() {
        return new Mesh();
    }

    // Update is called once per frame
    void Update() {
        UpdateSprite();
        _textureIndex++;
    }

    private void UpdateSprite() {
        // The counter wraps by modulo, so with 3 textures frames 0, 1, 2, 3 show textures 0, 1, 2,
        // 0.
        var currentTextureIndex = _textureIndex % Textures.Count;
        Renderer.material.mainTexture = Textures[currentTextureIndex];
    }

}
