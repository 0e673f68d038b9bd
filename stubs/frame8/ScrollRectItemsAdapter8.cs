// Replacement for frame8's ScrollRectItemsAdapter8: a list adapter over a UnityEngine.UI.ScrollRect. Without
// virtualization: one views holder per item, each filled by the game's InitOrUpdateItemViewHolder, its
// root placed under the scroll's content one after another along the scroll axis.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
    [Serializable]
    public class BaseParams
    {
        public ScrollRect scrollRect;
    }

    public class BaseItemViewsHolder
    {
        public RectTransform root;
        public int itemIndex;

        public virtual void CollectViews()
        {
        }
    }

    public abstract class ScrollRectItemsAdapter8<TParams, TItemViewsHolder> : IDisposable
        where TParams : BaseParams
        where TItemViewsHolder : BaseItemViewsHolder, new()
    {
        protected TParams _Params;
        private readonly List<TItemViewsHolder> holders = new List<TItemViewsHolder>();
        private Action smoothStep;

        protected abstract float GetItemHeight(int index);

        protected abstract float GetItemWidth(int index);

        protected abstract void InitOrUpdateItemViewHolder(TItemViewsHolder newOrRecycled);

        public void Init(TParams parameters)
        {
            _Params = parameters;
        }

        // Items past the count go; each item below it gets a holder (new ones appended) and is updated.
        public virtual void ChangeItemCountTo(int itemsCount)
        {
            if (_Params == null) return;
            while (holders.Count > itemsCount)
            {
                TItemViewsHolder last = holders[holders.Count - 1];
                holders.RemoveAt(holders.Count - 1);
                if (last.root) UnityEngine.Object.Destroy(last.root.gameObject);
            }
            for (int i = 0; i < itemsCount; i++)
            {
                if (i == holders.Count) holders.Add(new TItemViewsHolder());
                TItemViewsHolder holder = holders[i];
                holder.itemIndex = i;
                InitOrUpdateItemViewHolder(holder);
                if (holder.root) holder.root.SetParent(Content, false);
            }
            NotifyScrollViewSizeChanged();
        }

        // Lays the items out again from their sizes and sizes the content to them.
        public void NotifyScrollViewSizeChanged()
        {
            if (_Params == null) return;
            bool horizontal = _Params.scrollRect.horizontal;
            float offset = 0f;
            for (int i = 0; i < holders.Count; i++)
            {
                RectTransform root = holders[i].root;
                if (root) root.anchoredPosition = horizontal ? new Vector2(offset, 0f) : new Vector2(0f, -offset);
                offset += horizontal ? GetItemWidth(i) : GetItemHeight(i);
            }
            Content.SetSizeWithCurrentAnchors(horizontal ? RectTransform.Axis.Horizontal : RectTransform.Axis.Vertical, offset);
        }

        public void ScrollTo(int itemIndex)
        {
            if (_Params == null || holders.Count == 0) return;
            StopSmoothScroll();
            SetScroll(TargetOf(itemIndex));
        }

        // Scrolls there over the duration in frames; onProgress gets the fraction done and may stop it by
        // answering false; onDone runs when it arrives.
        public void SmoothScrollTo(int itemIndex, float duration = 0.75f, Func<float, bool> onProgress = null, Action onDone = null)
        {
            if (_Params == null || holders.Count == 0) return;
            StopSmoothScroll();
            float from = CurrentScroll();
            float to = TargetOf(itemIndex);
            float elapsed = 0f;
            smoothStep = () =>
            {
                if (!Content)
                {
                    StopSmoothScroll();
                    return;
                }
                elapsed += Time.unscaledDeltaTime;
                float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
                SetScroll(Mathf.Lerp(from, to, t));
                if (onProgress != null && !onProgress(t))
                {
                    StopSmoothScroll();
                }
                else if (t >= 1f)
                {
                    StopSmoothScroll();
                    if (onDone != null) onDone();
                }
            };
            EngineLoop.Updated += smoothStep;
        }

        public void Dispose()
        {
            StopSmoothScroll();
            foreach (TItemViewsHolder holder in holders)
            {
                if (holder.root) UnityEngine.Object.Destroy(holder.root.gameObject);
            }
            holders.Clear();
        }

        private RectTransform Content
        {
            get
            {
                ScrollRect sr = _Params.scrollRect;
                return sr.content != null ? sr.content : (RectTransform)sr.transform;
            }
        }

        private void StopSmoothScroll()
        {
            if (smoothStep != null) EngineLoop.Updated -= smoothStep;
            smoothStep = null;
        }

        // The scroll offset that brings the item to the start of the view, within the scrollable range.
        private float TargetOf(int itemIndex)
        {
            bool horizontal = _Params.scrollRect.horizontal;
            int index = Mathf.Clamp(itemIndex, 0, holders.Count - 1);
            float offset = 0f;
            float total = 0f;
            for (int i = 0; i < holders.Count; i++)
            {
                if (i == index) offset = total;
                total += horizontal ? GetItemWidth(i) : GetItemHeight(i);
            }
            Rect view = ((RectTransform)_Params.scrollRect.transform).rect;
            float max = Mathf.Max(0f, total - (horizontal ? view.width : view.height));
            return Mathf.Clamp(offset, 0f, max);
        }

        private float CurrentScroll()
        {
            Vector2 p = Content.anchoredPosition;
            return _Params.scrollRect.horizontal ? -p.x : p.y;
        }

        private void SetScroll(float offset)
        {
            RectTransform content = Content;
            Vector2 p = content.anchoredPosition;
            content.anchoredPosition = _Params.scrollRect.horizontal ? new Vector2(-offset, p.y) : new Vector2(p.x, offset);
        }
    }
}
