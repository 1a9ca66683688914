using System;

namespace Services
{
    /// <summary>
    /// Writes to the targets its factory was initialised with; to none before Init.
    /// </summary>
    public class Logger
    {
        private readonly string _name;
        private readonly Func<LogTarget[]> _targets;

        internal Logger(string name, Func<LogTarget[]> targets)
        {
            _name = name;
            _targets = targets;
        }

        public void Debug(string message) => Write("DEBUG", message);
        public void Info(object message) => Write("INFO", message?.ToString());
        public void Warn(Exception exception) => Write("WARN", exception?.ToString());
        public void Error(Exception exception) => Write("ERROR", exception?.ToString());
        public void Error(string message) => Write("ERROR", message);

        private void Write(string level, string message)
        {
            foreach (var target in _targets())
            {
                if (target == LogTarget.Console)
                    Console.WriteLine($"{level} | {_name} | {message}");
            }
        }
    }

    public enum LogTarget
    {
        Console
    }

    /// <summary>
    /// One set of targets per builder type T, shared by every logger the factory gives.
    /// </summary>
    public static class LoggerFactory<T>
    {
        private static LogTarget[] _targets = Array.Empty<LogTarget>();

        public static void Init(params LogTarget[] targets) => _targets = targets;

        public static Logger GetLogger(Type type) => new Logger(type?.Name, () => _targets);

        public static Logger GetLogger<TT>() => GetLogger(typeof(TT));
    }
}
