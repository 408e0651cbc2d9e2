/*
 * Exercises the wish lists tab and a single wish list against the stub shop server. OpenLists
 * signs anna in with market 1 and store 121, replaces the server's wish lists with the given ones
 * and opens the tab, and OpenList opens the first list from it. Tests act through view-model
 * commands, answer the sheets, prompts and alerts the app shows, and then read the server lists
 * back through Names and Lines and the cart through Cart. The tests and helpers here read and
 * change Shop.WishLists only while holding Shop.Gate.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Lists;
using Brasavia.Mobile.App.Features.Lists.Popup;
using Brasavia.Stub.Packages;
using Brasavia.Stub.Server;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>The wish lists tab and one wish list.</summary>
    public class WishListJobTests
    {
        static Shop Shop => AppHarness.Shared.Shop;

        /// <summary>Market 1 (English), store 121, anna signed in with only the given lists; the wish lists tab shown.</summary>
        static WishListsViewModel OpenLists(params (string name, (string id, int qty)[] items)[] lists)
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.EnsureStoreChosen(121);
            AppHarness.SignIn("anna");
            // The signed-in customer's id is read so the seeded lists belong to anna; Result
            // blocks until the settings call completes.
            var customer = ViewModelLocator.Settings.GetCustomerAsync().Result.CustomerId;
            // Fresh ids on every call, so lists left by earlier tests can never match the ids
            // waited for below.
            var ids = lists.Select(l => Guid.NewGuid()).ToList();
            lock (Shop.Gate)
            {
                // The server keeps only the lists given here, and with no arguments it is left
                // with none.
                Shop.WishLists.Clear();
                // Zip pairs each list with its id by position.
                foreach (var ((name, items), id) in lists.Zip(ids))
                {
                    Shop.WishLists[id] = new WishList { ListId = id, CustomerId = customer, Name = name,
                        Items = items.Select(i => new WishListItem { ItemId = Guid.NewGuid(), ListId = id, ArticleId = i.id, Quantity = i.qty }).ToList() };
                }
            }
            // The home tab is shown first and the wish lists tab is popped to its root without
            // animation, so the next GoToAsync lands on the overview and not on a page left by an
            // earlier test.
            Shell.Current.GoToAsync("///" + NavigationHelper.HomeTabUrl);
            AppHarness.Pump();
            App.AppShell.PopTabToRootAsync(NavigationHelper.WishListsTabUrl, false);
            Shell.Current.GoToAsync(NavigationHelper.WishListsFullsUrl);
            var vm = (WishListsViewModel)AppHarness.WaitForPage<WishListsView>().BindingContext;
            // The seeded ids are compared sorted, so the order of the rows on screen does not
            // matter.
            AppHarness.Until(() => vm.IsLoggedIn && vm.Items.Select(x => x.ListId.Value).OrderBy(k => k).SequenceEqual(ids.OrderBy(k => k)));
            return vm;
        }

        /// <summary>
        /// Names are sorted and joined with commas, so Party and Garage give "Garage,Party".
        /// </summary>
        static string Names() { lock (Shop.Gate) return string.Join(",", Shop.WishLists.Values.Select(w => w.Name).OrderBy(n => n)); }

        [Fact]
        public void Lists_are_created_renamed_opened_and_deleted_on_the_server()
        {
            var vm = OpenLists(("Garage", new[] { ("1234567", 2), ("3456789", 1) }));
            // The row sums the quantities, 2 + 1 giving "3 articles".
            Assert.Equal("3 articles", vm.Items.Single().Description);

            AppHarness.Tap(vm.Create);
            // The name prompt is answered OK with "Party"; the confirmation upper-cases the name
            // and lower-cases the resource text after it.
            AppHarness.Answer(AppResources.Alert_OK, "Party");
            AppHarness.Until(() => vm.Items.Count == 2);
            Assert.Equal("PARTY " + AppResources.WishlistsView_CreateNewList_ConfirmationMessage.ToLowerInvariant(), vm.ConfirmationMessage);
            Assert.Equal("Garage,Party", Names());

            var party = vm.Items.Single(x => x.Title == "Party");
            AppHarness.Tap(party.AdditionalActions, party);
            AppHarness.AnswerSheet(AppResources.WishListView_Rename);
            AppHarness.Answer(AppResources.Alert_OK, "Picnic");
            AppHarness.Until(() => vm.Items.Any(x => x.Title == "Picnic"));
            Assert.Equal("Garage,Picnic", Names());

            var picnic = vm.Items.Single(x => x.Title == "Picnic");
            AppHarness.Tap(picnic.AdditionalActions, picnic);
            // The row menu and then the removal question are captured before each is answered, so
            // their titles and rows can be checked afterwards.
            var menu = AppHarness.Sheet();
            AppHarness.AnswerSheet(AppResources.Common_Remove);
            var question = AppHarness.Sheet();
            AppHarness.AnswerSheet(AppResources.Common_Remove);
            AppHarness.Until(() => Names() == "Garage");
            Assert.Equal(("Picnic", AppResources.WishListsView_RemoveListQuestion), (menu.Title, question.Title));
            Assert.Equal(new[] { AppResources.WishListView_Rename, AppResources.Common_Remove }, menu.Rows);
            Assert.Equal(new[] { AppResources.Common_Remove }, question.Rows);
            Assert.Equal(new[] { "Garage" }, vm.Items.Select(x => x.Title));

            // Selecting the remaining row opens Garage with its two items.
            AppHarness.Tap(vm.SelectedItem, vm.Items[0]);
            var list = (WishListViewModel)AppHarness.WaitForPage<WishListView>().BindingContext;
            AppHarness.Until(() => list.Items.Count == 2);
            Assert.Equal("Garage", list.Title);
        }

        [Fact]
        public void Removing_a_list_already_gone_from_the_server_shows_the_error_alert()
        {
            var vm = OpenLists(("Garage", new[] { ("1234567", 1) }), ("Party", new[] { ("3456789", 1) }));
            var party = vm.Items.Single(x => x.Title == "Party");
            // The list is removed on the server only, so the app's removal request is for a list
            // that is already gone.
            lock (Shop.Gate)
                Shop.WishLists.Remove(party.ListId.Value);

            AppHarness.Tap(party.AdditionalActions, party);
            AppHarness.AnswerSheet(AppResources.Common_Remove);
            AppHarness.AnswerSheet(AppResources.Common_Remove);

            // The app shows the unexpected-error alert; after OK it stays on the same view model
            // with only Garage listed.
            var alert = AppHarness.Dialog();
            Assert.Equal((AppResources.Alert_Title_UnexpectedError, AppResources.Alert_Message_UnexpectedError), (alert.Title, alert.Message));
            AppHarness.Answer(AppResources.Alert_OK);
            Assert.Same(vm, AppHarness.WaitForPage<WishListsView>().BindingContext);
            Assert.Equal(new[] { "Garage" }, vm.Items.Select(x => x.Title));
        }

        /// <summary>The first list opened from the wish lists tab.</summary>
        static WishListViewModel OpenList(params (string id, int qty)[] items)
        {
            // Passing null reuses the current list: it goes back to the tab instead of seeding the
            // server again.
            var lists = items == null ? Back() : OpenLists(("Tools & more", items));
            var row = lists.Items[0];
            WishListViewModel vm = null;
            // The select command is wrapped so TapUntil can repeat it until the current page is a
            // loaded, idle WishListViewModel for that row's list; vm keeps that view model.
            AppHarness.TapUntil(new Command(() => lists.SelectedItem.Execute(row)),
                () => (vm = AppHarness.CurrentPage?.BindingContext as WishListViewModel)?.ListId == row.ListId && vm.IsLoaded && !vm.IsBusy);
            AppHarness.Pump();
            return vm;
        }

        static WishListsViewModel Back()
        {
            Shell.Current.GoToAsync("..");
            return (WishListsViewModel)AppHarness.WaitForPage<WishListsView>().BindingContext;
        }

        /// <summary>
        /// Assumes exactly one list on the server and lists its lines as article x quantity, such
        /// as "1234567x3,3456789x1".
        /// </summary>
        static string Lines() { lock (Shop.Gate) return string.Join(",", Shop.WishLists.Values.Single().Items.Select(i => $"{i.ArticleId}x{i.Quantity}")); }

        /// <summary>
        /// Reads the cart through the app's cart service, blocking on the result.
        /// </summary>
        static string Cart() => string.Join(",", ViewModelLocator.CartService.GetCartAsync(CancellationToken.None).Result.Items.Select(x => $"{x.ArticleId}x{x.Quantity}"));

        [Fact]
        public void List_shows_priced_rows_that_are_changed_picked_restored_removed_and_shared()
        {
            var vm = OpenList(("1234567", 2), ("3456789", 1));
            Assert.Equal("Tools & more", vm.Title);
            // Each row shows quantity and unit price, such as "2 x 1,499.00:-".
            Assert.Equal(new[] { "2 x 1,499.00:-", "1 x 129.00:-" }, vm.Items.Select(x => x.AmountText));

            var row = vm.Items[0];
            AppHarness.Tap(row.AdditionalActions, row);
            // The sheet entry is built from two resources, the second lower-cased.
            AppHarness.AnswerSheet($"{AppResources.WishListView_ChangeAmount} {AppResources.WishListView_Amount.ToLowerInvariant()}");
            AppHarness.Answer(AppResources.Alert_OK, "3");
            // The new amount of 3 must reach the server line of 1234567.
            AppHarness.Until(() => Lines() == "1234567x3,3456789x1");
            Assert.Equal(3, row.Quantity);

            // The checked state must still be there after going back and opening the list again.
            AppHarness.Tap(vm.ChangeItemStateCommand, row);
            Assert.True(row.Checked);
            vm = OpenList(null);
            Assert.Equal(new[] { true, false }, vm.Items.Select(x => x.Checked));
            AppHarness.Tap(vm.Items[0].AdditionalActions, vm.Items[0]);
            AppHarness.AnswerSheet(AppResources.WishListView_Restore);
            AppHarness.Until(() => !vm.Items[0].Checked);

            row = vm.Items[1];
            AppHarness.Tap(row.AdditionalActions, row);
            AppHarness.AnswerSheet(AppResources.Common_Remove);
            AppHarness.AnswerSheet(AppResources.Common_Remove);
            AppHarness.Until(() => Lines() == "1234567x3");
            Assert.Single(vm.Items);

            // Clearing the recorded requests first makes the single Share request the one from
            // this tap.
            Recorded.DeviceRequests.Clear();
            AppHarness.Tap(vm.Share);
            AppHarness.Until(() => Recorded.DeviceRequests.Any());
            var request = Recorded.DeviceRequests.Single();
            Assert.Equal("Share", request.Kind);
            // The shared file must show the row with quantity 3 and not the article removed above.
            var pdf = File.ReadAllText(request.Target);
            Assert.Contains("3 x", pdf);
            Assert.DoesNotContain("3456789", pdf);

            // With an empty cart, adding the list gives the confirmation straight away, and the
            // cart holds only the list's one line.
            ViewModelLocator.CartService.ClearCartAsync(CancellationToken.None).Wait();
            AppHarness.Tap(vm.AddProductsToCart);
            AppHarness.Until(() => vm.ConfirmationMessage == AppResources.WishList_ProductsAddedToCart);
            Assert.Equal("1234567x3", Cart());
        }

        [Fact]
        public void Lists_stay_as_they_were_when_the_name_is_empty_or_removal_is_declined()
        {
            var vm = OpenLists(("Garage", new[] { ("1234567", 1) }));

            AppHarness.Tap(vm.Create);
            // An empty new name, a blank rename and a declined removal must each leave the server
            // and the tab unchanged, with no confirmation message.
            AppHarness.Answer(AppResources.Alert_OK, "");
            var row = vm.Items.Single();
            AppHarness.Tap(row.AdditionalActions, row);
            AppHarness.AnswerSheet(AppResources.WishListView_Rename);
            AppHarness.Answer(AppResources.Alert_OK, " ");
            AppHarness.Tap(row.AdditionalActions, row);
            AppHarness.AnswerSheet(AppResources.Common_Remove);
            AppHarness.AnswerSheet(AppResources.Alert_Cancel);

            Assert.Equal("Garage", Names());
            Assert.Equal(new[] { "Garage" }, vm.Items.Select(x => x.Title));
            Assert.Null(vm.ConfirmationMessage);
        }

        [Fact]
        public void Signed_out_the_tab_shows_no_lists_but_the_login_hint()
        {
            OpenLists(("Garage", new[] { ("1234567", 1) }));
            // After signing out, the tab is opened again so that it shows the signed-out state.
            AppHarness.SignOut();
            Shell.Current.GoToAsync(NavigationHelper.WishListsFullsUrl);
            var vm = (WishListsViewModel)AppHarness.WaitForPage<WishListsView>().BindingContext;
            AppHarness.Until(() => vm.IsNotLoggedIn && !vm.HasItems);

            Recorded.DeviceRequests.Clear();
            // The read-more command must lead to a single browser request.
            AppHarness.Tap(vm.ReadMoreAboutMyBrasavia);
            AppHarness.Until(() => Recorded.DeviceRequests.Any());
            Assert.Equal("Browser", Recorded.DeviceRequests.Single().Kind);
        }

        [Fact]
        public void Amount_zero_removes_the_row_and_clearing_needs_ok()
        {
            var vm = OpenList(("1234567", 2), ("3456789", 1));

            var row = vm.Items[0];
            AppHarness.Tap(row.AdditionalActions, row);
            AppHarness.AnswerSheet($"{AppResources.WishListView_ChangeAmount} {AppResources.WishListView_Amount.ToLowerInvariant()}");
            // An amount of 0 removes the row on the server instead of storing quantity 0.
            AppHarness.Answer(AppResources.Alert_OK, "0");
            AppHarness.Until(() => Lines() == "3456789x1");
            Assert.Single(vm.Items);

            AppHarness.Tap(vm.Clear);
            // Cancel leaves the lines as they were; only the OK answer clears them.
            AppHarness.AnswerSheet(AppResources.Alert_Cancel);
            Assert.Equal("3456789x1", Lines());
            AppHarness.Tap(vm.Clear);
            AppHarness.AnswerSheet(AppResources.Alert_OK);
            AppHarness.Until(() => Lines() == "" && !vm.HasItems);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void List_goes_into_a_filled_cart_replacing_or_keeping_its_lines(bool replace)
        {
            var vm = OpenList(("1234567", 2), ("3456789", 1));
            var cart = ViewModelLocator.CartService;
            cart.ClearCartAsync(CancellationToken.None).Wait();
            // Before the list is added, the cart holds 2345678x1 and 1234567x1, so the app asks
            // whether to keep or replace it.
            cart.AddItemsAsync(new[] { ("2345678", 1), ("1234567", 1) }, CancellationToken.None).Wait();

            AppHarness.Tap(vm.AddProductsToCart);
            AppHarness.Until(() => PopupNavigation.Instance.PopupStack.Any());
            var popup = (AddProductsToCartPopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            AppHarness.Tap(replace ? popup.ClearCartItems : popup.KeepCartItems);

            AppHarness.Until(() => vm.ConfirmationMessage != null && !PopupNavigation.Instance.PopupStack.Any());
            // Replacing leaves only the list's lines; keeping adds up the shared article (1 + 2 =
            // 3 for 1234567) and appends 3456789.
            Assert.Equal(replace ? "1234567x2,3456789x1" : "2345678x1,1234567x3,3456789x1", Cart());
        }
    }
}
