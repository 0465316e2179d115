using UnityEngine;

/// <summary>
/// Base of the full screen camera effects: renders the camera image through the effect material.
/// Subclasses set the material's parameters and switch the component on while the effect runs.
/// </summary>
public class PostProcessCam : MonoBehaviour
{
    [SerializeField]
    protected Material postProcessMaterial;

    protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, postProcessMaterial);
    }
}
