/*
 * Shows a DragAndDropListView's items as rows of a RecyclerView and, when enabled, lets the user
 * reorder them by dragging. On each new element the renderer sets padding given in dp, a grid or
 * linear layout, and an adapter that reads ItemsSource as an IList. Each row holds the native view
 * of a ViewCell built from the item template, and its view holder keeps that cell while the
 * template stays the same. DragAndDropCallback turns each drag step over another row into the
 * adapter's MoveItem, which moves the item in the source list and reports one move; other changes
 * to the source redraw every row.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Android.Content;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Brasavia.Mobile.App.Common.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

[assembly: ExportRenderer(typeof(DragAndDropListView), typeof(Brasavia.Mobile.App.Droid.Renderers.Lists.DragAndDropList.DragAndDropListViewRenderer))]

namespace Brasavia.Mobile.App.Droid.Renderers.Lists.DragAndDropList
{
    /// <summary>
    /// Draws a DragAndDropListView as a RecyclerView, one row per item. With EnableDragAndDrop, an
    /// ItemTouchHelper lets a row that is held down be dragged along DragDirection.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class DragAndDropListViewRenderer : ViewRenderer<DragAndDropListView, RecyclerView>
    {
        public DragAndDropListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DragAndDropListView> e)
        {
            base.OnElementChanged(e);

            // A change with no new element leaves the control as it is.
            if (e.NewElement == null)
                return;

            // The native RecyclerView is created only once and reused by later elements.
            if (Control == null)
                SetNativeControl(new RecyclerView(Context));

            var padding = e.NewElement.CollectionPadding;
            // Padding is given in dp and set in pixels: at density 2.625, 8 dp gives 21 px and 10
            // dp gives 26 px.
            Control.SetPadding(DpToPixels(padding.Left), DpToPixels(padding.Top), DpToPixels(padding.Right), DpToPixels(padding.Bottom));
            // Grid gives ColumnCount columns; any other layout value gives a single vertical list.
            Control.SetLayoutManager(e.NewElement.ListLayout == DragAndDropListViewLayout.Grid
                ? new GridLayoutManager(Context, e.NewElement.ColumnCount)
                : new LinearLayoutManager(Context));
            Control.SetAdapter(new DragAndDropListAdapter(e.NewElement, DpToPixels));

            // Dragging is set up only from the value at element change; later changes to
            // EnableDragAndDrop are not handled here.
            if (e.NewElement.EnableDragAndDrop)
                new ItemTouchHelper(new DragAndDropCallback(e.NewElement.DragDirection)).AttachToRecyclerView(Control);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only a new ItemsSource is handled, with a fresh adapter that reads the new list.
            if (e.PropertyName == DragAndDropListView.ItemsSourceProperty.PropertyName)
                Control.SetAdapter(new DragAndDropListAdapter(Element, DpToPixels));
        }

        /// <summary>
        /// Rounds to the nearest pixel, ties to even: 44 dp at 2.625 is 115.5, which gives 116 px.
        /// </summary>
        private int DpToPixels(double dp) => (int)Math.Round(dp * Context.Resources.DisplayMetrics.Density);
    }

    /// <summary>
    /// Shows the items of ItemsSource in rows; a row that is dragged to another place moves its item there.
    /// </summary>
    public class DragAndDropListAdapter : RecyclerView.Adapter
    {
        private readonly DragAndDropListView _element;
        /// <summary>
        /// Null when ItemsSource is not an IList, so ItemCount is 0 and no rows show.
        /// </summary>
        private readonly IList _items;
        private readonly Func<double, int> _dpToPixels;
        /// <summary>
        /// True only between the removal and insertion inside MoveItem.
        /// </summary>
        private bool _moving;

        public DragAndDropListAdapter(DragAndDropListView element, Func<double, int> dpToPixels)
        {
            _element = element;
            _items = element.ItemsSource as IList;
            _dpToPixels = dpToPixels;

            if (element.ItemsSource is INotifyCollectionChanged items)
                items.CollectionChanged += OnCollectionChanged;
        }

        public override int ItemCount => _items?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(AViewGroup parent, int viewType)
        {
            // Each row is full width, ItemHeight dp tall, with ItemSpacing dp below it; 60 dp at
            // 2.625 is 157.5, which gives 158 px.
            var itemView = new FrameLayout(parent.Context)
            {
                LayoutParameters = new RecyclerView.LayoutParams(RecyclerView.LayoutParams.MatchParent, _dpToPixels(_element.ItemHeight))
                {
                    BottomMargin = _dpToPixels(_element.ItemSpacing)
                }
            };
            return new DragAndDropViewHolder(itemView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A DataTemplateSelector picks a template per item; a plain DataTemplate is used for
            // every item.
            var item = _items[position];
            ((DragAndDropViewHolder)holder).Bind(item, _element.ItemTemplate.SelectDataTemplate(item, _element), _element);
        }

        public void MoveItem(int from, int to)
        {
            // The item is read before removal and inserted at the target after it: with [A, B, C],
            // MoveItem(0, 2) gives [B, C] and then [B, C, A].
            var item = _items[from];

            // The move is told to the list as one, not as the removal and insertion it is made of.
            _moving = true;
            _items.RemoveAt(from);
            _items.Insert(to, item);
            _moving = false;

            // One move notice lets the RecyclerView shift the dragged row without rebinding the
            // others.
            NotifyItemMoved(from, to);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change not made by MoveItem (add, remove, replace, reset) rebinds all rows,
            // since it is not mapped to positions.
            if (!_moving)
                NotifyDataSetChanged();
        }
    }

    public class DragAndDropViewHolder : RecyclerView.ViewHolder
    {
        private DataTemplate _template;
        private ViewCell _cell;

        public DragAndDropViewHolder(AView itemView) : base(itemView)
        {
        }

        /// <summary>
        /// A row reused for an item of the same template keeps its cell and only gets the new item.
        /// </summary>
        public void Bind(object item, DataTemplate template, Element parent)
        {
            // A reference comparison, so a new cell is built on the first bind (when _template is
            // null) and whenever the item's template differs from the last one.
            if (template != _template)
            {
                // The old cell is detached from the list before it is replaced.
                if (_cell != null)
                    _cell.Parent = null;

                _template = template;
                _cell = (ViewCell)template.CreateContent();
                _cell.Parent = parent;

                var container = (AViewGroup)ItemView;
                // The previous native view is cleared so that the row holds only the new cell's
                // view.
                container.RemoveAllViews();
                // If no renderer comes back, the row stays empty.
                if (Platform.CreateRendererWithContext(_cell.View, container.Context) is IVisualElementRenderer renderer)
                    container.AddView(renderer.View);
            }

            // Set on every bind, so a reused cell shows the item now at this position.
            _cell.BindingContext = item;
        }
    }

    /// <summary>
    /// Rows are dragged, never swiped; a row dragged over another takes its place.
    /// </summary>
    public class DragAndDropCallback : ItemTouchHelper.Callback
    {
        private readonly DragDirection _direction;

        public DragAndDropCallback(DragDirection direction)
        {
            _direction = direction;
        }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            // Any DragDirection other than the two single-axis values allows dragging in all four
            // directions.
            var dragFlags = _direction switch
            {
                DragDirection.VerticalOnly => ItemTouchHelper.Up | ItemTouchHelper.Down,
                DragDirection.HorizontalOnly => ItemTouchHelper.Left | ItemTouchHelper.Right,
                _ => ItemTouchHelper.Up | ItemTouchHelper.Down | ItemTouchHelper.Left | ItemTouchHelper.Right,
            };
            // Swipe flags are 0, so rows cannot be swiped away.
            return MakeMovementFlags(dragFlags, 0);
        }

        /// <summary>
        /// Called at each step as the held row passes over another; returning true tells
        /// ItemTouchHelper the move was made.
        /// </summary>
        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            ((DragAndDropListAdapter)recyclerView.GetAdapter()).MoveItem(viewHolder.AdapterPosition, target.AdapterPosition);
            return true;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }
    }
}
