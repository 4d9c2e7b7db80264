using UnityEngine;

/// <summary>
/// ExecuteInEditMode lets the effect show in the editor view as well.
/// </summary>
[ExecuteInEditMode]
public class CustomImageEffect : MonoBehaviour
{
    public Material EffectMaterial;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // With no material the blit is skipped.
        if (EffectMaterial != null)
        {
            Graphics.Blit(src, dst, EffectMaterial);
        }
    }
}
