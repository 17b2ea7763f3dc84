/*
 * Supplies the status bar with the assembly version and a set of resources fetched in the
 * background. The constructor starts InitResource without waiting. When the provider's query
 * completes, its entries are merged into the Resource collection on the UI thread and a Resource
 * change is raised. Until then, Resource stays null.
 */
using Calabash.Common;
using Calabash.UI;
using Plugin.Abstract.ViewModels;
using System;
using System.Reflection;
using System.Windows.Input;
using Calabash.UI.Common;
using Plugin.Abstract.Services;

namespace Plugin.UI.ViewModels
{
    [Inject(LifetimeType.InstancePerDependency, typeof(IViewModel), "plugin.window.StateBar")]
    internal class StatusBar : ViewModel, IStatusBar
    {
        private readonly IHelpUrlConfigProvider resourceProvider;
        private Resource resource;

        public StatusBar(IHelpUrlConfigProvider resourceProvider)
        {
            this.resourceProvider = resourceProvider;
            // Version is read from the assembly that defines this class.
            Version = GetType().Assembly.GetName().Version;
            InitResource();
        }

        public async void InitResource()
        {
            try
            {
                // ConfigureAwait(false) lets the continuation run off the UI thread, so the merge
                // is marshalled with Dispatcher.Invoke. A null result or any exception leaves
                // Resource unchanged and goes unreported.
                var resource = await resourceProvider.Query().ConfigureAwait(false);
                if (resource == null) return;
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (this.resource == null)
                    {
                        this.resource = new Resource();
                    }
                    foreach (var item in resource)
                    {
                        TryAddOrUpdateValue(this.resource, item.Key, item.Value);
                    }

                    TriggerPropertyChanged(nameof(Resource));
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Overwrites existing keys and adds new ones, so keys left out of a later result are kept.
        /// </summary>
        private void TryAddOrUpdateValue(Resource resource, string key, object value)
        {
            if (resource.ContainsKey(key))
            {
                resource[key] = value;
                return;
            }

            resource.Add(key, value);
        }

        [Obfuscation(Exclude = true)]
        public IResource Resource => resource;

        [Obfuscation(Exclude = true)]
        public Version Version { get; }

    }
}
