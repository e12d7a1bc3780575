/*
 * Lays out list items as a grid inside a ScrollRect, on top of the single-line LayoutContainer.
 * OnInitialize derives row and column counts from viewport, item size and spacing.
 * GetDirtyStartIndex turns the content's scroll offset into the first visible item, and
 * UpdateVisuals fills the items entering view into pooled renderers placed by GetItemAnchor, which
 * maps a grid slot to a position from the content center. When layout and float directions match,
 * items run along the float direction: with fewer items than the pool the slot-to-anchor mapping
 * is changed, otherwise the slot-to-data mapping is changed in blocks of rows times columns.
 */
namespace UnityEngine.UI.Extensions
{
    using System;

    /// <summary>
    /// Adds grid counts to the base state; all of them are set in OnInitialize, which the base
    /// Initialize calls before any sizing or drawing.
    /// </summary>
    public class FloatLayoutContainer : LayoutContainer
    {
        /// <summary>行数</summary>
        protected int _rowCount;
        /// <summary>列数</summary>
        protected int _colCount;

        /// <summary>页内数量</summary>
        protected int _pageItemCount;

        /// <summary>一个块可排放的项的最大数量</summary>
        protected int _maxItemCount;

        /// <summary>双坐标系中偏移值的单位</summary>
        protected int _rowOffsetCount;
        /// <summary>双坐标系中偏移值的单位</summary>
        protected int _colOffsetCount;

        public FloatLayoutContainer() : base() { }

        /// <summary>
        /// Along the scroll axis the count is rounded up so a partly visible line still counts;
        /// across it the count is floored and kept at least 1. Example, horizontal layout, 500x300
        /// viewport, 100x80 items, 10x10 spacing: rows = floor(300/90) = 3, columns = ceil(500/110)
        /// = 5.
        /// </summary>
        protected override void OnInitialize()
        {
            if (_layoutStyle == LayoutStyle.Horizontal)
            {
                // 计算行列数 保证大于等于1  布局浮动时，行列的起始默认是1					
                _rowCount = Math.Max(1, Mathf.FloorToInt(_viewportSize.y / (_itemSize.y + _spacing.y)));
                _colCount = Mathf.CeilToInt(_viewportSize.x / (_itemSize.x + _spacing.x));
            }
            else
            {
                _rowCount = Mathf.CeilToInt(_viewportSize.y / (_itemSize.y + _spacing.y));
                _colCount = Math.Max(1, Mathf.FloorToInt(_viewportSize.x / (_itemSize.x + _spacing.x)));
            }

            _pageItemCount = _colCount * _colCount;

            // 跳跃行/列数量
            _rowOffsetCount = _floatStyle == FloatStyle.Horizontal ? _rowCount : 0;
            _colOffsetCount = _floatStyle == FloatStyle.Vertical ? _colCount : _colCount;

            // The pool is one grid plus one extra line for items partly scrolled in: 3*5 + 3 = 18
            // in the example with horizontal float. In the matched layout/float cases, subtracting
            // the offset count in UpdateVisuals gives back rows*columns as the block size.
            _maxItemCount = _rowCount * _colCount + (_floatStyle == FloatStyle.Horizontal ? _rowCount : _colCount);
        }

        /// <summary>
        /// dirtyEndIndex holds the previous pass's start, or the end of a full window when
        /// isAllDirty, and only items between it and the new start are drawn.
        /// </summary>
        public override void UpdateVisuals(bool isAllDirty)
        {
            var startIndex = GetDirtyStartIndex();
            var maxShowNum = GetMaxShowItemNum();
            var totalCount = _dataAdapter.Count;

            if (isAllDirty)
            {
                dirtyEndIndex = Math.Min(maxShowNum + startIndex, totalCount);
            }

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
                // i + maxShowNum below gives the slots entering at the far edge.
                first = dirtyEndIndex;
                last = startIndex;
            }
            // 倒坐标系
            else if (startIndex < dirtyEndIndex)
            {
                // Scrolled back, or a full redraw: draw from the new start up to the old start or
                // the window end.
                first = startIndex;
                last = dirtyEndIndex;
            }

            // 显示总数小于显示数量
            if (totalCount < maxShowNum)
            {
                // With fewer items than the pool, each item keeps its slot number and only its
                // anchor is remapped so items read along the float direction.
                for (var i = first; i < last; i++)
                {
                    var floatIndex = startIndex > dirtyEndIndex ? i + maxShowNum : i;

                    var dataIndex = floatIndex;
                    var anchorOffsetIndex = floatIndex;

                    if (_layoutStyle == LayoutStyle.Horizontal && _floatStyle == FloatStyle.Horizontal)
                    {
                        // floatIndex is read row by row and turned into the column-major slot
                        // GetItemAnchor reads in horizontal layout. With 3 rows and 5 columns,
                        // floatIndex 6 is row 1, column 1, so anchorOffsetIndex = 1 + 1*3 = 4,
                        // read back as row 4%3 = 1, column 4/3 = 1.
                        var col = floatIndex % _colCount;
                        var row = floatIndex / _colCount;
                        dataIndex = floatIndex;
                        anchorOffsetIndex = row + col * _rowCount;
                    }
                    else if (_layoutStyle == LayoutStyle.Vertical && _floatStyle == FloatStyle.Vertical)
                    {
                        // floatIndex is read column by column and turned into the row-major slot
                        // used in vertical layout. With 4 rows and 3 columns, floatIndex 5 is row
                        // 1, column 1, giving 1*3 + 1 = 4, read back as row 4/3 = 1, column 4%3 =
                        // 1.
                        var row = floatIndex % _rowCount;
                        var col = floatIndex / _rowCount;
                        dataIndex = floatIndex;
                        anchorOffsetIndex = row * _colCount + col;
                    }

                    if (dataIndex < totalCount)
                    {
                        var anchor = GetItemAnchor(anchorOffsetIndex);
                        // Renderers are reused by slot modulo the pool size, so the slot leaving
                        // the view hands its renderer to the one entering.
                        var gameobj = GetItemRenderer(floatIndex % maxShowNum);
                        var itemView = gameobj.GetComponent<ItemRendererView>();
                        itemView.SetDataIndex(dataIndex, true);
                        (gameobj.transform as RectTransform).anchoredPosition = anchor;
                    }
                }
            }
            else
            {
                // With a full pool, slots keep their grid position and the data index is remapped
                // instead, one rows*columns block at a time.
                for (var i = first; i < last; i++)
                {
                    var floatIndex = startIndex > dirtyEndIndex ? i + maxShowNum : i;

                    var dataIndex = floatIndex;
                    var anchorOffsetIndex = floatIndex;

                    if (_layoutStyle == LayoutStyle.Horizontal && _floatStyle == FloatStyle.Horizontal)
                    {
                        // 除以行数(依次排完一行) 乘以行数(本行偏移几行) 加上列数(0123中的3)
                        var quotient = dataIndex / (_maxItemCount - _rowOffsetCount) * (_maxItemCount - _rowOffsetCount);
                        // Example with 3 rows and 5 columns (block 15): slot 16 sits in column 5,
                        // row 1; quotient = 15, remainder = 16%3 = 1, rowOffsetCount = (16/3)%5 =
                        // 0, so dataIndex = 15 + 1*5 + 0 = 20.
                        var remainder = dataIndex % _rowCount;
                        var rowOffsetCount = (dataIndex / _rowCount) % _colCount;
                        dataIndex = quotient + remainder * _colCount + rowOffsetCount;
                    }
                    else if (_layoutStyle == LayoutStyle.Vertical && _floatStyle == FloatStyle.Vertical)
                    {
                        // Column-first form of the same scheme: with 4 rows and 3 columns (block
                        // 12), slot 7 is row (7/3)%4 = 2, column 7%3 = 1, so dataIndex = 0 + 2 +
                        // 1*4 = 6.
                        var quotient = dataIndex / (_maxItemCount - _colOffsetCount) * (_maxItemCount - _colOffsetCount);
                        var remainder = (dataIndex / _colCount) % _rowCount;
                        var colOffsetCount = dataIndex % _colCount;
                        dataIndex = quotient + remainder + colOffsetCount * _rowCount;
                    }

                    // Remapped indexes do not rise steadily with i, so slots past the data end are
                    // skipped and the loop goes on.
                    if (dataIndex < totalCount)
                    {
                        var anchor = GetItemAnchor(anchorOffsetIndex);
                        var gameobj = GetItemRenderer(floatIndex % maxShowNum);
                        var itemView = gameobj.GetComponent<ItemRendererView>();
                        itemView.SetDataIndex(dataIndex, true);

                        (gameobj.transform as RectTransform).anchoredPosition = anchor;
                    }
                }
            }
            // Kept as the reference point for the next incremental pass.
            dirtyEndIndex = startIndex;
        }

        /// <summary>
        /// Horizontal layout reads index column-major (row = index % rows, column = index / rows);
        /// vertical reads it row-major (row = index / columns, column = index % columns).
        /// </summary>
        public override Vector2 GetItemAnchor(int index)
        {
            Vector2 originPivot = Vector2.zero;
            Vector2 offset = Vector2.zero;
            var contentSize = _content.rect.size;

            int indexX = 0;
            int indexY = 0;

            if (_layoutStyle == LayoutStyle.Horizontal)
            {
                indexX = index % _rowCount;     // 余数
                indexY = index / _rowCount;       // 商数

                originPivot.x = (-contentSize.x + _itemSize.x) / 2;
                // Centers the rows vertically: 3 rows of 80 with spacing 10 give 90, so rows sit
                // at 90, 0 and -90.
                originPivot.y = (_itemSize.y + _spacing.y) * (_rowCount - 1) / 2;
            }
            else
            {
                indexX = index / _colCount;     // 商数
                indexY = index % _colCount;       // 余数

                // Centers the columns horizontally; 3 columns of 100 with spacing 10 start at
                // -110.
                originPivot.x = -(_itemSize.x + _spacing.x) * (_colCount - 1) / 2; // 从0坐标系的左侧起始（_colCount － 1）
                originPivot.y = (contentSize.y - _itemSize.y) / 2;
            }

            offset.x += indexY * (_itemSize.x + _spacing.x);
            offset.y = -indexX * (_itemSize.y + _spacing.y);

            if (_layoutStyle == LayoutStyle.Horizontal)
            {
                switch (_alignmentStyle)
                {
                    case AlignmentStyle.Top:
                        offset.y = (contentSize.y - _itemSize.y) / 2;
                        break;
                    case AlignmentStyle.Bottom:
                        offset.y = -(contentSize.y - _itemSize.y) / 2;
                        break;
                }
            }
            else
            {
                switch (_alignmentStyle)
                {
                    case AlignmentStyle.Left:
                        offset.x = -(contentSize.x - _itemSize.x) / 2;
                        break;
                    case AlignmentStyle.Right:
                        offset.x = (contentSize.x - _itemSize.x) / 2;
                        break;
                }
            }

            return originPivot + offset;
        }

        /// <summary>
        /// The scroll-axis length counts lines: the item count divided by one line's capacity
        /// (columns in vertical layout, rows in horizontal), rounded up. The cross axis stays 0.
        /// </summary>
        public override Vector2 CalcContentSize()
        {
            Vector2 size = Vector2.zero;

            var totalCount = _dataAdapter.Count;
            var maxWidthCount = Mathf.CeilToInt(totalCount * 1f / (_layoutStyle == LayoutStyle.Vertical ? _colCount : _rowCount));

            // 显示总数小于显示数量
            if (totalCount < GetMaxShowItemNum())
            {
                // 直接设置为原始输入的大小，应该是为了防止溢出
                size = _viewportSize;
            }
            else
            {
                // When layout and float match, the line count is padded up to whole blocks so the
                // last remapped block has room.
                if (_layoutStyle == LayoutStyle.Vertical && _floatStyle == FloatStyle.Vertical)
                {
                    maxWidthCount += maxWidthCount % _rowCount > 0 ? _rowCount - maxWidthCount % _rowCount : 0;
                }
                else if (_layoutStyle == LayoutStyle.Horizontal && _floatStyle == FloatStyle.Horizontal)
                {
                    // Example, 3 rows and 5 columns, 20 items: ceil(20/3) = 7 columns, padded to
                    // 10, width 10*100 + 9*10 = 1090.
                    maxWidthCount += maxWidthCount % _colCount > 0 ? _colCount - maxWidthCount % _colCount : 0;
                }
            }

            if (_layoutStyle == LayoutStyle.Horizontal)
            {
                size.x = _itemSize.x * maxWidthCount + _spacing.x * (maxWidthCount > 0 ? maxWidthCount - 1 : maxWidthCount);
                size.y = 0;
            }
            else
            {
                size.y = _itemSize.y * maxWidthCount + _spacing.y * (maxWidthCount > 0 ? maxWidthCount - 1 : maxWidthCount);
                size.x = 0;
            }

            return size;
        }

        /// <summary>
        /// Content moves left as it scrolls horizontally, so x is negated. Example: x = -230 with
        /// 110 per column gives column 2, times 3 rows = item 6, the first item of that column.
        /// </summary>
        public override int GetDirtyStartIndex()
        {
            Vector2 anchoredPosition = _content.anchoredPosition;
            int contentOffsetIndex = 0;
            switch (_layoutStyle)
            {
                case LayoutStyle.Horizontal:
                    anchoredPosition.x *= -1;
                    contentOffsetIndex = (int)(anchoredPosition.x / (_itemSize.x + _spacing.x));
                    contentOffsetIndex *= _rowCount;
                    break;
                case LayoutStyle.Vertical:
                    contentOffsetIndex = (int)(anchoredPosition.y / (_itemSize.y + _spacing.y));
                    contentOffsetIndex *= _colCount;
                    break;
            }
            return Mathf.Clamp(contentOffsetIndex, 0, _dataAdapter.Count - 1);
        }

        /// <summary>
        /// One screen's grid, without the extra line the pool carries.
        /// </summary>
        public override int GetPageItemNum() { return _rowCount * _colCount; }

        public override int GetMaxShowItemNum() { return _maxItemCount; }
    }
}
