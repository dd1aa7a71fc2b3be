using System;
using System.IO;
using PriviZo.AssimpTriLib;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Models
{
    public class AssetLoaderTests
    {
        [Fact]
        public void AnObjFileBecomesOneMeshObjectPerGroupWithItsScaledVerticesAndFaces()
        {
            EngineLoop.Reset();
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "privizo-loader-" + System.Diagnostics.Process.GetCurrentProcess().Id)).FullName, "loader-quad.obj");
            File.WriteAllText(path, "o Quad\nv 0 0 0\nv 2 0 0\nv 2 2 0\nv 0 2 0\nvn 0 0 1\nusemtl Red\nf 1//1 2//1 3//1 4//1\n"
                + "o Tri\nv 0 0 4\nv 4 0 4\nv 0 4 4\nf -3 -2 -1\n");
            var options = AssetLoaderOptions.CreateInstance();
            options.Scale = 0.5f;

            GameObject root;
            using (var loader = new AssetLoader())
            {
                root = loader.LoadFromFile(path, options, null, null);
            }

            Assert.Equal("loader-quad", root.name);
            Assert.Equal(2, root.transform.childCount);
            Mesh quad = root.transform.Find("Quad").GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(new Vector3(1f, 1f, 0f), quad.vertices[2]);
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, quad.triangles);
            Assert.Equal(Vector3.forward, quad.normals[0]);
            Assert.Equal("Red", root.transform.Find("Quad").GetComponent<MeshRenderer>().sharedMaterials[0].name);
            Mesh tri = root.transform.Find("Tri").GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(new Vector3(2f, 0f, 2f), tri.vertices[1]);
            Assert.Equal(3, tri.normals.Length);
        }

        [Fact]
        public void AFormatOtherThanObjIsRefused()
        {
            using (var loader = new AssetLoader())
            {
                Assert.Throws<NotSupportedException>(() => loader.LoadFromFileWithTextures("model.fbx", AssetLoaderOptions.CreateInstance()));
            }
        }
    }
}
