/*
 * Holds carousel pages as an observable Sections list with one selected position. Changing
 * SectionPosition unselects the current item, selects the item with the new position and
 * broadcasts a CarouselSelectedChangedMessage. The Select and Next commands drive the position,
 * and Next past the last item calls OnLastNextTappedAction instead. AddSectionsAsync numbers the
 * items in order and replaces the list on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Common.Controls.Carousel
{
    public class CarouselViewModel<T> : MinimalBaseViewModel where T : class, ICarouselItemViewModel
    {

        public ObservableCollection<T> Sections { get; }

        private int _sectionPosition;
        private RelayCommand<int> _select;
        private RelayCommand _next;

        public Action OnLastNextTappedAction { get; set; }

        public CarouselViewModel()
        {
            Sections = new ObservableCollection<T>();
            _sectionPosition = 0;
        }

        public int SectionPosition
        {
            get => _sectionPosition;
            set
            {
                if (SectionPosition == value)
                {
                    return;
                }

                // The field is stored before the checks below, so the position changes even when
                // there are no sections or no matching item.
                Set(ref _sectionPosition, value);

                if (!Sections.Any())
                {
                    return;
                }

                var currentSection = Sections.FirstOrDefault(x => x.Selected);

                if (currentSection != null)
                {
                    // When the selected item already has this position, nothing is unselected and
                    // no message is sent.
                    if (currentSection.SectionPosition == value)
                    {
                        return;
                    }

                    currentSection.OnUnSelected();
                }

                var section = Sections.FirstOrDefault(x => x.SectionPosition == value);
                section?.OnSelected();

                // section is null when no item has the position, for example position 5 with three
                // sections. The message is still sent.
                Messenger.Default.Send(new CarouselSelectedChangedMessage<T>(section, _sectionPosition, this));
            }
        }

        public RelayCommand<int> Select => _select ?? ( _select = new RelayCommand<int>((position) =>
        {
            if (position == -1)
            {
                return;
            }

            SectionPosition = position;

        },false));

        public RelayCommand Next => _next ?? (_next = new RelayCommand(() =>
        {
            // For example, with three sections at position 1, Next moves to 2. At position 2 the
            // test 3 > 3 fails, so the end action runs instead.
            if (Sections.Count > SectionPosition + 1)
            {
                SectionPosition += 1;
                return;
            }

            OnLastNextTappedAction?.Invoke();

        }, false));


        public Task AddSectionsAsync(IList<T> viewModels)
        {
            if (!viewModels.Any())
            {
                return Task.CompletedTask;
            }
            
            // Only the first item is flagged Selected. Positions 0, 1, 2 follow list order, which
            // is what SectionPosition looks up. The flags and positions are set before the
            // collection is replaced on the UI thread.
            viewModels.First().Selected = true;

            var position = 0;
            foreach (var viewModel in viewModels)
            {
                viewModel.SectionPosition = position;
                position++;
            }

            return Dispatcher.RunOnUiThreadAsync(() =>
            {
                Sections.Clear();

                foreach (var viewModel in viewModels)
                {
                    Sections.Add(viewModel);
                }
            });
        }

    }
}
