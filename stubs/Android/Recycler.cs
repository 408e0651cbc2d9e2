// Stands in for AndroidX.RecyclerView (RecyclerView, its adapter, view holders and layout managers, ItemTouchHelper):
// a recycler holds a view holder for each item of its adapter and lays their views out from its top padding down, each
// at its layout params' height with its bottom margin below it, side by side in a grid's columns; a touch at (x, y) finds
// the row there. An attached ItemTouchHelper picks up the row under a finger held down for the long-press time and, as
// the finger drags the row's centre over another row, asks its callback to move it there.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        LayoutManager layout;
        Adapter adapter;
        internal ItemTouchHelper TouchHelper;

        public RecyclerView(Context context) : base(context) { }

        public void SetLayoutManager(LayoutManager layout) { this.layout = layout; LayOutRows(); }

        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null)
                this.adapter.Recycler = null;
            this.adapter = adapter;
            adapter.Recycler = this;
            holders.Clear();
            Bind();
        }

        public View FindChildViewUnder(float x, float y)
            => Children.FirstOrDefault(c => x >= c.Left && x < c.Left + c.Width && y >= c.Top && y < c.Top + c.Height);

        public ViewHolder GetChildViewHolder(View child) => holders.FirstOrDefault(h => h.ItemView == child);

        // The touch helper sees the touch first; what it does not take goes on as for any view.
        public override bool DispatchTouchEvent(MotionEvent e) => (TouchHelper?.OnTouch(e) ?? false) || base.DispatchTouchEvent(e);

        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayOutRows();

        internal int PositionOf(ViewHolder holder) => holders.IndexOf(holder);

        // Each item gets a holder (made once, then reused), bound to the item at its position.
        internal void Bind()
        {
            var count = adapter?.ItemCount ?? 0;
            if (holders.Count > count)
                holders.RemoveRange(count, holders.Count - count);
            for (int i = 0; i < count; i++)
            {
                if (i == holders.Count)
                    holders.Add(adapter.OnCreateViewHolder(this, 0));
                adapter.OnBindViewHolder(holders[i], i);
            }
            LayOutRows();
        }

        internal void Moved(int from, int to)
        {
            var holder = holders[from];
            holders.RemoveAt(from);
            holders.Insert(to, holder);
            LayOutRows();
        }

        void LayOutRows()
        {
            RemoveAllViews();
            var span = layout?.Span ?? 1;
            var columnWidth = (Width - PaddingLeft - PaddingRight) / span;
            int top = PaddingTop, rowHeight = 0;
            for (int i = 0; i < holders.Count; i++)
            {
                var view = holders[i].ItemView;
                var size = view.LayoutParameters;
                var width = size == null || size.Width == LayoutParams.MatchParent ? columnWidth : size.Width;
                var left = PaddingLeft + i % span * columnWidth;
                view.Layout(left, top, left + width, top + (size?.Height ?? 0));
                rowHeight = Math.Max(rowHeight, (size?.Height ?? 0) + ((size as MarginLayoutParams)?.BottomMargin ?? 0));
                if (i % span == span - 1)
                {
                    top += rowHeight;
                    rowHeight = 0;
                }
                AddView(view);
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal virtual int Span => 1;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Recycler;
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public void NotifyDataSetChanged() => Recycler?.Bind();
            public void NotifyItemMoved(int fromPosition, int toPosition) => Recycler?.Moved(fromPosition, toPosition);
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int AdapterPosition => (ItemView.Parent as RecyclerView)?.PositionOf(this) ?? -1;
        }
    }

    // One column, rows from the top.
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        readonly int spanCount;
        public GridLayoutManager(Context context, int spanCount) : base(context) { this.spanCount = spanCount; }
        internal override int Span => spanCount;
    }

    public class ItemTouchHelper : Java.Lang.Object
    {
        public const int Up = 1, Down = 2, Left = 4, Right = 8;
        // ViewConfiguration.getLongPressTimeout(), in ms.
        const long LongPressTimeout = 500;
        readonly Callback callback;
        RecyclerView recycler;
        RecyclerView.ViewHolder pressed, selected;
        float downX, downY, startX, startY;

        public ItemTouchHelper(Callback callback) { this.callback = callback; }

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            recycler = recyclerView;
            recyclerView.TouchHelper = this;
        }

        internal bool OnTouch(MotionEvent e)
        {
            float x = e.GetX(), y = e.GetY();
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    var view = recycler.FindChildViewUnder(x, y);
                    pressed = view == null ? null : recycler.GetChildViewHolder(view);
                    downX = x;
                    downY = y;
                    return false;
                case MotionEventActions.Move:
                    if (selected == null && pressed != null && e.EventTime - e.DownTime >= LongPressTimeout && DragFlags(pressed) != 0)
                    {
                        selected = pressed;
                        startX = selected.ItemView.Left + selected.ItemView.Width / 2f;
                        startY = selected.ItemView.Top + selected.ItemView.Height / 2f;
                    }
                    if (selected == null)
                        return false;
                    // The row's centre follows the finger along the directions it may be dragged in.
                    var flags = DragFlags(selected);
                    var target = recycler.FindChildViewUnder(
                        startX + ((flags & (Left | Right)) != 0 ? x - downX : 0),
                        startY + ((flags & (Up | Down)) != 0 ? y - downY : 0));
                    if (target != null && target != selected.ItemView)
                        callback.OnMove(recycler, selected, recycler.GetChildViewHolder(target));
                    return true;
                default:
                    var dragged = selected != null;
                    pressed = selected = null;
                    return dragged;
            }
        }

        int DragFlags(RecyclerView.ViewHolder holder) => (callback.GetMovementFlags(recycler, holder) >> 16) & 0xff;

        public abstract class Callback : Java.Lang.Object
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            // The directions of each action state, a byte each: idle (any), swipe, drag.
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => (swipeFlags | dragFlags) | swipeFlags << 8 | dragFlags << 16;
        }
    }
}
