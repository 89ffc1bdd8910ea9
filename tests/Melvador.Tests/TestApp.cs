using System.Text.Json;
using Melvador.Host;
using Melvador.ViewModels;
using Melvador.Views.Login;
using Melvador.Views.Main;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melvador.Tests;

/// <summary>
/// Starts the app through the stand-in Android host on a fresh data folder, as a phone would.
/// </summary>
public static class TestApp
{
    public static Window Window { get; private set; }

    public static Window Start(Dictionary<string, string> preferences = null)
    {
        var folder = Path.Combine(Path.GetTempPath(), "melvador-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        if (preferences != null)
            File.WriteAllText(Path.Combine(folder, "preferences.json"), JsonSerializer.Serialize(preferences));
        Environment.SetEnvironmentVariable("MELVADOR_DATA", folder);
        StandInUser.Answers.Clear();
        StandInUser.Shown.Clear();
        return Window = AndroidHost.Start();
    }

    public static Page Shown => AndroidHost.ShownPage(Window);

    public static T Get<T>() => Application.Current.Handler.MauiContext.Services.GetRequiredService<T>();

    /// <summary>Starts the app and logs in as admin; returns the main page.</summary>
    public static async Task<MainPage> LoginAsync(Dictionary<string, string> preferences = null)
    {
        Start(preferences);
        return await SignInAsync();
    }

    /// <summary>Signs in as admin on the login page shown; returns the main page.</summary>
    public static async Task<MainPage> SignInAsync()
    {
        var login = (LoginVM)((LoginPage)Shown).BindingContext;
        login.UserName = login.Password = "admin";
        await login.LoginCommand.ExecuteAsync(null);
        return Assert.IsType<MainPage>(Shown);
    }

    /// <summary>The view the main page shows in its content area.</summary>
    public static View Content(this MainPage page) => (View)page.FindByName<Grid>("MainContent").Children.Single();

    /// <summary>Waits for a condition that the app meets asynchronously (loads run in the background).</summary>
    public static async Task Until(Func<bool> condition, int milliseconds = 5000)
    {
        var end = DateTime.Now.AddMilliseconds(milliseconds);
        while (!condition())
        {
            if (DateTime.Now > end) Assert.Fail("condition not met in time");
            await Task.Delay(20);
        }
    }

    public static void Answer(params string[] answers)
    {
        foreach (var answer in answers) StandInUser.Answers.Enqueue(answer);
    }
}
