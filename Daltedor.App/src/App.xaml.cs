/*
 * The desk app's start. It hosts the fiscal service in this process, wired as the service's own
 * Program wires it (DaltedorApiHost), then takes LocalApiClient and MainViewModel from the
 * service's container and shows the main window. The settings file AppSettingsWriter writes and
 * the network and admin e-mail choices saved in UiSettings are read into the service's
 * configuration here, so they apply from the next start (RestartForSettings).
 */
using System.Diagnostics;
using System.Windows;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Daltedor.Api;
using Daltedor.Configuration;

namespace Daltedor.App;

public partial class App : Application
{
    private WebApplication? _service;

    protected override async void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        var ui = UiSettings.Load();

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = e.Args, ContentRootPath = AppContext.BaseDirectory });
        builder.Configuration.AddJsonFile(DaltedorPaths.SettingsFile, optional: true);
        var choices = new Dictionary<string, string?>
        {
            ["Daltedor:Listen:AllowNetworkAccess"] = (ui.Exposure != NetworkExposure.PcOnly).ToString(),
        };
        if (!string.IsNullOrWhiteSpace(ui.AdminAlertEmail))
            choices["Daltedor:Notifications:AdminAlertEmail"] = ui.AdminAlertEmail;
        builder.Configuration.AddInMemoryCollection(choices);

        DaltedorApiHost.ConfigureServices(builder);
        builder.Services.AddSingleton<ReaderSelection>();
        builder.Services.AddSingleton<LocalApiClient>();
        builder.Services.AddSingleton<MainViewModel>();
        _service = builder.Build();
        DaltedorApiHost.MapEndpoints(_service);
        await _service.StartAsync();

        // Resolved on this (UI) thread: the view model's timers run on its dispatcher.
        var viewModel = _service.Services.GetRequiredService<MainViewModel>();
        var window = new MainWindow { DataContext = viewModel };
        viewModel.NotificationRequested += window.ShowNotification;
        if (ui.StartMinimized) window.WindowState = WindowState.Minimized;
        MainWindow = window;
        window.Show();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        StopService();
        base.OnExit(e);
    }

    /// <summary>Starts a new instance of the app and closes this one, so settings read at start apply.</summary>
    public void RestartForSettings()
    {
        // The service stops first, so the new instance finds its port free.
        StopService();
        var start = new ProcessStartInfo(Environment.ProcessPath!);
        foreach (var arg in Environment.GetCommandLineArgs().Skip(1)) start.ArgumentList.Add(arg);
        Process.Start(start);
        Shutdown();
    }

    private void StopService()
    {
        var service = _service;
        _service = null;
        if (service is null) return;
        // Stopped off the UI thread, so the host's shutdown never waits on this dispatcher.
        Task.Run(async () =>
        {
            await service.StopAsync();
            await service.DisposeAsync();
        }).GetAwaiter().GetResult();
    }
}
