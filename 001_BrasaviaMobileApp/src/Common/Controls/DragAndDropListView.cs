/*
 * Declares the list's settings as bindable properties and nothing else: no property has a change
 * callback, validation or coercion. A value set from XAML, a binding or a style is only stored in
 * the BindableObject value store and read back through the typed wrappers below. Each wrapper
 * casts GetValue to the type given in its Create call, so each property keeps that registered
 * type.
 */
using System.Collections;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    /// <summary>
    /// A list of ItemsSource, each item shown by a ViewCell of ItemTemplate in a row ItemHeight high with
    /// ItemSpacing below it (ColumnCount rows side by side in the grid layout). With EnableDragAndDrop, a row
    /// held down can be dragged along DragDirection to another place, which moves its item there in
    /// ItemsSource. The platform's renderer draws it.
    /// </summary>
    public class DragAndDropListView : View
    {
        /// <summary>
        /// Typed as the non-generic IEnumerable, so any collection can be bound; it has no default
        /// value, so it stays null until set.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DragAndDropListView));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(DragAndDropListView));
        /// <summary>
        /// Height and spacing are plain ints that default to 0 and have no lower bound, so a row
        /// keeps zero height until ItemHeight is set, and a negative value is stored as given.
        /// </summary>
        public static readonly BindableProperty ItemHeightProperty = BindableProperty.Create(nameof(ItemHeight), typeof(int), typeof(DragAndDropListView), 0);
        public static readonly BindableProperty ItemSpacingProperty = BindableProperty.Create(nameof(ItemSpacing), typeof(int), typeof(DragAndDropListView), 0);
        /// <summary>
        /// Defaults to 1, so unless it is set the grid layout puts one item on each line.
        /// </summary>
        public static readonly BindableProperty ColumnCountProperty = BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(DragAndDropListView), 1);
        /// <summary>
        /// default(Thickness) means no padding on any side.
        /// </summary>
        public static readonly BindableProperty CollectionPaddingProperty = BindableProperty.Create(nameof(CollectionPadding), typeof(Thickness), typeof(DragAndDropListView), default(Thickness));
        /// <summary>
        /// The list starts in the Linear layout with a free drag direction; DragDirection takes
        /// effect only once EnableDragAndDrop, which is false by default, is switched on.
        /// </summary>
        public static readonly BindableProperty ListLayoutProperty = BindableProperty.Create(nameof(ListLayout), typeof(DragAndDropListViewLayout), typeof(DragAndDropListView), DragAndDropListViewLayout.Linear);
        public static readonly BindableProperty DragDirectionProperty = BindableProperty.Create(nameof(DragDirection), typeof(DragDirection), typeof(DragAndDropListView), DragDirection.Free);
        public static readonly BindableProperty EnableDragAndDropProperty = BindableProperty.Create(nameof(EnableDragAndDrop), typeof(bool), typeof(DragAndDropListView), false);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int ItemHeight
        {
            get => (int)GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        public int ItemSpacing
        {
            get => (int)GetValue(ItemSpacingProperty);
            set => SetValue(ItemSpacingProperty, value);
        }

        public int ColumnCount
        {
            get => (int)GetValue(ColumnCountProperty);
            set => SetValue(ColumnCountProperty, value);
        }

        public Thickness CollectionPadding
        {
            get => (Thickness)GetValue(CollectionPaddingProperty);
            set => SetValue(CollectionPaddingProperty, value);
        }

        public DragAndDropListViewLayout ListLayout
        {
            get => (DragAndDropListViewLayout)GetValue(ListLayoutProperty);
            set => SetValue(ListLayoutProperty, value);
        }

        public DragDirection DragDirection
        {
            get => (DragDirection)GetValue(DragDirectionProperty);
            set => SetValue(DragDirectionProperty, value);
        }

        public bool EnableDragAndDrop
        {
            get => (bool)GetValue(EnableDragAndDropProperty);
            set => SetValue(EnableDragAndDropProperty, value);
        }
    }
}
