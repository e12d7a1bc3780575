/*
 * Keeps an image's raw encoded bytes and a version string in serializable form, and rebuilds a
 * centre-pivoted Sprite from those bytes on demand.
 */
using UnityEngine;

[System.Serializable]
public class ClassIconDataSer
{
	public byte[] imgData;
	public string data_version = "0";


	public ClassIconDataSer(byte[] pData,string pV)
	{
		imgData 		= pData;
		data_version 	= pV;	
	}

	public Sprite GetSprite()
	{
		// The 1x1 size is only a starting point, because LoadImage resizes the texture to the
		// decoded image, so the Sprite rect covers the full image.
		Texture2D tex = new Texture2D (1, 1);
		tex.LoadImage (imgData);
		Sprite aSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f,0.5f));	
		return aSprite;
	}
}
