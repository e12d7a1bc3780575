/*
 * Keeps a private copy of a list plus a list of selected items, with index- and item-based read,
 * insert, update, remove and select operations that notify subscribers. Reset notifications are
 * sent at once. Data-changed and selection-changed notifications wait for the end of the frame in
 * a coroutine, and a flag makes several edits in one frame produce one callback. Removing data
 * also removes those items from the selection. Selection and item-based removal match items by
 * List equality, so equal items are not told apart. LayoutContainer subscribes to the reset and
 * change events to redraw.
 */
namespace UnityEngine.UI.Extensions
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 数据转换器
    /// </summary>
    public class ListDataAdapter<T> : IListDataAdapter, IDisposable
    {
        #region 数据
        /// <summary>原始数据</summary>
        private List<T> _dataSource;
        /// <summary>选中</summary>
        private List<T> _selectedItems = new List<T>();
        #endregion

        #region 事件 和 事件通知
        /// <summary>数据重置通知</summary>
        private Action _dataReseted;
        /// <summary>数据改变通知</summary>
        private Action<int> _dataChanged;
        /// <summary>选中改变</summary>
        private Action _dataSelectChanged;

        /// <summary>
        /// Matches the value List.IndexOf returns for an absent item; Update(items, indexes) also
        /// starts from it.
        /// </summary>
        private const int UNKOWN_INDEX = -1;

        // 数据变化的通知有一个流程，往控件发布数据源最新状态需要遍历数据源
        // 如果操作数据后立刻触发通知，一个操作后发一个通知。连续增加数据操作会反复遍历，导致异常。
        // 下面的方案 在一帧内，连续执行多个操作，只会进行一次通知
        private bool _NotifyDataChangedBlock = false;
        /// <summary>
        /// Each flag stays true from the first notification request in a frame until its coroutine
        /// resumes at the end of that frame; requests in between are absorbed.
        /// </summary>
        private bool _NotifyDataSelectChengedBlock = false;
        #endregion

        //------------------------------------ API --------------------------------------
        public ListDataAdapter() { }

        public object context { get; set; }

        public int Count
        {
            // 0 before SetDatas and after Dispose.
            get { return _dataSource != null ? _dataSource.Count : 0; }
        }

        #region 事件
        //------------------------------- 数据事件相关 ----------------------------------
        public void OnDataReseted(Action callback) { _dataReseted += callback; }
        public void OffDataReseted(Action callback) { _dataReseted -= callback; }
        public void OnDataChanged(Action<int> callback) { _dataChanged += callback; }
        public void OffDataChanged(Action<int> callback) { _dataChanged -= callback; }
        public void OnSelectChanged(Action callback) { _dataSelectChanged += callback; }
        public void OffSelectChanged(Action callback) { _dataSelectChanged -= callback; }
        #endregion

        #region 数据API
        //-------------------------- 数据 API ----------------------------
        public void SetDatas(IList<T> dataSource)
        {
            // The input is copied, so later edits to the caller's list are not seen. Selection is
            // cleared because it may name old items, and the reset is sent at once, not deferred.
            _dataSource = new List<T>(dataSource);
            _selectedItems.Clear();
            NotifyDataReseted();
        }

        public List<T> DataCopy()
        {
            // Returns a copy; SetDatas must have run first.
            return new List<T>(_dataSource);
        }

        public T Get(int index)
        {
            // Indexes past the end, and calls before SetDatas, return default(T) instead of
            // throwing.
            if (_dataSource != null && _dataSource.Count > index)
            {
                return _dataSource[index];
            }
            return default(T);
        }

        public List<T> Get(IList<int> indexes)
        {
            List<T> ret = new List<T>();
            var totalCount = _dataSource != null ? _dataSource.Count : 0;
            foreach (var index in indexes)
            {
                // Invalid indexes are skipped, and the order and duplicates of valid ones are
                // kept, so the result can be shorter than indexes.
                if (index >= 0 && totalCount > index)
                {
                    ret.Add(_dataSource[index]);
                }
            }
            return ret;
        }

        public List<T> Get(Predicate<T> pred)
        {
            // Returns null, not an empty list, before SetDatas.
            return _dataSource != null ? _dataSource.FindAll(pred) : null;
        }

        public List<T> GetSelected()
        {
            return new List<T>(_selectedItems);
        }

        public T GetLastSelected()
        {
            // Select appends, so the last entry is the most recently selected item.
            return _selectedItems.Count > 0 ? _selectedItems[_selectedItems.Count - 1] : default(T);
        }
        //--------------------------------- 数据增 -----------------------------------
        public void Insert(T item, int index)
        {
            // Ignored before SetDatas; the insertion index is what listeners receive.
            if (_dataSource != null)
            {
                _dataSource.Insert(index, item);
                NotifyDataChanged(index);
            }
        }
        public void Insert(IList<T> items, int index)
        {
            if (_dataSource != null)
            {
                _dataSource.InsertRange(index, items);
                NotifyDataChanged(index);
            }
        }
        //--------------------------------- 数据改 -----------------------------------
        public bool Update(T item, int index)
        {
            // Replaces in place and queues a change notification; out-of-range indexes change
            // nothing and return false.
            if (index >= 0 && _dataSource != null && _dataSource.Count > index)
            {
                _dataSource[index] = item;
                NotifyDataChanged(index);
                return true;
            }
            return false;
        }

        public int Update(IList<T> items, IList<int> indexes)
        {
            if (_dataSource != null && items != null && indexes != null)
            {
                // Pairs items[i] with indexes[i] for the shorter list, also capped at the source
                // length: 3 items, 2 indexes and 10 source entries give count 2. Out-of-range
                // indexes are skipped but still counted in the return value.
                var count = Math.Min(Math.Min(items.Count, indexes.Count), _dataSource.Count);
                if (count > 0)
                {
                    int last_index = UNKOWN_INDEX;
                    for (int i = 0; i < count; i++)
                    {
                        last_index = indexes[i];
                        if (last_index >= 0 && last_index < _dataSource.Count)
                        {
                            T item = items[i];
                            _dataSource[last_index] = item;
                        }
                    }
                    // A single pair reports its index; a batch reports -1.
                    NotifyDataChanged(count == 1 ? last_index : -1);
                }
                return count;
            }
            return 0;
        }

        //--------------------------------- 数据删 -----------------------------------
        public bool Remove(T item)
        {
            if (_dataSource != null)
            {
                // Only the first equal element is removed, then the item is also taken out of the
                // selection.
                var index = _dataSource.IndexOf(item);
                if (index != UNKOWN_INDEX)
                {
                    _dataSource.RemoveAt(index);
                    NotifyDataChanged(index);
                    UnSelect(item);
                    return true;
                }
            }
            return false;
        }

        public bool Remove(int index)
        {
            var totalCount = _dataSource != null ? _dataSource.Count : 0;
            if (index >= 0 && index < totalCount)
            {
                // The item is read before RemoveAt so it can still be unselected.
                T item = _dataSource[index];
                _dataSource.RemoveAt(index);
                NotifyDataChanged(index);
                UnSelect(item);
                return true;
            }
            return false;
        }

        public int Remove(IList<T> items)
        {
            if (_dataSource != null && _dataSource.Count > 0)
            {
                int n = 0;
                foreach (var item in items)
                {
                    // Each entry removes one equal element, and n counts those found.
                    if (_dataSource.Remove(item)) ++n;
                }
                if (n > 0)
                {
                    NotifyDataChanged(-1);
                    UnSelect(items);
                }
                return n;
            }
            return 0;
        }
        public void Remove(IList<int> indexes)
        {
            if (_dataSource != null && _dataSource.Count > 0)
            {
                var list = new List<T>();
                // Example with 8 items and indexes {5, 1, 5, 9}: 9 is dropped, the two 5s
                // collapse, and removal runs 5 then 1.
                var totalCount = _dataSource.Count;
                // Indexes are removed from highest to lowest, so earlier removals do not shift the
                // indexes still to be removed.
                foreach (var index in indexes.Where(i => i >= 0 && totalCount > i).Distinct().OrderByDescending(i => i))
                {
                    list.Add(_dataSource[index]);
                    _dataSource.RemoveAt(index);
                }
                if (list.Count > 0)
                {
                    NotifyDataChanged(-1);
                    UnSelect(list);
                }
            }
        }
        public int Remove(Predicate<T> pred)
        {
            if (_dataSource != null)
            {
                // Matches are collected before RemoveAll so they can be unselected afterwards.
                var list = _dataSource.FindAll(pred);
                var n = _dataSource.RemoveAll(pred);
                if (n > 0)
                {
                    NotifyDataChanged(-1);
                    // 连锁改变
                    UnSelect(list);
                }
                return n;
            }
            return 0;
        }

        public void RemoveAll()
        {
            if (_dataSource != null)
            {
                // The data clear goes out as an immediate reset; the selection is emptied
                // directly, with no selection-changed notification queued.
                _dataSource.Clear();
                // 数据清空，选中类必须清空
                if (_selectedItems.Count > 0)
                {
                    _selectedItems.Clear();
                }
                NotifyDataReseted();
            }
        }

        //----------------------- 选中数据项 API --------------------------
        public void Select(T item)
        {
            // Only items in the source and not yet selected are added, so the selection holds no
            // duplicates.
            if (_dataSource != null && _dataSource.Contains(item) && !_selectedItems.Contains(item))
            {
                _selectedItems.Add(item);
                NotifyDataSelectChenged();
            }
        }
        public void Select(int index)
        {
            if (_dataSource != null && _dataSource.Count > index)
            {
                var item = _dataSource[index];
                if (!_selectedItems.Contains(item))
                {
                    _selectedItems.Add(item);
                    NotifyDataSelectChenged();
                }
            }
        }

        public bool IsSelected(T item)
        {
            return _selectedItems.Contains(item);
        }

        public bool IsSelected(int index)
        {
            if (index >= 0 && index < _dataSource.Count)
            {
                return IsSelected(_dataSource[index]);
            }
            return false;
        }

        /// <summary>单选(不选择其他数据)</summary>
        public void Radio(T item)
        {
            // Both calls queue selection notifications in the same frame, so listeners get one
            // callback that sees the final one-item selection.
            UnSelectAll();
            Select(item);
        }
        public void Radio(int index)
        {
            UnSelectAll();
            Select(index);
        }
        public void Select(IList<T> items)
        {
            if (_dataSource != null)
            {
                // A batch queues at most one notification.
                bool needToUpdateSelectState = false;
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    if (_dataSource.Contains(item) && !_selectedItems.Contains(item))
                    {
                        _selectedItems.Add(item);
                        needToUpdateSelectState = true;
                    }
                }
                if (needToUpdateSelectState)
                {
                    NotifyDataSelectChenged();
                }
            }
        }
        public void Select(Predicate<T> pred)
        {
            if (_dataSource != null)
            {
                // Matches come from the source, so only present items can be selected.
                var list = _dataSource.FindAll(pred);
                bool needToUpdateSelectState = false;
                for (int i = 0; i < list.Count; i++)
                {
                    var item = list[i];
                    if (!_selectedItems.Contains(item))
                    {
                        needToUpdateSelectState = true;
                        _selectedItems.Add(item);
                    }
                }
                if (needToUpdateSelectState)
                {
                    NotifyDataSelectChenged();
                }
            }
        }
        public void SelectAll()
        {
            // Selection is rebuilt as the whole source in source order; a notification is queued
            // only when the selected count differed from the source count.
            var needToUpdateSelectState = _selectedItems.Count != _dataSource.Count;
            _selectedItems.Clear();
            _selectedItems.AddRange(_dataSource);
            if (needToUpdateSelectState)
            {
                NotifyDataSelectChenged();
            }
        }
        public void UnSelect(T item)
        {
            if (_selectedItems.Remove(item))
            {
                NotifyDataSelectChenged();
            }
        }
        public void UnSelect(int index)
        {
            if (index >= 0 && _dataSource != null && _dataSource.Count > index && _selectedItems.Remove(_dataSource[index]))
            {
                NotifyDataSelectChenged();
            }
        }
        public void UnSelect(IList<T> items)
        {
            if (_selectedItems.Count > 0)
            {
                bool changed = false;
                foreach (var item in items)
                {
                    // Remove comes first so it still runs once changed is true; with the operands
                    // swapped, || would skip it.
                    changed = _selectedItems.Remove(item) || changed;
                }
                if (changed)
                {
                    NotifyDataSelectChenged();
                }
            }
        }
        public void UnSelect(IList<int> indexes)
        {
            if (_dataSource != null && _selectedItems.Count > 0)
            {
                // Indexes are resolved to items before any removal; invalid ones are skipped.
                var items = new List<T>();
                var totalCount = _dataSource.Count;
                foreach (var index in indexes)
                {
                    if (totalCount > index && index >= 0)
                    {
                        items.Add(_dataSource[index]);
                    }
                }
                var changed = false;
                foreach (var item in items)
                {
                    changed = _selectedItems.Remove(item) || changed;
                }
                if (changed) NotifyDataSelectChenged();
            }
        }

        public void UnSelect(Predicate<T> pred)
        {
            if (_selectedItems.RemoveAll(pred) > 0)
            {
                NotifyDataSelectChenged();
            }
        }
        public void UnSelectAll()
        {
            if (_selectedItems.Count > 0)
            {
                _selectedItems.Clear();
                NotifyDataSelectChenged();
            }
        }

        #endregion

        #region 内部事件通知
        // 由于是一帧内多数据源频繁变照的过滤和排序，会造成性能问题
        // 以下代码段 确保本帧只会最后一次执行的数据源改变事件通知 打断前一次执行的事件。
        public void NotifyDataChanged(int index)
        {
            // Only the first call in a frame starts a coroutine, so its index is the one
            // delivered: an Insert at 3 and a Remove at 7 in one frame give one callback with 3.
            if (!_NotifyDataChangedBlock)
            {
                _NotifyDataChangedBlock = true;
                ListDataDispacther.Instance.StartCoroutine(_NotifyDataChanged(index));
            }
        }

        System.Collections.IEnumerator _NotifyDataChanged(int index)
        {
            yield return new UnityEngine.WaitForEndOfFrame();
            // The flag is cleared before the callback, so a listener that edits data queues a
            // fresh notification for a later frame instead of having it absorbed.
            _NotifyDataChangedBlock = false;
            if (_dataChanged != null)
            {
                _dataChanged(index);
            }
        }

        void NotifyDataSelectChenged()
        {
            if (!_NotifyDataSelectChengedBlock)
            {
                _NotifyDataSelectChengedBlock = true;
                ListDataDispacther.Instance.StartCoroutine(_NotifyDataSelectChenged());
            }
        }

        /// <summary>
        /// Resets are delivered synchronously and are not coalesced.
        /// </summary>
        void NotifyDataReseted()
        {
            if (_dataReseted != null)
            {
                _dataReseted();
            }
        }
        System.Collections.IEnumerator _NotifyDataSelectChenged()
        {
            yield return new UnityEngine.WaitForEndOfFrame();
            _NotifyDataSelectChengedBlock = false;
            if (_dataSelectChanged != null)
            {
                _dataSelectChanged();
            }
        }
        #endregion

        /// <summary>
        /// Clears the selection, drops the source so Count reports 0, and detaches the data-changed
        /// and selection-changed listeners.
        /// </summary>
        public void Dispose()
        {
            _selectedItems.Clear();
            _dataSource = null;
            _dataChanged = null;
            _dataSelectChanged = null;
        }
    }
}
