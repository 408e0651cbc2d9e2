/*
 * Shows a native Android dialog listing button texts and returns a task for the picked text. The
 * task gets the cancel text on a back press, a touch outside, the negative button, or when a newer
 * call replaces it. DisplayActionSheet, CreateDialog and the click handlers share the tcs,
 * strCancel and dlg fields, so the fields must be set for the new call before CreateDialog runs.
 * If there is no current activity, or building the dialog throws, the error is logged and the task
 * stays incomplete until a later call replaces it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using ListView = Android.Widget.ListView;

namespace Brasavia.Mobile.App.Droid.Services
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class ActionSheetService : Common.Service.ActionSheet.IActionSheetService
    {
        TaskCompletionSource<string> tcs;
        string strCancel;
        AlertDialog dlg;

        public Task<string> DisplayActionSheet(Page p, string title, string cancel, string destruction, params string[] buttons)
        {
            // Only one pending sheet is tracked at a time; a new call replaces the previous
            // completion source, and any earlier caller is given its cancel text.
            if (tcs != null)
                if (tcs.Task.Status == TaskStatus.WaitingToRun || tcs.Task.Status == TaskStatus.Running || tcs.Task.Status == TaskStatus.WaitingForActivation)
                {
                    tcs.TrySetResult(strCancel);
                }

            if (dlg != null)
                dlg = null;

            tcs = new TaskCompletionSource<string>();
            strCancel = cancel;
            try
            {
                var activity = CrossCurrentActivity.Current.Activity;
                if (activity != null)
                {
                    // A destruction text, when given, becomes the last list item and is returned
                    // like any other button, e.g. buttons {"A","B"} with "Delete" lists A, B,
                    // Delete.
                    CreateDialog(title, cancel, destruction == null ? buttons : buttons.Append(destruction).ToArray());

                    if (dlg != null)
                        dlg.Show();
                }



            }
            catch (Exception ex)
            {
                ViewModelLocator.Logger.TrackError(ex);
            }

            return tcs.Task;
        }

        private void CreateDialog(string title, string cancel, params string[] buttons)
        {
            var builder = new AlertDialog.Builder(CrossCurrentActivity.Current.Activity);
            var layoutInflater = Android.Views.LayoutInflater.FromContext(CrossCurrentActivity.Current.Activity);
            var inflateView = layoutInflater.Inflate(Resource.Layout.actionsheet_dialog, null);

            var textTitle = (TextView)inflateView.FindViewById(Resource.Id.text_title);
            if (textTitle != null)
                textTitle.Text = title;

            var lv = (ListView)inflateView.FindViewById(Resource.Id.lv);
            if (lv != null)
            {
                // The list rows show the button texts, and lv_ItemClick reads the clicked row's
                // text back through ToString.
                var adapter = new ArrayAdapter(CrossCurrentActivity.Current.AppContext.ApplicationContext, Resource.Layout.support_simple_spinner_dropdown_item, buttons);
                lv.Adapter = adapter;
                lv.ItemClick += lv_ItemClick;
            }

            builder.SetView(inflateView);

            // The negative button shows the cancel text, and its handler resolves the task with
            // that text.
            builder.SetNegativeButton(cancel, OnItemSelect);

            dlg = builder.Create();

            dlg.SetCancelable(true);
            dlg.SetCanceledOnTouchOutside(true);

            // The listener keeps its own references to this call's completion source, cancel text
            // and dialog, so a cancel resolves this call's task even after the fields have been
            // replaced.
            dlg.SetOnCancelListener(new Lala(tcs, strCancel, dlg));

        }

        /// <summary>
        /// Cancel listener that holds the completion source, cancel text and dialog from the
        /// CreateDialog call that made it.
        /// </summary>
        public class Lala : Activity, IDialogInterfaceOnCancelListener, Android.Runtime.IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {
            TaskCompletionSource<string> tcs;
            string strCancel;
            readonly AlertDialog dlg;

            public Lala(TaskCompletionSource<string> tcs, string strCancel, AlertDialog dlg)
            {
                this.tcs = tcs;
                this.strCancel = strCancel;
                this.dlg = dlg;
            }

            public void OnCancel(IDialogInterface dialog)
            {
                // TrySetResult leaves a task alone if a click or a newer call already resolved it.
                tcs.TrySetResult(strCancel);
                dlg.Dismiss();
            }
        }

        private void lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (sender is ListView ls)
            {

                var text = ls.GetItemAtPosition(e.Position).ToString();

                // Empty item text is ignored, and the dialog stays open. The dialog closes before
                // the result is set: a caller resumed inline may show the next sheet into dlg.
                if (!string.IsNullOrEmpty(text))
                {
                    dlg.Dismiss();
                    tcs.TrySetResult(text);
                }
            }
        }

        /// <summary>
        /// Reads the fields, so it resolves the most recent call's task with that call's cancel
        /// text.
        /// </summary>
        private void OnItemSelect(object sender, DialogClickEventArgs e)
        {
            tcs.TrySetResult(strCancel);
            dlg.Dismiss();
        }
    }
}
