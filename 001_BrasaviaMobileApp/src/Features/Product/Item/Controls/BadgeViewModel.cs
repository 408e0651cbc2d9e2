/*
 * Shows one badge icon whose image path is "Badges." plus the icon name, and on tap opens a
 * full-screen image browser with the badge's Url when one is set.
 */
using Brasavia.Mobile.App.Common;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Styles;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class BadgeViewModel: ListItemMinimalBaseViewModel
    {
        public String Image
        {
            get { return _image; }
            set
            {
                Set(ref _image, value);
                // FullImagePath is derived from Image, so its change must be raised too or bound
                // views keep the old path; Image "eco" gives "Badges.eco".
                RaisePropertyChanged(() => FullImagePath);
            }
        }

        public String FullImagePath
        {
            get { return $"Badges.{Image}"; }

        }

        public String Url { get; set; }

        public int HeightRequest { get; set; } = 40;

        private string _image;

        private TapCommand _tapCommand;
        public TapCommand TapCommand => _tapCommand ?? (_tapCommand = new TapCommand(() =>
        {
            // Badges without a Url ignore taps.
            if (string.IsNullOrEmpty(Url)) return;

            // The browser shows a single image from index 0, and its close button closes it
            // through the static ImageBrowser.Close.
            new ImageBrowser() {
                 Images = new List<ImageBrowserModel>{new ImageBrowserModel{ ImageUrl = Url }},
                 BackgroundColor = StyleHelper.BrasaviaGreyLight2Color,
                 StartIndex = 0,
                 CloseButtonPressed = index => { ImageBrowser.Close(); }
             }.Show();
        }));
    }
}
