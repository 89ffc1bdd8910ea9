// Stand-in for the person in front of the phone: it answers the app's dialogs (DisplayAlert,
// DisplayActionSheet) and the file picker. Answers come from a queue that a test or a run fills,
// else from standard input when it is a terminal, else the dialog is cancelled. Notices with a
// single button take no answer. Everything shown is kept in Shown and printed.
using System.Collections.Concurrent;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace Melvador.Host
{
    public static class StandInUser
    {
        public static ConcurrentQueue<string> Answers { get; } = new();

        public static ConcurrentQueue<string> Shown { get; } = new();

        internal static string Answer(string prompt, string cancel)
        {
            Shown.Enqueue(prompt);
            Console.WriteLine(prompt);
            if (Answers.TryDequeue(out var answer)) return answer;
            if (!Console.IsInputRedirected && !Console.IsOutputRedirected)
            {
                Console.Write("> ");
                return Console.ReadLine() ?? cancel;
            }
            return cancel;
        }

        internal static Task<bool> Alert(Page page, AlertArguments args)
        {
            if (args.Accept == null)
            {
                Shown.Enqueue($"{args.Title}: {args.Message}");
                Console.WriteLine($"{args.Title}: {args.Message} [{args.Cancel}]");
                return Task.FromResult(false);
            }
            var answer = Answer($"{args.Title}: {args.Message} [{args.Accept}/{args.Cancel}]", args.Cancel);
            return Task.FromResult(answer == args.Accept);
        }

        internal static Task<string> ActionSheet(Page page, ActionSheetArguments args)
            => Task.FromResult(Answer($"{args.Title}: [{string.Join("/", args.Buttons)}] ({args.Cancel})", args.Cancel));
    }

    /// <summary>The app's services, plus the dialog presenters that the Android host provides.</summary>
    internal sealed class HostServices : IServiceProvider, Microsoft.Extensions.DependencyInjection.IKeyedServiceProvider
    {
        readonly IServiceProvider _services;

        static readonly Func<Page, AlertArguments, Task<bool>> AlertPresenter = StandInUser.Alert;
        static readonly Func<Page, ActionSheetArguments, Task<string>> ActionSheetPresenter = StandInUser.ActionSheet;

        public HostServices(IServiceProvider services) => _services = services;

        public object GetService(Type serviceType) => _services.GetService(serviceType);

        public object GetKeyedService(Type serviceType, object serviceKey)
        {
            if (serviceType == AlertPresenter.GetType() && Equals(serviceKey, "Microsoft.Maui.Controls.DisplayAlert"))
                return AlertPresenter;
            if (serviceType == ActionSheetPresenter.GetType() && Equals(serviceKey, "Microsoft.Maui.Controls.DisplayActionSheet"))
                return ActionSheetPresenter;
            return (_services as Microsoft.Extensions.DependencyInjection.IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);
        }

        public object GetRequiredKeyedService(Type serviceType, object serviceKey)
            => GetKeyedService(serviceType, serviceKey)
               ?? throw new InvalidOperationException($"No service for type '{serviceType}' with key '{serviceKey}'.");
    }
}
