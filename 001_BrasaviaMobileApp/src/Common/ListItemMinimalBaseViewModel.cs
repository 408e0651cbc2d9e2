/*
 * View model base for list rows whose first and last flags notify bindings, including their
 * negated IsNot forms.
 */
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Common
{
    public abstract class ListItemMinimalBaseViewModel : MinimalBaseViewModel, IListItem
    {
        private bool _isFirstItem;
        public bool IsFirstItem
        {
            get => _isFirstItem;
            set
            {
                if (value == _isFirstItem)
				    return;

				Set(ref _isFirstItem, value);
				// IsNotFirstItem is computed, so bindings to it update only through this extra
				// notification; the same holds for IsNotLastItem below.
				RaisePropertyChanged(() => IsNotFirstItem);
			}
		}

		public bool IsNotFirstItem => !IsFirstItem;

		private bool _isLastItem;
		public bool IsLastItem
		{
			get => _isLastItem;
			set
			{
				if (value == _isLastItem)
					return;

				Set(ref _isLastItem, value);
				RaisePropertyChanged(() => IsNotLastItem);
			}
		}

		public bool IsNotLastItem => !IsLastItem;
	}
}
