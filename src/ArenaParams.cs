/// <summary>
/// A named float value pair with no behaviour of its own.
/// </summary>
public class ArenaParams
{
    public string mName { get; set; }
    public float mValue { get; set; }
}
