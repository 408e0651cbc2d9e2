/*
 * Wraps a CustomSearchBar and forwards its events to bindable commands: every text change goes to
 * Search and the search key goes to ForceSearch. Both go through Run, so a missing or disabled
 * command is skipped. Messenger subscriptions exist only between AttachListeners and
 * DetachListeners, so the two calls need to be made in pairs.
 */
using System.Windows.Input;
using Brasavia.Mobile.App.Common.Controls.Search.Message;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Search
{
    /// <summary>
    /// A search box: each change of the text runs Search with the text, the keyboard's search key
    /// runs ForceSearch. While attached it follows ForceSearchTextMessage and ChangeSearchFocusMessage.
    /// </summary>
    public class CustomSearchBarControl : ContentView
    {
        /// <summary>
        /// The change callback copies the placeholder into the inner bar, which is the only place
        /// it takes effect. The two Show flags are stored with a default of true, and nothing in
        /// this class reads them.
        /// </summary>
        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(CustomSearchBarControl), propertyChanged: (b, o, n) => ((CustomSearchBarControl)b)._searchBar.Placeholder = (string)n);
        public static readonly BindableProperty SearchProperty = BindableProperty.Create(nameof(Search), typeof(ICommand), typeof(CustomSearchBarControl));
        public static readonly BindableProperty ForceSearchProperty = BindableProperty.Create(nameof(ForceSearch), typeof(ICommand), typeof(CustomSearchBarControl));
        public static readonly BindableProperty ShowCancelButtonProperty = BindableProperty.Create(nameof(ShowCancelButton), typeof(bool), typeof(CustomSearchBarControl), true);
        public static readonly BindableProperty ShowSearchIconButtonProperty = BindableProperty.Create(nameof(ShowSearchIconButton), typeof(bool), typeof(CustomSearchBarControl), true);

        private readonly CustomSearchBar _searchBar = new CustomSearchBar();

        public CustomSearchBarControl()
        {
            _searchBar.TextChanged += (s, e) => Run(Search, e.NewTextValue);
            _searchBar.SearchButtonPressed += (s, e) => Run(ForceSearch, _searchBar.Text);
            // The search bar takes the focus; the control passes it on to its own Focused/Unfocused.
            _searchBar.Focused += (s, e) => SetValue(IsFocusedPropertyKey, true);
            _searchBar.Unfocused += (s, e) => SetValue(IsFocusedPropertyKey, false);
            Content = _searchBar;
        }

        public string PlaceholderText { get => (string)GetValue(PlaceholderTextProperty); set => SetValue(PlaceholderTextProperty, value); }
        public ICommand Search { get => (ICommand)GetValue(SearchProperty); set => SetValue(SearchProperty, value); }
        public ICommand ForceSearch { get => (ICommand)GetValue(ForceSearchProperty); set => SetValue(ForceSearchProperty, value); }
        public bool ShowCancelButton { get => (bool)GetValue(ShowCancelButtonProperty); set => SetValue(ShowCancelButtonProperty, value); }
        public bool ShowSearchIconButton { get => (bool)GetValue(ShowSearchIconButtonProperty); set => SetValue(ShowSearchIconButtonProperty, value); }

        /// <summary>
        /// Not a bindable property: it passes straight to the inner bar, and setting it to a
        /// different value raises TextChanged, which runs Search.
        /// </summary>
        public string Text { get => _searchBar.Text; set => _searchBar.Text = value; }

        public void AttachListeners()
        {
            // Handlers switch to the main thread because a message may arrive on any thread and
            // the bar must be changed on the UI thread. Setting Text first runs Search through
            // TextChanged when the text differs, then ForceSearch runs: with current text "ab" and
            // message "abc", Search("abc") runs, then ForceSearch("abc").
            Messenger.Default.Register<ForceSearchTextMessage>(this, m => Device.BeginInvokeOnMainThread(() =>
            {
                Text = m.SearchString;
                Run(ForceSearch, m.SearchString);
            }));
            Messenger.Default.Register<ChangeSearchFocusMessage>(this, m => Device.BeginInvokeOnMainThread(() =>
            {
                if (m.SetFocus)
                {
                    _searchBar.Focus();
                }
                else
                {
                    _searchBar.Unfocus();
                }
            }));
        }

        public void DetachListeners()
        {
            // Removes every registration of both message types for this control.
            Messenger.Default.Unregister<ForceSearchTextMessage>(this);
            Messenger.Default.Unregister<ChangeSearchFocusMessage>(this);
        }

        private static void Run(ICommand command, string text)
        {
            // CanExecute gets the same text as Execute, so a command can refuse a given query,
            // such as an empty one.
            if (command?.CanExecute(text) == true)
            {
                command.Execute(text);
            }
        }
    }
}
