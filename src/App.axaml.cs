/*
 * Runs the desktop window flow: startup shows a welcome window, and closing it either shuts the
 * app down when no profile is current or opens the main window. ShutdownMode is explicit while the
 * welcome window is open or the main window is being replaced, and follows the main window once it
 * is shown. ReturnToWelcome and RefreshMainWindow swap windows, detaching the main window's
 * closing handler before closing it. Each method does nothing outside the classic desktop
 * lifetime.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using DesertPaintCodex.Services;
using DesertPaintCodex.Views;

namespace DesertPaintCodex
{
    internal class App : Application
    {
        /// <summary>
        /// Kept so its Closed handler can be detached once it closes.
        /// </summary>
        private WelcomeView? _welcomeView;
        private MainWindow? _mainWindow;

        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public override void OnFrameworkInitializationCompleted()
        {
            ShowWelcomeView();
            base.OnFrameworkInitializationCompleted();
        }

        public void ReturnToWelcome()
        {
            // The welcome window opens first and sets explicit shutdown, so closing the main
            // window afterwards does not end the app.
            ShowWelcomeView();
            CloseMainWindow();
        }

        public void RefreshMainWindow()
        {
            if (ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop) return;
            // Explicit shutdown keeps the app alive between closing the old main window and
            // showing the new one.
            desktop.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            CloseMainWindow();
            ShowMainWindow();
        }

        private void ShowWelcomeView()
        {
            if (ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop) return;
            desktop.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            _welcomeView = new WelcomeView();
            _welcomeView.Closed += OnWelcomeViewClosed;
            _welcomeView.Show();
        }

        private void ShowMainWindow()
        {
            if (ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop) return;
            desktop.ShutdownMode = ShutdownMode.OnMainWindowClose;
            _mainWindow = new MainWindow();
            _mainWindow.Closing += _mainWindow.OnMainWindowClosing;
            desktop.MainWindow = _mainWindow;
            desktop.MainWindow.Show();
        }

        private void Shutdown()
        {
            if (ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop) return;
            desktop.Shutdown(0);
        }

        private void CloseMainWindow()
        {
            if (ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop) return;
            if (_mainWindow != null)
            {
                // Unsubscribing stops the main window's closing handler from running on this
                // programmatic close.
                desktop.MainWindow.Closing -= _mainWindow.OnMainWindowClosing;
            }
            desktop.MainWindow.Close();
            _mainWindow = null;
            desktop.MainWindow = null;
        }

        private void OnWelcomeViewClosed(object? obj, EventArgs args)
        {
            if (_welcomeView != null)
            {
                _welcomeView.Closed -= OnWelcomeViewClosed;
            }
            _welcomeView = null;

            // A closed welcome window with no current profile ends the app.
            if (ProfileManager.CurrentProfile == null)
            {
                Shutdown();
                return;
            }

            ShowMainWindow();
        }
    }
}
