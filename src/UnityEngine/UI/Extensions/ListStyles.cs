namespace UnityEngine.UI.Extensions
{
    /// <summary>Scroll direction of a list view.</summary>
    public enum LayoutStyle
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// How items wrap into a grid. None keeps one item per row (or column) with LayoutContainer;
    /// Horizontal and Vertical use FloatLayoutContainer.
    /// </summary>
    public enum FloatStyle
    {
        None,
        Horizontal,
        Vertical
    }

    /// <summary>Where items sit across the scroll direction; Center adds no offset.</summary>
    public enum AlignmentStyle
    {
        Center,
        Top,
        Bottom,
        Left,
        Right
    }
}
