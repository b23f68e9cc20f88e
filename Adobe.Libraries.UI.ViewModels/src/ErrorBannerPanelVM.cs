/*
 * Shows error and notification banners pushed by MessageBarService and closes them after a
 * per-message delay. Each message replaces Content, and unless it is a panel error it is shown at
 * once only during a session when marked immediate or while the window is normal; otherwise it
 * waits until the window is restored. A one-shot timer then closes the banner if a banner message
 * or error is still visible.
 */
using System.ComponentModel;
using System.Timers;
using System.Windows;
namespace Adobe.Libraries.UI.ViewModels
{
	using System;
	using Adobe.Libraries.UI.Framework;
	using Adobe.Libraries.UI.Localization;
	using Adobe.Libraries.Models.Services.Impl;
	using Adobe.Libraries.UI.Models;
	using Adobe.Libraries.UI.Shared;

	public class ErrorBannerPanelVM : BaseViewModel
	{
		public DelegateCommand _closeBannerCmd;
		public DelegateCommand _retryCmd;
		private System.Timers.Timer _messageBarClosetimer;
		private AppPropertyService _appPropertyService;
		private MessageBarService _messageBarService;
		private UserService _userService;
		public Adobe.Libraries.UI.Models.ErrorItem Content{
			get;
			set;
		}

		public ErrorBannerPanelVM(AppPropertyService appPropertyService, MessageBarService messageBarService, UserService userService, AppUtilityServices appUtilityService)
			: base()
		{
			this._appPropertyService = appPropertyService;
			this._messageBarService = messageBarService;
			this._userService = userService;
			this._messageBarService.DataAvailable += (MessageAvailableEventArgs<Adobe.Libraries.UI.Models.ErrorItem> feed) =>
			{
					ErrorHandler(feed);
			};
			// AutoReset is off, so each Start closes at most one banner; this 4000 ms is replaced
			// by each message's BannerDisplayTimeInMS.
			this._messageBarClosetimer = new System.Timers.Timer(4000);
			this._messageBarClosetimer.Elapsed += new System.Timers.ElapsedEventHandler(_messageBar_Close_timer_Elapsed);
			this._messageBarClosetimer.AutoReset = false;
			this._closeBannerCmd = new DelegateCommand(() =>
			{
				this._messageBarService.CloseBanner();
			});

			this._retryCmd = new DelegateCommand(() =>
			{
				// Tracks the retry, refreshes app info, then attempts automatic login, in that
				// order.
				appUtilityService.TrackUIEvent("RetryNow", "InternetConnectionLost");
				appUtilityService.GetAppInfo();
				userService.AttemptAutoLogin();
			});
			_appPropertyService.PropertyChanged += new PropertyChangedEventHandler(PropertyUpdated);
		}

		public System.Windows.Input.ICommand RetryCmd
		{
			get
			{
				return _retryCmd;
			}
		}

		public System.Windows.Input.ICommand CloseBannerCmd
		{
			get
			{
				return _closeBannerCmd;
			}
		}

		private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "WindowState":
					// Restoring the window during a session resets the tray icon and shows the
					// Content held back while minimized, restarting the close timer with the last
					// message's interval.
					if (this._appPropertyService.InSession && ((e as ExtendedPropertyChangedEventArgs<WindowState>).NewValue == WindowState.Normal))
					{
						this._appPropertyService.SystemTreyIconPath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Assets\\Icons\\" + "icon_16x16_sys_tray.ico";
						this._messageBarClosetimer.Stop();
						Notify("Content");
						this._messageBarClosetimer.Start();
					}
					break;

				case "ShowUpdateBanner":
					Notify(e.PropertyName);
					break;

				case "MultipleLogin":
					// Any change notification for MultipleLogin logs the user out, whatever the
					// new value.
					this._userService.Logout();
					break;
			}
		}

		public bool ShowUpdateBanner
		{
			get { return _appPropertyService.ShowUpdateBanner; }
		}

		protected virtual void ErrorHandler(MessageAvailableEventArgs<Adobe.Libraries.UI.Models.ErrorItem> e)
		{
			// Content is replaced even when it is not shown, so a later restore displays only the
			// latest message.
			this.Content = e.DataItems;

			if (!Content.IsPanelErrorVisible)
			{
				this._messageBarClosetimer.Interval = Content.BannerDisplayTimeInMS;
				this._messageBarClosetimer.Stop();
				if (this._appPropertyService.InSession && (e.ShowImmediate || this._appPropertyService.WindowState == WindowState.Normal))
				{
					Notify("Content");
					this._messageBarClosetimer.Start();
				}
			}
		}

		private void _messageBar_Close_timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Closes only while a banner message or banner error is visible; a panel error is left
			// open.
			if (Content != null && (Content.IsBannerNotificationMessageVisible || Content.IsBannerErrorVisible))
			{
				this._messageBarService.CloseBanner();
			}
		}
	}
}
