// Stand-in for the Calabash application framework (its host), which cannot be had.
// Builds an Autofac container from the framework services and the [Inject] classes.
using Autofac;
using Calabash.Common;
using Calabash.UI;
using Calabash.UI.Common;
using System.Linq;
using System.Reflection;

namespace Calabash
{
    /// <summary>
    /// 宿主：注册框架服务和程序集中所有标记了 [Inject] 的类
    /// </summary>
    public static class ApplicationHost
    {
        public static ICalabashServiceProvider Build(string[] args, params Assembly[] assemblies)
        {
            var builder = new ContainerBuilder();
            builder.RegisterType<LoggerProvider>().As<ILoggerProvider>().SingleInstance();
            builder.RegisterType<MessageBus>().As<IMessageBus>().SingleInstance();
            builder.RegisterInstance(new ApplicationHostConfigure(Assembly.GetEntryAssembly()?.GetName().Name)).As<IApplicationHostConfigure>();
            builder.RegisterInstance(new AppCommandLineArgs(args)).As<IAppCommandLineArgs>();
            builder.RegisterType<CalabashServiceProvider>().As<ICalabashServiceProvider>().SingleInstance();
            builder.RegisterType<ViewModelFactory>().As<IViewModelFactory>().SingleInstance();

            foreach (var type in assemblies.SelectMany(p => p.GetTypes()))
            {
                var inject = type.GetCustomAttribute<InjectAttribute>();
                if (inject == null)
                {
                    continue;
                }
                var registration = builder.RegisterType(type).AsSelf().AsImplementedInterfaces();
                if (inject.Key != null)
                {
                    registration.Keyed(inject.Key, inject.ServiceType);
                }
                if (inject.Lifetime == LifetimeType.Singleton)
                {
                    registration.SingleInstance();
                }
                else
                {
                    registration.InstancePerDependency();
                }
            }

            var container = builder.Build();
            UIHelper.ViewModelFactory = container.Resolve<IViewModelFactory>();
            return container.Resolve<ICalabashServiceProvider>();
        }

        private class CalabashServiceProvider : ICalabashServiceProvider
        {
            private readonly ILifetimeScope scope;

            public CalabashServiceProvider(ILifetimeScope scope)
            {
                this.scope = scope;
            }

            public T GetService<T>()
            {
                return scope.Resolve<T>();
            }
        }

        private class ViewModelFactory : IViewModelFactory
        {
            private readonly ILifetimeScope scope;

            public ViewModelFactory(ILifetimeScope scope)
            {
                this.scope = scope;
            }

            public IViewModel Create(string key)
            {
                return scope.ResolveKeyed<IViewModel>(key);
            }
        }
    }
}
