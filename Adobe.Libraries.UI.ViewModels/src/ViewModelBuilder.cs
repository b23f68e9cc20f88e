namespace Adobe.Libraries.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Adobe.Libraries.Models.Services.Impl;
    using Adobe.Libraries.SocketService;
    using Adobe.Libraries.UI.Framework;
    using Adobe.Libraries.UI.Shared;

    /// <summary>
    /// Top-level View Model class, contains and initializes the other View Models
    /// </summary>
    public class ViewModelBuilder : BaseViewModel
    {
        public UserGamesManager UserGamesManager { get; private set; }
        public AppUtilityServices appUtilityServices;
        public DelegateCommand<Object> AppTrackCmd;

        /// <summary>
        /// Initializes a new instance of the ViewModelBuilder class
        /// Sets up all requisite View Models and boots the service layers
        /// </summary>
        public ViewModelBuilder(Dictionary<string, object> viewModelMap)
        {
            // Most services are shared singletons. UserService, SearchService, CommentsService and
            // the socket server are created fresh for each builder.
            this.appUtilityServices = AppUtilityServices.Instance;
            this.appPropertyService = AppPropertyService.Instance;
            this.AsyncSocketServer = new AsyncSocketServer();
            // MainWindowVM is also given MessageBarService.Instance directly, which is the same
            // object stored here.
            this.MessageBarService = MessageBarService.Instance;
            this.NewBadgesService = NewBadgesService.Instance;
            this.UserService = new UserService();
            this.SearchService = new SearchService();
            this.UserGamesManager = UserGamesManager.Instance;
            this.CommentsManager = new CommentsService();

            //MainPanel View Model initialization
            this.MainPanel = new MainWindowVM(
                userService: this.UserService,
                userGamesManager: this.UserGamesManager,
                AppUtilityService: this.appUtilityServices,
                commentsManager: this.CommentsManager,
                appPropertyService: this.appPropertyService,
                socketServer: this.AsyncSocketServer,
                messageBarService: MessageBarService.Instance,
                newBadgesService: this.NewBadgesService,
                searchService: this.SearchService,
                viewModelMap: viewModelMap);

            //Attempt to auto login only if window is initialized successfully
            if (appUtilityServices.GetAppInfo())
            {
                // Auto-login runs only after MainWindowVM is constructed, so anything it
                // subscribes to UserService in its constructor sees the result. It is skipped when
                // GetAppInfo returns false.
                this.UserService.AttemptAutoLogin();
            }

            // The command expects a two-input CommandInfo and ignores other parameters. A
            // non-string input is passed to TrackUIEvent as null.
            AppTrackCmd = new DelegateCommand<Object>((object o) =>
            {
                var commandInfo = o as CommandInfo<Object, Object>;
                if (commandInfo != null)
                {
                    var title = commandInfo.Input1 as string;
                    var extra = commandInfo.Input2 as string;
                    appUtilityServices.TrackUIEvent(title, extra);
                }
            });
        }

        #region view model objects

        /// <summary>
        /// These properties are set only in the constructor, and their private setters keep the
        /// services fixed for the builder's lifetime.
        /// </summary>
        public SocketService.AsyncSocketServer AsyncSocketServer
        {
            get;
            private set;
        }


        /// <summary>
        /// Gets the MessageBarService
        /// </summary>
        public MessageBarService MessageBarService
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the CommentsManager
        /// </summary>
        public CommentsService CommentsManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the UserService
        /// </summary>
        public UserService UserService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the SearchService
        /// </summary>
        public SearchService SearchService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a property service instance for application configurations
        /// </summary>
        /// <value>Application Property Service instance</value>
        public AppPropertyService appPropertyService { get; private set; }

        /// <summary>
        /// Gets a NewBadgesService instance for badge list
        /// </summary>
        /// <value>NewBadgesService instance</value>
        public NewBadgesService NewBadgesService { get; private set; }

        public MainWindowVM MainPanel
        {
            get;
            private set;
        }
        #endregion
    }
}
