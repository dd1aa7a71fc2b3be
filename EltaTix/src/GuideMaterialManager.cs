/*
 * Builds three UI/Default-based materials that cooperate through stencil bit 2. The trans and text
 * materials always pass and replace that bit: trans writes no color, and text draws with alpha
 * clipping. The mask material keeps the stencil and draws only where the bit is still clear, which
 * leaves holes over the marked areas.
 */
using UnityEngine;

namespace EltaTix
{
    class GuideMaterialManager
    {
        public static Material GenerateMaskMaterial()
        {
            var mat = new Material(Shader.Find("UI/Default"));
            mat.SetColor("_Color", Color.white);
            // Comparison 5 is Greater with read mask 2: it passes only where the buffer's bit 2 is
            // 0, so areas marked by the other materials stay uncovered.
            mat.SetFloat("_StencilComp", 5f);
            mat.SetFloat("_Stencil", 2f);
            mat.SetFloat("_StencilOp", 0f);
            mat.SetFloat("_StencilWriteMask", 255);
            mat.SetFloat("_StencilReadMask", 2f);
            mat.SetFloat("_ColorMask", 15);
            mat.SetFloat("_UseUIAlphaClip", 0);
            return mat;
        }

        public static Material GenerateTransMaterial()
        {
            var mat = new Material(Shader.Find("UI/Default"));
            mat.SetColor("_Color", Color.white);
            // Comparison 8 is Always and operation 2 is Replace, so every drawn pixel writes the
            // reference 2 through write mask 2.
            mat.SetFloat("_StencilComp", 8f);
            mat.SetFloat("_Stencil", 2f);
            mat.SetFloat("_StencilOp", 2f);
            mat.SetFloat("_StencilWriteMask", 2f);
            mat.SetFloat("_StencilReadMask", 255f);
            // Color mask 0 writes no color; this material only marks the stencil.
            mat.SetFloat("_ColorMask", 0f);
            mat.SetFloat("_UseUIAlphaClip", 0);
            return mat;
        }

        public static Material GenerateTextMaterial()
        {
            // Falls back to UI/Default when the custom shader cannot be found.
            var shader = Shader.Find("UI/CustomDefault");
            if(shader == null)
                shader = Shader.Find("UI/Default");
            var mat = new Material(shader);
            mat.SetColor("_Color", Color.white);
            mat.SetFloat("_StencilComp", 8f);
            mat.SetFloat("_Stencil", 2f);
            mat.SetFloat("_StencilOp", 2f);
            mat.SetFloat("_StencilWriteMask", 2f);
            mat.SetFloat("_StencilReadMask", 255f);
            mat.SetFloat("_ColorMask", 15f);
            mat.SetFloat("_UseUIAlphaClip", 1f);
            mat.SetFloat("_ClipValue", 0.01f);
            return mat;
        }
    }
}
