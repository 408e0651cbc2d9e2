/*
 * Builds the view model for a popup that shows one chemical classification. The constructor turns
 * the model's SVG ids into badge image entries and sets a visibility flag for each optional part:
 * images, type label, signal word, hazardous text and precautionary text. Every flag is computed
 * once here from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Controls.Svg;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class ChemicalInformationItemPopupViewModel : PopUpPageBaseViewModel
    {
        private bool _showImages;
        private bool _showTypeLabel;
        private bool _showHazardousText;
        private bool _showPrecautionaryText;
        private bool _showSignalWord;

        public ChemicalClassificationModel Model { get; }
        public IEnumerable<SimpleImageModel> Images { get; }


        public ChemicalInformationItemPopupViewModel(ChemicalClassificationModel model)
        {
            Model = model;
            // Blank or whitespace ids are dropped, and each remaining id gets the "Badges."
            // prefix, so the id "X1" gives the path "Badges.X1"; ToList fixes the result so the
            // query runs only once.
            Images = model.SvgIds
                .Where(z => !string.IsNullOrWhiteSpace(z))
                .Select(x => new SimpleImageModel { Path = "Badges." + x, })
                .ToList();
            // True only when at least one non-blank id passed the filter.
            ShowImages = Images.Any();
            // Each text flag is true only when its field has a non-whitespace character, so a
            // null, empty or blank field hides that part.
            ShowTypeLabel = !string.IsNullOrWhiteSpace(Model.Type);
            ShowSignalWord = !string.IsNullOrWhiteSpace(Model.SignalWord);
            ShowHazardousText = !string.IsNullOrWhiteSpace(Model.HazardousText);
            ShowPrecautionaryText = !string.IsNullOrWhiteSpace(Model.PrecautionaryText);
        }

        public bool ShowImages
        {
            get => _showImages;
            set => Set(ref _showImages, value);
        }

        public bool ShowTypeLabel
        {
            get => _showTypeLabel;
            set => Set(ref _showTypeLabel, value);
        }

        public bool ShowHazardousText
        {
            get => _showHazardousText;
            set => Set(ref _showHazardousText, value);
        }

        public bool ShowPrecautionaryText
        {
            get => _showPrecautionaryText;
            set => Set(ref _showPrecautionaryText, value);
        }

        public bool ShowSignalWord
        {
            get => _showSignalWord;
            set => Set(ref _showSignalWord, value);
        }
    }
}
