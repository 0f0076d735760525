/*
 * Shows the privacy policy in an embedded WebView2 that keeps its browser data under the temp
 * folder. The page is loaded from a URI resolved against the API base address. After a successful
 * load, a stylesheet is injected to give it black background, white text and dark scrollbars; if
 * loading fails, the web view is hidden.
 */
using CyraVex.API;
using CyraVex.Services;
using Microsoft.Web.WebView2.Core;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

#pragma warning disable CS8602

namespace CyraVex.View;

public partial class PrivacyPolicyView: Page
{
    private string userDataFolder = Path.Combine(Path.GetTempPath(), "CyraVex_WebView2");

    public PrivacyPolicyView()
    {
        InitializeComponent();
        InitializeWebView();
    }

    private async void InitializeWebView()
    {
        // Creation properties only apply if set before the core is created, so this comes before
        // EnsureCoreWebView2Async.
        webView.CreationProperties = new Microsoft.Web.WebView2.Wpf.CoreWebView2CreationProperties
        {
            UserDataFolder = this.userDataFolder
        };
        await webView.EnsureCoreWebView2Async(null);
        // Subscribed before Source is set, so the first navigation's result is handled.
        webView.NavigationCompleted += WebView_NavigationCompleted;

        // Resolved by standard relative URI rules: if the base address has a path without a
        // trailing slash, its last segment is replaced by the policy path.
        webView.Source = new Uri(new Uri(DependencyService.ApiBaseAddress), ApiConstants.PrivacyPolicyUri);
    }

    private void WebView_NavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        if (e.IsSuccess)
        {
            ModifyStyles();
        }
        else
        {
            // Hidden on failure instead of showing the web view's error page.
            webView.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Appends a style element to the loaded page's head, so the styling applies only to the
    /// current document.
    /// </summary>
    private async void ModifyStyles()
    {
        string script = @"
        var style = document.createElement('style');
        style.innerHTML = `
            body {
                background-color: #000;
                color: #FFF;
            }
            ::-webkit-scrollbar {
                background-color: #000;
                width: 10px;
            }
            ::-webkit-scrollbar-thumb {
                background-color: #1B202A;
            }
            ::-webkit-scrollbar-thumb:hover {
                background-color: #555;
            }
        `;
        document.head.appendChild(style);
                 ";

        // Ensure WebView2 is initialized
        await webView.EnsureCoreWebView2Async();

        // Execute the JavaScript
        await webView.CoreWebView2.ExecuteScriptAsync(script);
    }
}
