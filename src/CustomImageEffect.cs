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
        // With no material the image is copied unchanged.
        if (EffectMaterial != null)
        {
            Graphics.Blit(src, dst, EffectMaterial);
        }
        else
        {
            Graphics.Blit(src, dst);
        }
    }
}
