/*
 * Adds a moving band of light over 3D text while a flow-light action runs, through three static
 * handlers attached to the flow-light start, stop and update events. On start, each mesh renderer
 * under the text's "TextRoot" is hidden and replaced by a sibling "flow" object. That object uses
 * the same mesh plus one extra submesh, built from the triangles of selected material slots and
 * drawn with a "TextFlowLight" shader material. Update passes the param's Runtime to each created
 * material, and stop destroys the copies and shows the hidden originals again. All of this state
 * lives in the FlowLightParam lists, so OnStop must get the same param that OnStart filled.
 */
using System.Collections.Generic;
using UnityEngine;
using PriviZo.ActionComponent;
using System;
using System.Linq;
using PriviZo.FlyingText3D;

namespace SylaTec
{
    class ActionTextFlowLightEffect
    {
        /// <summary>
        /// Stops Init from adding the listeners twice; Release resets it so a later Init registers
        /// them again.
        /// </summary>
        private static bool _isInit = false;
        internal static void Init()
        {
            if (_isInit) {
                return;
            }
            ActionModuleEvent.OnFlowLightStartEvent.AddListener(OnStart);
            ActionModuleEvent.OnFlowLightStopEvent.AddListener(OnStop);
            ActionModuleEvent.OnFlowLightUpdateEvent.AddListener(OnUpdate);
            _isInit = true;
        }

        internal static void Release()
        {
            ActionModuleEvent.OnFlowLightStartEvent.RemoveListener(OnStart);
            ActionModuleEvent.OnFlowLightStopEvent.RemoveListener(OnStop);
            ActionModuleEvent.OnFlowLightUpdateEvent.RemoveListener(OnUpdate);
            _isInit = false;
        }
        public static void OnStart(ActionTextFlowLight.FlowLightParam param) {
            var textObj = param?.Target?.GetComponentInChildren<TextObjectInfo>();
            if (textObj == null) {
                return;
            }
            // New lists are made on every start; OnUpdate and OnStop read them to find what to
            // drive and what to undo.
            param.FlowRoots = new List<GameObject>();
            param.TextRoots = new List<GameObject>();
            param.FlowLightMaterials = new List<Material>();
            var renderers = textObj.transform.Find("TextRoot")?.GetComponentsInChildren<MeshRenderer>();
            if (renderers != null) {
                foreach (var renderer in renderers) {
                    // Skips objects carrying the overlay's name, so a copy left from an earlier
                    // start is not copied again.
                    if (renderer.gameObject.name == "flow") {
                        continue;
                    }
                    var mesh = renderer.GetComponent<MeshFilter>();
                    if (mesh == null)
                    {
                        return;
                    }
                    var copy = new GameObject("flow", typeof(MeshFilter), typeof(MeshRenderer));
                    copy.transform.SetParent(renderer.transform.parent, false);
                    renderer.gameObject.SetActive(false);
                    // Holds one more slot than the source renderer. With 2 source materials the
                    // array has 3, and the flow-light material goes into index 2.
                    Material[] materials = new Material[renderer.materials.Length + 1];
                    List<int> maskMatIndexs = new List<int>();
                    for (int i = 0; i < renderer.materials.Length; i++)
                    {
                        materials[i] = renderer.materials[i];
                        // A slot counts as lit when its material name contains one of the four
                        // StringDefine names; only those submeshes receive the light band.
                        if (materials[i].name.Contains(StringDefine.TEXT_3D_MAINT) 
                            || materials[i].name.Contains(StringDefine.ART_MAGMA_MAT) 
                            || materials[i].name.Contains(StringDefine.ART2_NEON_MAIN_MAT) 
                            || materials[i].name.Contains(StringDefine.ART_CRYSTAL_MAIN_MAT))
                        {
                            maskMatIndexs.Add(i);
                        }
                    }
                    List<int> triangles = new List<int>();
                    var tmp = new List<int>();
                    // Joins the triangles of each chosen submesh into one list; tmp is cleared
                    // after each copy so no submesh is added twice.
                    maskMatIndexs.ForEach(index =>
                    {
                        mesh.mesh.GetTriangles(tmp, index);
                        triangles.AddRange(tmp);
                        tmp.Clear();
                    });

                    copy.GetComponent<MeshFilter>().mesh = mesh.mesh;
                    var meshFilter = copy.GetComponent<MeshFilter>();
                    // Appends a submesh after the existing ones and fills it with the gathered
                    // triangles. With 2 source submeshes the new one is index 2, matching the
                    // material placed at materials.Length - 1.
                    meshFilter.mesh.subMeshCount = mesh.mesh.subMeshCount + 1;
                    meshFilter.mesh.SetTriangles(triangles, meshFilter.mesh.subMeshCount - 1);
                    // If the shader is missing, the copy gets no materials, yet it is still
                    // recorded and the original stays hidden until OnStop.
                    Shader shader = ShaperHelper.GetShader("TextFlowLight");
                    if (shader != null)
                    {
                        var material = new Material(shader);
                        material.SetColor("_FlashColor", param.Param.flash);
                        material.SetFloat("_Width", param.Width);
                        material.SetFloat("_LoopTime", param.Param.loopTime);
                        material.SetFloat("_Interval", param.Param.intervalTime);
                        material.SetInt("_Direction", param.Direction);
                        materials[materials.Length - 1] = material;
                        copy.GetComponent<MeshRenderer>().materials = materials;
                        copy.GetComponent<MeshRenderer>().receiveShadows = Text3DSetting.ReceiveShadows;
                        // Kept so OnUpdate can advance every overlay's animation.
                        param.FlowLightMaterials.Add(material);
                    }
                    param.FlowRoots.Add(copy);
                    param.TextRoots.Add(renderer.gameObject);
                }
            }
        }
        /// <summary>
        /// Sets _Runtime on each material made at start; does nothing when the param or its
        /// material list is null.
        /// </summary>
        public static void OnUpdate(ActionTextFlowLight.FlowLightParam param) {
            param?.FlowLightMaterials?.ForEach(meterial =>
            {
                meterial.SetFloat("_Runtime", param.Runtime);
            });
        }
        public static void OnStop(ActionTextFlowLight.FlowLightParam param) {
            if (param?.FlowRoots == null || param.TextRoots == null) {
                return;
            }
            // Copies are destroyed at once, before the originals are shown again, so the text is
            // never drawn twice at the same moment.
            param.FlowRoots.ForEach(root => { 
                if (root != null)
                {
                    UnityEngine.Object.DestroyImmediate(root);
                }
            });
            // Both lists are emptied, so a second OnStop with the same param changes nothing.
            param.FlowRoots.Clear();
            param.TextRoots.ForEach(root =>
            {
                if (root != null)
                {
                    root.SetActive(true);
                }
            });
            param.TextRoots.Clear();
        }
    }
}
