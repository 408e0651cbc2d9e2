/*
 * Turns one chemical classification into flags and badge images that a list row binds to, and
 * opens a detail popup on demand. The constructor reads the model once and sets every Show flag
 * through the bindable setters. The hazardous and precautionary flags are derived together, so one
 * case decides how the two texts are laid out. ShowMore is built on first access and reused for
 * each tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Svg;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class ChemicalInformationItemViewModel : ListItemMinimalBaseViewModel
    {
        private bool _showExpandedSection;
        private bool _showImages;
        private bool _showTypeLabel;
        private bool _showHazardousText;
        private bool _showPrecautionaryText;
        private bool _showSignalWord;
        private TapCommand _showMore;

        public ChemicalClassificationModel Model { get; }

        public IEnumerable<SimpleImageModel> Images { get; }

        public ChemicalInformationItemViewModel(ChemicalClassificationModel model)
        {
            Model = model;

            // Blank or whitespace SvgIds are dropped and each remaining id becomes a "Badges."
            // path. For example, ["flame", " ", "skull"] gives two images, "Badges.flame" and
            // "Badges.skull". ToList runs the query once, so the Any check and the binding read
            // the same list.
            Images = model.SvgIds.Where(z => !string.IsNullOrWhiteSpace(z)).Select(x => new SimpleImageModel { Path = $"Badges.{x}" }).ToList();

            ShowTypeLabel = !string.IsNullOrWhiteSpace(Model.Type);
            ShowImages = Images.Any();
            ShowSignalWord = !string.IsNullOrWhiteSpace(Model.SignalWord);

            ShowHazardousText = !string.IsNullOrWhiteSpace(Model.HazardousText);
            var precautionary = !string.IsNullOrWhiteSpace(Model.PrecautionaryText);

            // This reads the ShowHazardousText property, so it must stay after that property is
            // assigned. With only precautionary text, that text shows inline. With both texts,
            // hazardous shows and the expanded section is used instead.
            ShowPrecautionaryText = precautionary && !ShowHazardousText;
            ShowExpandedSection = precautionary && ShowHazardousText;
        }

        public bool ShowExpandedSection { get => _showExpandedSection; set => Set(ref _showExpandedSection, value); }

        public bool ShowImages { get => _showImages; set => Set(ref _showImages, value); }

        public bool ShowTypeLabel { get => _showTypeLabel; set => Set(ref _showTypeLabel, value); }

        public bool ShowHazardousText { get => _showHazardousText; set => Set(ref _showHazardousText, value); }

        public bool ShowPrecautionaryText { get => _showPrecautionaryText; set => Set(ref _showPrecautionaryText, value); }

        public bool ShowSignalWord { get => _showSignalWord; set => Set(ref _showSignalWord, value); }

        public TapCommand ShowMore
        {
            get
            {
                // The command is created once and cached. Each tap builds a new popup view model
                // and view from the same Model.
                return _showMore ?? (_showMore = new TapCommand(async () =>
                {
                    var viewModel = new ChemicalInformationItemPopupViewModel(Model);
                    var view = new ChemicalInformationItemPopupView { BindingContext = viewModel };

                    await App.AppShell.PopUp.PushAsync(view, true).ConfigureAwait(false);
                }, false));
            }
        }
    }
}
