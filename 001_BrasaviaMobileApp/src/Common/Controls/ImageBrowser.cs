/*
 * Holds the images, start index, background color and close callback for an image browser, and
 * hands itself to the IImageBrowser implementation that DependencyService resolves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class ImageBrowser
    {

        public IEnumerable<ImageBrowserModel> Images { get; set; }

        public int StartIndex { get; set; }

        public Color BackgroundColor { get; set; }

        public Action<int> CloseButtonPressed { get; set; }

        public void Show()
        {
            DependencyService.Get<IImageBrowser>().Show(this);
        }

        /// <summary>
        /// Static because closing uses no instance state.
        /// </summary>
        public static void Close()
        {
            DependencyService.Get<IImageBrowser>().Close();
        }

    }

    public class ImageBrowserModel
    {
        public string ImageUrl { get; set; }
    }

}
