/*
 * Exposes the current user and login state to the user-info view and keeps them in step with the
 * user service. The constructor takes a snapshot of the service's user and IsLogin, then
 * subscribes to UserChanged. Each change is applied on the UI thread by updating the same User
 * object and raising User and IsLogin.
 */
using Calabash.Common;
using Calabash.UI.Common;
using Calabash.UI;
using Plugin.Abstract.ViewModels;
using System.Reflection;
using Plugin.Abstract.Services;
using Plugin.Abstract.Setting;

namespace Plugin.UI.ViewModels
{
    [Inject(LifetimeType.InstancePerDependency, typeof(IViewModel), "plugin.window.UserInfo")]
    internal class UserInfoView : ViewModel, IUserInfoView
    {
        private readonly ILogger logger;
        private readonly IMessageBoxHelper messageBoxHelper;
        private readonly IUserService userService;
        private User user;
        private bool isLogin;

        [Obfuscation(Exclude = true)]
        public bool IsLogin => isLogin;

        [Obfuscation(Exclude = true)]
        public IUser User => user;

        public UserInfoView(ILoggerProvider loggerProvider, IMessageBoxHelper messageBoxHelper, IUserService userService)
        {
            this.logger = loggerProvider.GetLogger(this.GetType().Name);
            this.messageBoxHelper = messageBoxHelper;
            this.userService = userService;
            // Create returns null when the service has no user, so User can stay null until the
            // first change.
            user = Plugin.UI.ViewModels.User.Create(userService.User);
            isLogin = userService.IsLogin;
            this.userService.UserChanged += OnUserChanged;
        }

        private void OnUserChanged(IUser user)
        {
            // Invoke runs synchronously on the UI thread, so the thread raising the event waits
            // until the copy and notifications finish.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (this.user == null)
                {
                    // A missing snapshot is replaced by an empty User, which Update then fills, or
                    // clears when the argument is null.
                    this.user = new User();
                }
                this.user.Update(user);
                isLogin = userService.IsLogin;
                TriggerPropertyChanged(nameof(User));
                TriggerPropertyChanged(nameof(IsLogin));
            });
        }
    }
}
