/*
 * Lazily builds and caches a hidden material for a camera post-effect from the assigned shader.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
public class PostEffectBase : MonoBehaviour {
  public Shader shader;
  private Material _material;

  /// <summary>
  /// When the shader is null or unsupported, this returns null and tries again on the next access.
  /// </summary>
  public Material _Material {
    get {
      if (_material == null) {
        _material = GenerateMaterial (shader);
      }

      return _material;
    }
  }

  protected Material GenerateMaterial (Shader shader) {
    if (shader == null) {
      return null;
    }

    if (!shader.isSupported) {
      return null;
    }

    Material m = new Material (shader);
    // DontSave keeps the generated material from being saved with the scene in edit mode.
    m.hideFlags = HideFlags.DontSave;

    if (m) {
      return m;
    } else {
      return null;
    }
  }
}
