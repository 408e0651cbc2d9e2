/*
 * Draws a horizontal row of steps, each an icon in a frame with a caption below and, except on a
 * first item, a line back to the previous step, and dims every step after the current one. Both
 * bindable properties use their coerce callbacks as change hooks that return the value unchanged.
 * Setting ItemsSource builds the grid rows, columns and child views once, then runs the opacity
 * pass for the current index. Setting CurrentStepIndex reruns that pass on the existing children,
 * which are tied back to their item through BindingContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepProgressBar : Grid
    {
        /// <summary>
        /// Defaults to 0; the coerce callback restyles the steps rather than altering the value.
        /// </summary>
        public static readonly BindableProperty CurrentStepIndexProperty = BindableProperty.Create("CurrentStepIndex", typeof(int), typeof(StepProgressBar), 0, BindingMode.TwoWay, null, null, null, CurrentStepIndexCoerceValue);

        /// <summary>
        /// The coerce callback builds the layout the first time a non-null sequence arrives.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable<IStepProgressItem>), typeof(StepProgressBar), null, BindingMode.TwoWay, null, null, null, ItemsSourceCoerceValue);

        private const double DisabledOpacity = 0.2;

        private const double EnabledOpacity = 1.0;

        /// <summary>
        /// Serves as both the icon row height and the icon column width, giving each icon a square
        /// 50 by 50 cell.
        /// </summary>
        private const double ItemHeight = 50;

        private const double TextHeight = 14;

        public StepProgressBar()
        {
            InitializeComponent();

            RowSpacing = 8;
        }

        public int CurrentStepIndex
        {
            get => (int)GetValue(CurrentStepIndexProperty);
            set => SetValue(CurrentStepIndexProperty, value);
        }

        public IEnumerable<IStepProgressItem> ItemsSource
        {
            get => (IEnumerable<IStepProgressItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Always returns the incoming value; it only triggers the opacity pass.
        /// </summary>
        private static object CurrentStepIndexCoerceValue(BindableObject bindableObject, object value)
        {
            if (!(bindableObject is StepProgressBar stepProgressBar))
            {
                return value;
            }

            if (!(value is int currentIndex))
            { 
                return value;
            }

            // Coercion runs before the value is stored, so the new index is passed in explicitly.
            // With no ItemsSource yet, SetOpacity does nothing, and the stored index is applied
            // later when the items build the layout.
            SetOpacity(stepProgressBar, stepProgressBar.ItemsSource, currentIndex);

            return value;
        }
        
        private static object ItemsSourceCoerceValue(BindableObject bindableObject, object value)
        {
            if (!(bindableObject is StepProgressBar stepProgressBar))
            {
                return value;
            }

            if (!(value is IEnumerable<IStepProgressItem> items))
            {
                return value;
            }
            
            // Each of these three guards runs its step only on an empty grid, so a later
            // ItemsSource does not rebuild a grid that already has rows, columns or children.
            if (!stepProgressBar.RowDefinitions.Any())
            {
                stepProgressBar.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ItemHeight) });
                stepProgressBar.RowDefinitions.Add(new RowDefinition { Height = new GridLength(TextHeight) });
            }

            if (!stepProgressBar.ColumnDefinitions.Any())
            {
                // Each item gets three columns, a flexible spacer, the fixed icon column and
                // another spacer; three items give nine columns.
                for (var i = 0; i < items.Count(); i++)
                {
                    stepProgressBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    stepProgressBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ItemHeight) });
                    stepProgressBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }
            }

            if (!stepProgressBar.Children.Any())
            {
                foreach (var item in items)
                {
                    // The item's position decides its column and, later, whether it is dimmed.
                    var itemIndex = items.IndexOf(item);

                    var frame = new Frame
                                {
                                    BindingContext = item, 
                                    Content = new CustomSvgImage
                                              {
                                                  ResourceId = item.Icon,
                                                  Style = (Style)stepProgressBar.Resources["ItemIconStyle"]
                                              },
                                    Style = (Style)stepProgressBar.Resources["EnabledItemIconContainerStyle"]
                                };
                    
                    Grid.SetRow(frame, 0);
                    // Puts the icon in the middle column of its item's triple: index 0 gives 1 and
                    // index 2 gives 7.
                    Grid.SetColumn(frame, itemIndex == 0 ? 1 : itemIndex * 3 + 1);

                    var label = new Label
                                {
                                    BindingContext = item,
                                    Text = item.Text,
                                    Style = (Style)stepProgressBar.Resources["ItemLabelStyle"]
                                };
                    
                    Grid.SetRow(label, 1);
                    // Starts one column left of the icon and spans three, so the caption is
                    // centred under it across both spacers.
                    Grid.SetColumn(label, Grid.GetColumn(frame) - 1);
                    Grid.SetColumnSpan(label, 3);

                    stepProgressBar.Children.Add(frame);
                    stepProgressBar.Children.Add(label);

                    // Uses the item's own flag rather than its index to decide whether to draw a
                    // connecting line.
                    if (item.IsNotFirstItem)
                    {
                        // Shifted down by 25, half of ItemHeight, to sit level with the middle of
                        // the icons.
                        var boxView = new BoxView
                                      {
                                          BindingContext = item,
                                          TranslationY = 25,
                                          Style = (Style)stepProgressBar.Resources["LineStyle"]
                                      };

                        Grid.SetRow(boxView, 0);
                        // Covers the previous item's trailing spacer and this item's leading
                        // spacer: for item 1, whose icon is in column 4, the line fills columns 2
                        // and 3.
                        Grid.SetColumn(boxView, Grid.GetColumn(frame) - 2);
                        Grid.SetColumnSpan(boxView, 2);

                        stepProgressBar.Children.Add(boxView);
                    }
                }

                // Applies the index stored before the items arrived to the newly built views.
                SetOpacity(stepProgressBar, items, stepProgressBar.CurrentStepIndex);
            }

            return value;
        }

        /// <summary>
        /// Gives every view bound to an item after currentStepIndex reduced opacity and the
        /// disabled frame style; views of every other item get full opacity and the enabled style.
        /// </summary>
        private static void SetOpacity(StepProgressBar stepProgressBar, IEnumerable<IStepProgressItem> items, int currentStepIndex)
        {
            if (stepProgressBar is null || items is null)
            {
                return;
            }

            foreach (var item in items)
            {
                // With three items and index 1, items 0 and 1 stay enabled and item 2 is dimmed. A
                // negative index dims all items, and one past the end dims none.
                if (items.IndexOf(item) > currentStepIndex)
                {
                    // Reference equality on BindingContext picks up the item's frame, label and
                    // line together.
                    foreach (var view in stepProgressBar.Children.Where(x => x.BindingContext == item))
                    {
                        // Assigns opacity only when it differs from the target.
                        if (Math.Abs(view.Opacity - DisabledOpacity) > 0)
                        {
                            view.Opacity = DisabledOpacity;
                        }

                        if (view is Frame frame)
                        {
                            // Only frames change style; the style keys must exist in this
                            // control's resources.
                            frame.Style = (Style)stepProgressBar.Resources["DisabledItemIconContainerStyle"];
                        }
                    }
                } 
                else
                {
                    foreach (var view in stepProgressBar.Children.Where(x => x.BindingContext == item))
                    {
                        if (Math.Abs(view.Opacity - EnabledOpacity) > 0)
                        {
                            view.Opacity = EnabledOpacity;
                        }

                        if (view is Frame frame)
                        {
                            frame.Style = (Style)stepProgressBar.Resources["EnabledItemIconContainerStyle"];
                        }
                    }
                }
             
            }
        }
    }
}
