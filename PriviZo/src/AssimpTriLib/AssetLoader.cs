using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace PriviZo.AssimpTriLib
{
    /// <summary>
    /// Loads a model file into a GameObject hierarchy: a root named after the file, one child a mesh
    /// ("o"/"g" in OBJ), one submesh and material a "usemtl". Wavefront OBJ is read; other formats throw.
    /// </summary>
    public class AssetLoader : IDisposable
    {
        private class MeshPart
        {
            public string Name;
            public readonly List<Vector3> Vertices = new List<Vector3>();
            public readonly List<Vector3> Normals = new List<Vector3>();
            public readonly List<Vector2> Uvs = new List<Vector2>();
            public readonly Dictionary<string, int> Corners = new Dictionary<string, int>();
            public readonly List<string> Materials = new List<string>();
            public readonly List<List<int>> Triangles = new List<List<int>>();
            public bool HasNormals = true;
        }

        public GameObject LoadFromFile(string filename, AssetLoaderOptions options = null, GameObject wrapperGameObject = null, string basePath = null)
        {
            if (!string.Equals(Path.GetExtension(filename), ".obj", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Model format not supported: " + filename);
            }
            float scale = options != null ? options.Scale : 1f;
            var positions = new List<Vector3>();
            var normals = new List<Vector3>();
            var uvs = new List<Vector2>();
            var parts = new List<MeshPart>();
            MeshPart part = null;
            string material = "Default";
            foreach (string rawLine in File.ReadAllLines(filename))
            {
                string[] tokens = rawLine.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens[0].StartsWith("#"))
                {
                    continue;
                }
                switch (tokens[0])
                {
                    case "v":
                        positions.Add(new Vector3(ParseFloat(tokens, 1), ParseFloat(tokens, 2), ParseFloat(tokens, 3)) * scale);
                        break;
                    case "vn":
                        normals.Add(new Vector3(ParseFloat(tokens, 1), ParseFloat(tokens, 2), ParseFloat(tokens, 3)));
                        break;
                    case "vt":
                        uvs.Add(new Vector2(ParseFloat(tokens, 1), ParseFloat(tokens, 2)));
                        break;
                    case "o":
                    case "g":
                        part = new MeshPart { Name = tokens.Length > 1 ? string.Join(" ", tokens, 1, tokens.Length - 1) : "default" };
                        parts.Add(part);
                        break;
                    case "usemtl":
                        material = tokens.Length > 1 ? tokens[1] : "Default";
                        break;
                    case "f":
                        if (part == null)
                        {
                            part = new MeshPart { Name = Path.GetFileNameWithoutExtension(filename) };
                            parts.Add(part);
                        }
                        AddFace(part, tokens, material, positions, normals, uvs);
                        break;
                }
            }
            GameObject root = wrapperGameObject ?? new GameObject(Path.GetFileNameWithoutExtension(filename));
            foreach (MeshPart meshPart in parts)
            {
                if (meshPart.Triangles.Count > 0)
                {
                    CreateMeshObject(meshPart, root);
                }
            }
            return root;
        }

        public GameObject LoadFromFileWithTextures(string filename, AssetLoaderOptions options = null, GameObject wrapperGameObject = null, string basePath = null)
        {
            return LoadFromFile(filename, options, wrapperGameObject, basePath);
        }

        public void Dispose()
        {
        }

        // A polygon becomes a triangle fan; each distinct "v/vt/vn" corner becomes one mesh vertex.
        private static void AddFace(MeshPart part, string[] tokens, string material, List<Vector3> positions, List<Vector3> normals, List<Vector2> uvs)
        {
            int subMesh = part.Materials.IndexOf(material);
            if (subMesh < 0)
            {
                part.Materials.Add(material);
                part.Triangles.Add(new List<int>());
                subMesh = part.Materials.Count - 1;
            }
            var corners = new List<int>();
            for (int i = 1; i < tokens.Length; i++)
            {
                string[] refs = tokens[i].Split('/');
                int position = ResolveIndex(refs[0], positions.Count);
                int uv = refs.Length > 1 && refs[1].Length > 0 ? ResolveIndex(refs[1], uvs.Count) : -1;
                int normal = refs.Length > 2 && refs[2].Length > 0 ? ResolveIndex(refs[2], normals.Count) : -1;
                string key = position + "/" + uv + "/" + normal;
                int index;
                if (!part.Corners.TryGetValue(key, out index))
                {
                    index = part.Vertices.Count;
                    part.Vertices.Add(positions[position]);
                    part.Uvs.Add(uv >= 0 ? uvs[uv] : Vector2.zero);
                    part.Normals.Add(normal >= 0 ? normals[normal] : Vector3.zero);
                    part.HasNormals &= normal >= 0;
                    part.Corners.Add(key, index);
                }
                corners.Add(index);
            }
            for (int i = 2; i < corners.Count; i++)
            {
                part.Triangles[subMesh].AddRange(new[] { corners[0], corners[i - 1], corners[i] });
            }
        }

        // OBJ indices start at 1; negative ones count back from the last element read.
        private static int ResolveIndex(string text, int count)
        {
            int index = int.Parse(text, CultureInfo.InvariantCulture);
            return index < 0 ? count + index : index - 1;
        }

        private static float ParseFloat(string[] tokens, int i)
        {
            return i < tokens.Length ? float.Parse(tokens[i], CultureInfo.InvariantCulture) : 0f;
        }

        private static void CreateMeshObject(MeshPart part, GameObject root)
        {
            var mesh = new Mesh { name = part.Name };
            mesh.vertices = part.Vertices.ToArray();
            mesh.uv = part.Uvs.ToArray();
            mesh.subMeshCount = part.Triangles.Count;
            var materials = new Material[part.Triangles.Count];
            for (int i = 0; i < part.Triangles.Count; i++)
            {
                mesh.SetTriangles(part.Triangles[i], i);
                materials[i] = new Material(Shader.Find("Standard")) { name = part.Materials[i] };
            }
            if (part.HasNormals)
            {
                mesh.normals = part.Normals.ToArray();
            }
            else
            {
                mesh.RecalculateNormals();
            }
            var child = new GameObject(part.Name);
            child.transform.SetParent(root.transform, false);
            child.AddComponent<MeshFilter>().sharedMesh = mesh;
            child.AddComponent<MeshRenderer>().sharedMaterials = materials;
        }
    }
}
