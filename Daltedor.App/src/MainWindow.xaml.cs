/*
 * Immutable row records holding display-ready text for the tax-rate table, the invoice preview's
 * tax block and the guided tour, plus a selector option pairing a NetworkExposure value with its
 * label, and the main window's code-behind (the window itself is MainWindow.xaml).
 */
using Daltedor.Configuration;
using Daltedor.Core;

namespace Daltedor.App;

/// <summary>
/// One row of the tax-rates reference table (label, a VAT/MCT category label,
/// and the percentage as displayed).
/// </summary>
public sealed record TaxRateRow(string Label, string Category, string Rate);

/// <summary>
/// One row of the invoice preview's three-column tax block: tax type (label), the
/// VAT/MCT category, and the amount of tax.
/// </summary>
public sealed record PreviewTaxRow(string Label, string Category, string Amount);

/// <summary>One step of the guided tour.</summary>
public sealed record TourStep(int Section, string Target, string Title, string Body);

/// <summary>
/// One option of the Settings → E-Commerce "Who can reach it" selector: a display
/// string plus the <see cref="NetworkExposure"/> value.
/// </summary>
public sealed record NetworkExposureOption(NetworkExposure Value, string Display)
{
    /// <summary>
    /// Anything that renders the option as plain text, such as a WPF list with no template, shows
    /// Display rather than the record's generated member listing.
    /// </summary>
    public override string ToString() => Display;
}

/// <summary>
/// The main window. Its controls bind the view model (DataContext); the PIN box can't be bound,
/// so its button hands the PIN to <see cref="MainViewModel.VerifyPinAsync"/> here.
/// </summary>
public partial class MainWindow : System.Windows.Window
{
    public MainWindow() => InitializeComponent();

    /// <summary>Shows a notice from the view model in the bar at the top of the window.</summary>
    public void ShowNotification(string title, string message) => Notification.Text = title + ": " + message;

    private async void VerifyPin_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        await ((MainViewModel)DataContext).VerifyPinAsync(PinBox.Password);
        PinBox.Clear();
    }
}
