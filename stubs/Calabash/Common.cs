// Stand-in for the Calabash application framework (Calabash.Common), which cannot be had.
// Only the members that the clock console calls, each doing its real work.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Calabash.Common
{
    /// <summary>
    /// 生命周期
    /// </summary>
    public enum LifetimeType
    {
        Singleton,
        InstancePerDependency
    }

    /// <summary>
    /// 标记由容器注册的类；给出服务类型和键时同时按键注册
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class InjectAttribute : Attribute
    {
        public InjectAttribute(LifetimeType lifetime)
        {
            Lifetime = lifetime;
        }

        public InjectAttribute(LifetimeType lifetime, Type serviceType, string key)
            : this(lifetime)
        {
            ServiceType = serviceType;
            Key = key;
        }

        public LifetimeType Lifetime { get; }

        public Type ServiceType { get; }

        public string Key { get; }
    }

    /// <summary>
    /// 日志
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Error(string message);
    }

    /// <summary>
    /// 日志提供器
    /// </summary>
    public interface ILoggerProvider
    {
        ILogger GetLogger(string name);
    }

    /// <summary>
    /// 消息总线
    /// </summary>
    public interface IMessageBus
    {
        void Publish<T>(T message);

        void Subscre<T>(Action<T> handler, int priority);
    }

    /// <summary>
    /// 宿主配置
    /// </summary>
    public interface IApplicationHostConfigure
    {
        string AppTitle { get; }
    }

    /// <summary>
    /// 命令行参数
    /// </summary>
    public interface IAppCommandLineArgs
    {
    }

    /// <summary>
    /// 服务提供器
    /// </summary>
    public interface ICalabashServiceProvider
    {
        T GetService<T>();
    }

    /// <summary>
    /// 版本信息提供者
    /// </summary>
    public interface IVersionProvider
    {
        Version HostFileVersion { get; }

        Version CoreFileVersion { get; }
    }

    /// <summary>
    /// 日志提供器：写到 Trace
    /// </summary>
    public class LoggerProvider : ILoggerProvider
    {
        public ILogger GetLogger(string name)
        {
            return new Logger(name);
        }

        private class Logger : ILogger
        {
            private readonly string name;

            internal Logger(string name)
            {
                this.name = name;
            }

            public void Debug(string message)
            {
                Write("DEBUG", message);
            }

            public void Error(string message)
            {
                Write("ERROR", message);
            }

            private void Write(string level, string message)
            {
                Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {name}: {message}");
            }
        }
    }

    /// <summary>
    /// 消息总线：按优先级从高到低在发布线程上调用订阅者
    /// </summary>
    public class MessageBus : IMessageBus
    {
        private readonly List<(Type MessageType, int Priority, Delegate Handler)> subscriptions = new();

        public void Publish<T>(T message)
        {
            List<Action<T>> handlers;
            lock (subscriptions)
            {
                handlers = subscriptions.Where(p => p.MessageType == typeof(T))
                    .OrderByDescending(p => p.Priority)
                    .Select(p => (Action<T>)p.Handler)
                    .ToList();
            }
            foreach (var handler in handlers)
            {
                handler(message);
            }
        }

        public void Subscre<T>(Action<T> handler, int priority)
        {
            lock (subscriptions)
            {
                subscriptions.Add((typeof(T), priority, handler));
            }
        }
    }

    /// <summary>
    /// 宿主配置
    /// </summary>
    public class ApplicationHostConfigure : IApplicationHostConfigure
    {
        public ApplicationHostConfigure(string appTitle)
        {
            AppTitle = appTitle;
        }

        public string AppTitle { get; }
    }

    /// <summary>
    /// 命令行参数
    /// </summary>
    public class AppCommandLineArgs : IAppCommandLineArgs
    {
        public AppCommandLineArgs(string[] args)
        {
            Args = args;
        }

        public string[] Args { get; }
    }
}
