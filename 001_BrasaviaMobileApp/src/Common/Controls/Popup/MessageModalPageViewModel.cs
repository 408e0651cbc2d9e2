/*
 * Holds the title, message, button texts and optional actions shown in a message modal, and
 * exposes a close command. Closing clears the root menu's popup and message references first,
 * vibrates, then awaits one close operation: an open message view wins over a popup page, which
 * wins over CMS modals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Dependency;
using Brasavia.Mobile.App.Features.Menu;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Popup
{
	public class MessageModalPageViewModel
	{
		public MessageModalPageViewModel(
			string? title,
			string message,
			IEnumerable<MessageModalPageAction> actions,
			string? primaryButtonText,
			string? secondaryButtonText)
		{
			Title = title ?? string.Empty;
			Message = message;
			// This is false both when actions is null and when it is empty.
			HasActions = actions?.Any() ?? false;
			Actions = actions;
			PrimaryButtonText = primaryButtonText;
			SecondaryButtonText = secondaryButtonText;
		}

		/// <summary>
		/// A new command is built each time this getter is read.
		/// </summary>
		public TapCommand Close
			=> new TapCommand(async x =>
			{
				// Both references are captured before being cleared so they can still be closed
				// below.
				MessageModalPage? currentPopup = MenuPage.RootMenu.Popup as MessageModalPage;
				MenuPage.RootMenu.Popup = null;

				ContentView? currentMessage = MenuPage.RootMenu.Message;
				MenuPage.RootMenu.Message = null;

				vibrate();

				Task closingTask = Task.CompletedTask;

				if (MenuPage.RootMenu.IsCmsModal)
				{
					closingTask = MenuPage.RootMenu.CloseAllCmsModalPopups();
				}

				if (currentPopup != null)
				{
					// Each later branch replaces closingTask, so only the last matching close is
					// awaited.
					closingTask = MenuPage.RootMenu.Navigation.PopPopupAsync();
				}

				if (currentMessage != null)
				{
					closingTask = MenuPage.RootMenu.ClosePopup(currentMessage);
				}

				await closingTask;
			});

		public string Title { get; private set; }

		public string Message { get; private set; }

		public IEnumerable<MessageModalPageAction> Actions { get; private set; }

		public bool HasActions { get; private set; }

		public string? PrimaryButtonText { get; private set; }

		public string? SecondaryButtonText { get; private set; }

		private void vibrate()
		{
			// iOS only gives user choice to allow Vibration if the user action bubbles up
			// in the service stack. Hence placing it here in the viewmodel event handler.
			IVibrate? vibrateService = DependencyContainer.Resolve<IVibrate>();

			if (vibrateService != null)
			{
				vibrateService.Vibrate();
			}
			else
			{
				Analytics.TrackEvent($"Unable to resolve IVibrate in {nameof(MessageModalPageViewModel)}.");
			}
		}
	}
}
