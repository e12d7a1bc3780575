namespace UnityEngine.UI.Extensions
{
    using UnityEngine;

    /// <summary>
    /// Scroll list on a ScrollRect: once an adapter is assigned it lays out instances of itemPrefab
    /// (an ItemRendererView) in the ScrollRect's content with a LayoutContainer, or with a
    /// FloatLayoutContainer when the items float into a grid, and keeps them bound to the adapter's
    /// items as the data changes and the view scrolls.
    /// </summary>
    public class ListView : MonoBehaviour
    {
        public LayoutStyle layoutStyle = LayoutStyle.Vertical;
        public FloatStyle floatStyle = FloatStyle.None;
        public AlignmentStyle alignmentStyle = AlignmentStyle.Center;
        public GameObject itemPrefab;
        public Vector2 spacing;
        /// <summary>Rows of different sizes (read by the containers).</summary>
        public bool diffSize;

        private IListDataAdapter _dataAdapter;
        private LayoutContainer _container;

        public IListDataAdapter dataAdapter
        {
            get { return _dataAdapter; }
            set
            {
                if (_container != null)
                {
                    _container.Dispose();
                    _container = null;
                }
                _dataAdapter = value;
                if (_dataAdapter == null)
                {
                    return;
                }
                // A template that lives in the scene stays hidden; the rows are its copies.
                if (itemPrefab.transform.parent != null)
                {
                    itemPrefab.SetActive(false);
                }
                _container = floatStyle == FloatStyle.None ? new LayoutContainer() : new FloatLayoutContainer();
                _container.Initialize(this);
            }
        }

        void OnDestroy()
        {
            if (_container != null)
            {
                _container.Dispose();
                _container = null;
            }
        }
    }
}
