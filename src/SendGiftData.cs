/// <summary>
/// Gift list row data: a card and its lazily filled thumbnail sprite.
/// </summary>
public class SendGiftData  {

	public FCard card { get; set;}
	public UnityEngine.Sprite cardImageSprite { get; set; }
}
