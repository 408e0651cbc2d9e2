/*
 * Holds the badges and optional energy declaration document for a product item; Preset and
 * RefreshData both refresh the badges, then set the document and loaded state inside a callback
 * passed to Dispatcher.RunOnUiThread.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Document;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls {
	public class EnergyDeclarationViewModel : MinimalBaseViewModel {
		private DocumentViewModel _document;

		public DocumentViewModel Document {
			get => _document;
			private set => Set(ref _document, value);
		}

		public bool HasDocument => Document != null;

		public BadgesViewModel Badges { get; }

		public EnergyDeclarationViewModel() {
			Badges = new BadgesViewModel(EnergyBadgeOption.Only, 48);
		}

		public void Preset(IEnumerable<BadgeModel> badgeModels, DocumentModel energyDeclarationDocument) {
			RefreshData(badgeModels, energyDeclarationDocument);
		}

		public void RefreshData(IEnumerable<BadgeModel> badgeModels, DocumentModel energyDeclarationDocument) {
			Badges.Refresh(badgeModels);
			Dispatcher.RunOnUiThread(() => {
				// A null document keeps any earlier Document rather than clearing it.
				if (energyDeclarationDocument != null) {
					Document = new DocumentViewModel(energyDeclarationDocument);
					// HasDocument is computed from Document, so its change is raised by hand.
					RaisePropertyChanged(nameof(HasDocument));
				}

				// Either part suffices: a document with unloaded badges still counts as loaded.
				IsLoaded = (Document != null) || Badges.IsLoaded;
			});
		}
	}
}
