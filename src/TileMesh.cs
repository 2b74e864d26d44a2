/*
 * Builds a square mesh of Segments by Segments quads and gives each cell a filled or an empty
 * atlas sprite, taken from a boolean map. Generate replaces any earlier mesh and then tints every
 * vertex through the Color setter. Setting Color before Generate only stores the value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Core/Geometry/Tile Mesh")]
public class TileMesh : MonoBehaviour
{
    [HideInInspector]
    public Mesh Mesh;

    public MeshRenderer Renderer;
    public MeshFilter Filter;

    [Header("Sizes")]
    public int Segments;
    public int SegmentSize;

    [Header("Textures")]
    public tk2dSpriteCollectionData AtlasData;
    public Material Material;
    public string FilledSpriteName;
    public string EmptySpriteName;

    [SerializeField, HideInInspector]
    private Color _color;

    public Color Color
    {
        get
        {
            return _color;
        }

        set
        {
            _color = value;
            // With no mesh yet, only the stored colour changes; Generate applies it later.
            if (Mesh == null)
            {
                return;
            }

            var count = Mesh.vertexCount;
            var colors = new List<Color>(count);
            for (var i = 0; i < count; i++)
            {
                colors.Add(_color);
            }

            Mesh.SetColors(colors);
        }
    }

    /// <summary>
    /// map is indexed [column, row]. Cells outside its bounds get the empty sprite, so a map
    /// smaller than the grid is allowed.
    /// </summary>
    public void Generate(bool[,] map)
    {
        // Destroys the previous mesh first, so repeated calls don't leave old meshes behind.
        if (Mesh != null)
        {
            Destroy(Mesh);
        }

        Mesh = new Mesh();
        // Half the grid width, which centres the grid on the origin; for example, 4 segments of
        // size 2 span −4 to 4.
        var radius = 0.5f * SegmentSize * Segments;
        var vertices = new List<Vector3>(Segments * Segments * 4);
        for (var i = 0; i < Segments; i++)
        {
            for (var j = 0; j < Segments; j++)
            {
                // Each cell adds four corners in the order bottom-left, bottom-right, top-left,
                // top-right, and the triangle indices below depend on this order.
                vertices.Add(new Vector3(-radius + j * SegmentSize, -radius + i * SegmentSize));
                vertices.Add(new Vector3(-radius + (j + 1) * SegmentSize, -radius + i * SegmentSize));
                vertices.Add(new Vector3(-radius + j * SegmentSize, -radius + (i + 1) * SegmentSize));
                vertices.Add(new Vector3(-radius + (j + 1) * SegmentSize, -radius + (i + 1) * SegmentSize));
            }
        }

        Mesh.SetVertices(vertices);
        var uvsWhite = new List<Vector2>(AtlasData.GetSpriteDefinition(FilledSpriteName).uvs);
        var uvsBlack = new List<Vector2>(AtlasData.GetSpriteDefinition(EmptySpriteName).uvs);
        var uvs = new List<Vector2>(vertices.Count);
        for (var i = 0; i < Segments; i++)
        {
            for (var j = 0; j < Segments; j++)
            {
                // Appends the chosen sprite's UVs in the same cell order as the vertices, so each
                // cell's corners take that cell's sprite.
                uvs.AddRange(map.GetLength(0) > j && map.GetLength(1) > i && map[j, i] ? uvsWhite : uvsBlack);
            }
        }

        Mesh.SetUVs(0, uvs);
        var triangles = new List<int>(Segments * Segments * 6);
        var quad = 0;
        var index = 0;
        while (quad < Segments * Segments)
        {
            // Each quad gets two triangles, (0,2,3) and (0,3,1) counted from its first vertex,
            // which gives the whole grid one winding.
            triangles.Add(index);
            triangles.Add(index + 2);
            triangles.Add(index + 3);
            triangles.Add(index);
            triangles.Add(index + 3);
            triangles.Add(index + 1);
            ++quad;
            index += 4;
        }

        Mesh.SetTriangles(triangles, 0);
        // Reassigning the colour writes one vertex colour per vertex of the new mesh; before
        // Generate runs, the setter only stores the value.
        Color = _color;
        Mesh.RecalculateBounds();
        Mesh.RecalculateNormals();
        Renderer.material = Material;
        Filter.mesh = Mesh;
    }
}
