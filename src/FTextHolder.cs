/// <summary>
/// Plain data holder that groups an ArenaPlayer, a text string and an integer color value.
/// </summary>
public class FTextHolder
{
	public ArenaPlayer player;

	public string text;

	public int pColor;
}
