namespace UnityEngine.UI.Extensions
{
    using System;

    /// <summary>
    /// What a list view and its layout containers need from a data adapter: the item count and the
    /// change, reset and selection notifications. ListDataAdapter&lt;T&gt; implements it.
    /// </summary>
    public interface IListDataAdapter
    {
        int Count { get; }

        void OnDataReseted(Action callback);
        void OffDataReseted(Action callback);
        void OnDataChanged(Action<int> callback);
        void OffDataChanged(Action<int> callback);
        void OnSelectChanged(Action callback);
        void OffSelectChanged(Action callback);

        bool IsSelected(int index);
    }
}
