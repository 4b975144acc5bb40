using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Greys an image with one shared grey UI material; callers undo it with material = null.
/// </summary>
public static class ImageGrey {
	private static Material greyMaterial;

	public static void OnImageGrey(Image image)
	{
		if (greyMaterial == null)
		{
			greyMaterial = new Material(Shader.Find("UI/Grey"));
		}
		image.material = greyMaterial;
	}
}
