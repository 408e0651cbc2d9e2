/*
 * A selectable news category: IsSelected raises a change notification through MvvmLight's Set, and
 * the Select command flips it and then invokes SelectionChanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.News
{
    public class NewsCategoryModel : ObservableObject
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        private bool _isSelected;
        public bool IsSelected 
        { 
            get => _isSelected;
            set => Set(ref _isSelected, value); 
        }


        public Action SelectionChanged;

        private RelayCommand _select;

        public RelayCommand Select
        {
            // The command is built on first access and reused; SelectionChanged runs after the
            // flip, so handlers read the new IsSelected value.
            get => _select ?? (_select = new RelayCommand(() =>
            {
                IsSelected = !IsSelected;
                SelectionChanged?.Invoke();
            }));
        }
    }
}
