using UnityEngine;

/// <summary>
/// One card row of the sacrifice and armory pickers; the thumbnail is cached here after its first
/// lookup.
/// </summary>
public class EnshrineData
{
	public FCard card { get; set; }

	public Sprite cardImageSprite { get; set; }
}
