namespace UnityEngine.UI.Extensions
{
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// Row view of a ListView, on the item prefab. The containers size the rows from GetSize, hand
    /// them the adapter and then bind each row to a data index with SetDataIndex.
    /// </summary>
    public class ItemRendererView : MonoBehaviour
    {
        /// <summary>Raised by a row that changes its size; the container then lays out again.</summary>
        public UnityEvent onResize = new UnityEvent();

        protected IListDataAdapter _dataAdapter;

        private int _dataIndex = -1;

        /// <summary>Index of the adapter item the row shows, -1 before it is bound.</summary>
        public int dataIndex
        {
            get { return _dataIndex; }
            protected set { _dataIndex = value; }
        }

        public virtual Vector2 GetSize()
        {
            var rt = transform as RectTransform;
            return rt != null ? rt.rect.size : Vector2.zero;
        }

        public virtual void SetDataAdapter(IListDataAdapter adapter)
        {
            _dataAdapter = adapter;
        }

        public virtual void SetDataIndex(int index, bool force)
        {
            dataIndex = index;
        }
    }

    /// <summary>
    /// Row view bound to items of type T: SetDataIndex loads the item into data, then calls
    /// UpdateVisuals and UpdateSelectedVisuals, which the rows override to show it.
    /// </summary>
    public class ItemRendererView<T> : ItemRendererView
    {
        public T data { get; protected set; }

        public override void SetDataIndex(int index, bool force)
        {
            var adapter = _dataAdapter as ListDataAdapter<T>;
            T item = adapter != null && index >= 0 ? adapter.Get(index) : default(T);
            if (!force && index == dataIndex && Equals(item, data))
            {
                return;
            }
            dataIndex = index;
            data = item;
            UpdateVisuals();
            UpdateSelectedVisuals(adapter != null && index >= 0 && index < adapter.Count && adapter.IsSelected(index));
        }

        protected virtual void UpdateVisuals() { }

        protected virtual void UpdateSelectedVisuals(bool isSelected) { }
    }
}
