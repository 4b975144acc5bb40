/// <summary>
/// Radial blur on the main camera. EventUI switches it on with enabled for super acceleration and
/// off again after; the image work is the shader's (PostEffectBase.shader).
/// </summary>
public class RadialBlurEffect2 : PostEffectBase {
}
