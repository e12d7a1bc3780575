/*
 * Virtualizes a ScrollRect list with one item per line. Initialize reads settings from a ListView,
 * hooks data-adapter and scroll events, sizes the content and draws the first window. Only a
 * window of GetMaxShowItemNum renderer GameObjects exists, and item i uses pool slot i modulo the
 * window size. On scroll, UpdateVisuals redraws just the items between the previous start index,
 * kept in dirtyEndIndex, and the new one. Data changes, resets and item resizes instead resize the
 * content, hide every renderer and redraw the whole window. Subclasses override OnInitialize and
 * the sizing, anchor, window and start-index methods to lay out grids.
 */
namespace UnityEngine.UI.Extensions
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LayoutContainer : IDisposable
    {
        #region 依赖查询成员
        /// <summary>数据源</summary>
        protected IListDataAdapter _dataAdapter;
        /// <summary>布局样式</summary>
        protected LayoutStyle _layoutStyle;
        protected FloatStyle _floatStyle;
        protected AlignmentStyle _alignmentStyle;

        /// <summary>滚动视图</summary>
        protected ScrollRect _scrollRect;
        /// <summary>项渲染预制</summary>
        protected ItemRendererView _itemView;
        /// <summary>内容容器</summary>
        protected RectTransform _content;

        /// <summary>视口大小</summary>
        protected Vector2 _viewportSize;
        /// <summary>备份用的容器大小</summary>
        protected Vector2 _cacheContentSize;

        protected Vector2 _spacing;
        protected Vector2 _itemSize;
        protected bool _diffSize;

        protected GameObject _itemPrefab;
        #endregion

        #region 渲染器查询缓存
        /// <summary>渲染器缓存</summary>
        private List<GameObject> _itemRenderers = new List<GameObject>();
        #endregion

        public LayoutContainer() { }

        #region API方法
        /// <summary>
        /// 初始化布局容器
        /// </summary>
        public virtual void Initialize(ListView listView)
        {
            _dataAdapter = listView.dataAdapter;
            _layoutStyle = listView.layoutStyle;
            _floatStyle = listView.floatStyle;
            _alignmentStyle = listView.alignmentStyle;
            _itemPrefab = listView.itemPrefab;
            _itemView = listView.itemPrefab.GetComponent<ItemRendererView>();

            _scrollRect = listView.GetComponent<ScrollRect>();

            // From here on, data edits reach OnDataChanged and OnDataReseted; Dispose removes both
            // handlers.
            _dataAdapter.OnDataChanged(OnDataChanged);
            _dataAdapter.OnDataReseted(OnDataReseted);

            _content = _scrollRect.content;
            // The viewport size is read once here, and window and page counts use this cached
            // value.
            _viewportSize = _scrollRect.viewport.rect.size;

            _itemSize = _itemView.GetSize();
            _spacing = listView.spacing;
            _diffSize = listView.diffSize;

            _scrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);

            // Subclass counts such as grid rows and columns must exist before the content is sized
            // and drawn. So this runs after every field is read and before the first
            // ResetContentSize and full UpdateVisuals.
            OnInitialize();

            ResetContentSize();
            UpdateVisuals(true);
        }

        protected virtual void OnInitialize() { }

        // 计算内容区域大小
        public virtual Vector2 CalcContentSize()
        {
            Vector2 size = Vector2.zero;

            // n items take n sizes and n - 1 gaps: 10 items 100 wide with spacing 10 give 1090.
            // Zero items give 0.
            var totalCount = _dataAdapter.Count;

            switch (_layoutStyle)
            {
                case LayoutStyle.Horizontal:
                    size.x = _itemSize.x * totalCount + _spacing.x * (totalCount > 0 ? totalCount - 1 : totalCount);
                    size.y = 0;
                    break;
                case LayoutStyle.Vertical:
                    size.x = 0;
                    size.y = _itemSize.y * totalCount + _spacing.y * (totalCount > 0 ? totalCount - 1 : totalCount);
                    break;
            }
            return size;
        }

        /// <summary>
        /// 获取指定index的项的渲染位置
        /// 横向布局时，返回的结果是以content的中心为坐标系的，x轴准确，y轴应该写0
        /// 纵向布局时，返回的结果是以content的中心为坐标系的，y轴准确，x轴应该写0
        /// 容器的轴位置尚未设计出来
        /// </summary>
        public virtual Vector2 GetItemAnchor(int index)
        {
            Vector2 originPivot = Vector2.zero;
            Vector2 offset = Vector2.zero;
            var contentRectSize = _content.rect.size;

            if (_layoutStyle == LayoutStyle.Horizontal)
            {
                // 垂直对齐 X错位 Y对齐
                originPivot.x = -contentRectSize.x / 2 + _itemSize.x / 2;
                // Example: content 1090 wide, item 100, spacing 10: origin x = -545 + 50 = -495,
                // so index 2 lands at -495 + 220 = -275.
                offset.x = index * (_itemSize.x + _spacing.x);
                // Top and Bottom push the item against that content edge; other alignments leave
                // it centered on the cross axis.
                switch (_alignmentStyle)
                {
                    case AlignmentStyle.Top:
                        offset.y = (contentRectSize.y - _itemSize.y) / 2;
                        break;
                    case AlignmentStyle.Bottom:
                        offset.y = -(contentRectSize.y - _itemSize.y) / 2;
                        break;
                }
            }
            else
            {
                // 水平对齐 X对齐 Y错位
                originPivot.y = contentRectSize.y / 2 - _itemSize.y / 2;
                offset.y = -index * (_itemSize.y + _spacing.y);
                switch (_alignmentStyle)
                {
                    case AlignmentStyle.Left:
                        offset.x = -(contentRectSize.x - _itemSize.x) / 2;
                        break;
                    case AlignmentStyle.Right:
                        offset.x = (contentRectSize.x - _itemSize.x) / 2;
                        break;
                }
            }
            return originPivot + offset;
        }

        // 获取页内项数量
        public virtual int GetPageItemNum() { return GetMaxShowItemNum(); }

        // 计算最大显示数量
        public virtual int GetMaxShowItemNum()
        {
            // Lines that fit the viewport are rounded up, plus one for the partial item a scrolled
            // view can show at each edge: ceil(500/110) = 5, plus 1 = 6.
            int cnt = 0;
            switch (_layoutStyle)
            {
                case LayoutStyle.Horizontal:
                    cnt = (int)Mathf.Ceil(_viewportSize.x / (_itemSize.x + _spacing.x)) + 1;
                    break;
                case LayoutStyle.Vertical:
                    cnt = (int)Mathf.Ceil(_viewportSize.y / (_itemSize.y + _spacing.y)) + 1;
                    break;
            }
            return cnt;
        }

        // 计算脏数据的起始索引
        public virtual int GetDirtyStartIndex()
        {
            // Truncation keeps a partly scrolled-out item as the start. The result is clamped into
            // the data range.
            Vector2 anchoredPosition = _content.anchoredPosition;
            int contentOffsetIndex = 0;
            switch (_layoutStyle)
            {
                case LayoutStyle.Vertical:
                    contentOffsetIndex = (int)(anchoredPosition.y / (_itemSize.y + _spacing.y));
                    break;
                case LayoutStyle.Horizontal:
                    anchoredPosition.x *= -1;
                    contentOffsetIndex = (int)(anchoredPosition.x / (_itemSize.x + _spacing.x));
                    break;
            }
            return Mathf.Clamp(contentOffsetIndex, 0, _dataAdapter.Count - 1);
        }

        /// <summary>脏数据的结束的索引</summary>
        public int dirtyEndIndex { get; set; }

        /// <summary>
        /// 计算脏数据的结束索引
        /// </summary>
        public virtual void CalcDirtyEndIndex(bool isAdd)
        {
            // When isAdd, the smaller of start index and window size is kept; otherwise the
            // larger.
            var startIndex = GetDirtyStartIndex();
            var showCount = GetMaxShowItemNum();
            if (isAdd)
            {
                dirtyEndIndex = startIndex < showCount ? startIndex : showCount;
            }
            else
            {
                dirtyEndIndex = startIndex > showCount ? startIndex : showCount;
            }
        }

        //计算脏数据的结束索引
        public virtual void CalcDirtyEndIndex(int dirtyStartIndex)
        {
            // The last index of a full window that begins at dirtyStartIndex.
            dirtyEndIndex = dirtyStartIndex + GetMaxShowItemNum() - 1;
        }

        public int GetWholeTotalPage()
        {
            // Rounds up so a partial last page counts.
            return Mathf.CeilToInt(GetRealTotalPagef());
        }

        public virtual float GetRealTotalPagef()
        {
            // Pages are content length over viewport length: 1090 / 500 = 2.18, so
            // GetWholeTotalPage gives 3.
            Vector2 totalSize = _content.rect.size;
            if (_layoutStyle == LayoutStyle.Horizontal)
            {
                return totalSize.x / _viewportSize.x;
            }
            else
            {
                return totalSize.y / _viewportSize.y;
            }
        }

        public int GetWholePrevPage()
        {
            // Truncates the fractional current page, then steps: with 1.09 the previous page is 0
            // and the next is 2.
            return (int)GetRealCurrentPagef() - 1;
        }

        public int GetWholeNextPage()
        {
            return (int)GetRealCurrentPagef() + 1;
        }

        public int GetWholeCurrentPage()
        {
            // Rounds up, so 1.09 gives 2.
            return Mathf.CeilToInt(GetRealCurrentPagef());
        }

        public float GetRealCurrentPagef()
        {
            float curpage = 0;
            float totalpage = GetRealTotalPagef();
            if (_layoutStyle == LayoutStyle.Horizontal)
            {
                curpage = totalpage * _scrollRect.horizontalNormalizedPosition;
            }
            else
            {
                // ScrollRect's vertical normalized position is 1 at the top, so it is inverted to
                // grow while scrolling down.
                curpage = totalpage * (1 - _scrollRect.verticalNormalizedPosition);
            }
            return curpage;
        }
        #endregion

        #region 渲染器管理
        protected virtual GameObject GetItemRenderer(int i)
        {
            GameObject gameobj;
            // The pool grows lazily: a renderer is created only when slot i is not yet in the
            // list.
            if (i >= _itemRenderers.Count)
            {
                gameobj = GameObject.Instantiate<GameObject>(_itemPrefab);
                gameobj.transform.SetParent(_content, false);
                gameobj.transform.localScale = Vector3.one;
                var rt = gameobj.transform as RectTransform;
                // A centered pivot and centered anchors measure anchoredPosition from the content
                // center, the frame GetItemAnchor returns.
                rt.pivot = new Vector2(.5f, .5f);
                rt.anchorMin = new Vector2(.5f, .5f);
                rt.anchorMax = new Vector2(.5f, .5f);

                var itemRendererView = gameobj.GetComponent<ItemRendererView>();
                itemRendererView.SetDataAdapter(_dataAdapter);
                // Any item resize re-lays out the whole list through OnItemViewResize.
                itemRendererView.onResize.AddListener(OnItemViewResize);
                _itemRenderers.Add(gameobj);
            }
            else
            {
                gameobj = _itemRenderers[i];
            }
            // ResetContentSize may have hidden this renderer, so each one handed out is turned
            // back on.
            gameobj.SetActive(true);
            return gameobj;
        }

        void OnItemViewResize()
        {
            // 项渲染器当项被选中的时候，会执行缩放。
            // 外部可以调用这里的方法刷新容器为项缩放留出的位置。
            ResetContentSize();
            UpdateVisuals(true);
        }

        /// <summary>
        /// 刷新视口
        /// 标准流程：
        /// 计算脏数据的起点
        /// 计算脏数据的终点
        /// 标记脏数据
        /// </summary>
        public virtual void UpdateVisuals(bool isAllDirty)
        {
            // 数据起始索引
            var startIndex = GetDirtyStartIndex();
            // 最大显示数量
            var maxShowNum = GetMaxShowItemNum();
            // 数据总数
            var totalCount = _dataAdapter.Count;

            // A full redraw sets the end one window past the start, capped at the item count;
            // otherwise dirtyEndIndex still holds the previous pass's start.
            if (isAllDirty)
            {
                dirtyEndIndex = Math.Min(maxShowNum + startIndex, totalCount);
            }

            // 如果起点和终点相同，没有东西渲染
            // 如果数据源数量为0 没有东西渲染
            if (dirtyEndIndex == startIndex || totalCount == 0)
            {
                return;
            }

            var first = 0;
            var last = 0;

            // 正坐标系	
            if (startIndex > dirtyEndIndex)
            {
                // Scrolled forward: items from the old start up to the new one left the view, and
                // i + maxShowNum below turns each into the item entering at the far edge.
                first = dirtyEndIndex;
                last = startIndex;
            }
            // 倒坐标系
            else if (startIndex < dirtyEndIndex)
            {
                first = startIndex;
                // Scrolled back or full redraw: from the new start, never more than one pool's
                // worth.
                last = Math.Min(dirtyEndIndex, startIndex + maxShowNum);
            }

            for (var i = first; i < last; i++)
            {
                // Example, pool 6, old start 2, new start 4: i = 2, 3 give data 8, 9 on renderers
                // 2, 3, which held items 2, 3 that just left.
                var dataIndex = startIndex > dirtyEndIndex ? i + maxShowNum : i;

                // Data indexes rise with i, so the first one past the end ends the loop.
                if (dataIndex >= totalCount) break;

                var anchor = GetItemAnchor(dataIndex);
                var gameobj = GetItemRenderer(dataIndex % maxShowNum);
                var itemView = gameobj.GetComponent<ItemRendererView>();
                itemView.SetDataIndex(dataIndex, true);
                (gameobj.transform as RectTransform).anchoredPosition = anchor;
            }
            // Kept as the reference point for the next incremental pass.
            dirtyEndIndex = startIndex;
        }

        protected virtual void HideNoUseItems(int usedCount)
        {
            for (var i = usedCount; i < _itemRenderers.Count; i++)
            {
                _itemRenderers[i].SetActive(false);
            }
        }
        #endregion

        protected void OnScrollRectValueChanged(Vector2 pos)
        {
            UpdateVisuals(false);
        }

        protected virtual void ResetContentSize()
        {
            // Every caller runs UpdateVisuals right after this, which turns the renderers in view
            // back on.
            _content.sizeDelta = CalcContentSize();
            // 隐藏掉所有渲染器
            HideNoUseItems(0);
        }

        public virtual void Dispose()
        {
            // The null checks allow Dispose before Initialize. Resize listeners are removed before
            // each renderer is destroyed.
            if (_dataAdapter != null)
            {
                _dataAdapter.OffDataChanged(OnDataChanged);
                _dataAdapter.OffDataReseted(OnDataReseted);
            }

            if (_scrollRect != null)
            {
                _scrollRect.onValueChanged.RemoveListener(OnScrollRectValueChanged);
            }

            for (int i = 0; i < _itemRenderers.Count; i++)
            {
                var obj = _itemRenderers[i];
                var view = obj.GetComponent<ItemRendererView>();
                view.onResize.RemoveAllListeners();
                GameObject.Destroy(obj);
            }
            _itemRenderers.Clear();
        }

        void OnDataChanged(int index)
        {
            // The index is not used: any change resizes the content, hides all renderers and
            // redraws the whole window.
            ResetContentSize();
            // 有可能插入在前面，不能用脏数据优化了
            Debug.LogWarning("TODO减少重绘次数");
            UpdateVisuals(true);
        }

        void OnDataReseted()
        {
            ResetContentSize();
            UpdateVisuals(true);
        }
    }
}
