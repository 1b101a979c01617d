using UnityEngine;

/// <summary>
/// Base class for image effects. Supplies a material (shader) and
/// destroys the material when the effect is disabled.
/// </summary>
[RequireComponent (typeof(Camera))]
[AddComponentMenu ("")]
public class ImageEffectBase : MonoBehaviour
{
    /// <summary>
    /// The shader.
    /// </summary>
    public Shader shader;
 
    /// <summary>
    /// The material created with the shader.
    /// </summary>
    private Material m_Material;
 
    // Called when start
    protected virtual void Start()
    {
        // Disable if we don't support image effects
        if (!SystemInfo.supportsImageEffects)
        {
            // Returns early because the effect is already off and the shader check is not needed.
            enabled = false;
            return;
        }
        // Disable the image effect if the shader can't
        // run on the users graphics card
        if (shader == null || !shader.isSupported)
        {
            enabled = false;
        }
    }
 
    // Material used by derived classes when blitting source to destination.
    protected Material material
    {
        get
        {
            // Created on first use, so subclasses can render even before Start has run.
            // HideAndDontSave keeps it out of the hierarchy and out of saved scenes, so it must be
            // freed by hand.
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }
 
    /// <summary>
    /// Called when the effect is disabled.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (m_Material)
        {
            // DestroyImmediate also works in edit mode, where subclasses run. The destroyed
            // material then reads as null, so the getter builds a new one after re-enabling.
            DestroyImmediate(m_Material);
        }
    }
}
