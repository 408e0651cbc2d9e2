/*
 * Wraps a discover post for list display, working out each shown property from the model every
 * time it is read.
 */
using System;
using System.Net;
using Brasavia.Mobile.App.Business.Common.Service.Discover;
using GalaSoft.MvvmLight;

namespace Brasavia.Mobile.App.Features.Discover
{
    public class DiscoverItemViewModel : Common.ListItemMinimalBaseViewModel
    {
        public DiscoverPostModel Model { get; }

        public string Header => Model.Type.ToUpper();

        /// <summary>
        /// Decodes HTML entities such as &amp;amp; into plain characters before display.
        /// </summary>
        public string Text => WebUtility.HtmlDecode(Model.Text);

        public string ReadMoreUrl => Model.ReadMoreUrl;

        public DiscoverItemViewModel(DiscoverPostModel model)
        {
            this.Model = model;
        }
    }
}
