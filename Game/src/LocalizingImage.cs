using UnityEngine;

/// <summary>
/// Image whose sprite differs by language; ResetLocalizingImage puts the named sprite on the
/// sprite of this object.
/// </summary>
public class LocalizingImage : MonoBehaviour
{
	public string ImageName = string.Empty;

	public void ResetLocalizingImage(string image_name)
	{
		ImageName = image_name;
		GetComponent<tk2dBaseSprite>().SetSprite(image_name);
	}
}
