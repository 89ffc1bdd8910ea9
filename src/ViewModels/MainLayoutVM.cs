/*
 * Controls a two-column layout whose left sidebar column is 280 wide when open and 0 when closed.
 * LayoutColumns is replaced with a new collection on every width change instead of being edited in
 * place. ToggleSidebar animates between the two widths, ForceSidebar jumps straight to a state,
 * and ApplyResponsiveWidth closes the sidebar for narrow windows. _currentWidth records the width
 * the next animation starts from.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Devices;

namespace Melvador.ViewModels;

public partial class MainLayoutVM : ObservableObject
{
    // ----------------------------
    // PROPRIEDADES
    // ----------------------------
    [ObservableProperty]    private bool isSidebarVisible = true;
    [ObservableProperty]    private ColumnDefinitionCollection layoutColumns;

    private const double SidebarOpenWidth = 280;
    private double _currentWidth = SidebarOpenWidth;
    private bool _isAnimating;

    // ----------------------------
    // CONSTRUTOR
    // ----------------------------
    public MainLayoutVM()
    {
        // Builds the initial columns; ForceSidebar below rebuilds them for the platform.
        LayoutColumns = BuildColumns(_currentWidth);

        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            // Esconde sidebar em Android
            ForceSidebar(false);
        }
        else
        {
            // Abre sidebar automaticamente em outras plataformas (exceto Android)
            ForceSidebar(true);
        }
    }


    // ----------------------------
    // MÉTODO PARA CRIAR COLUNAS
    // ----------------------------
    private static ColumnDefinitionCollection BuildColumns(double leftWidth)
    {
        // The first column has a fixed width and the star column takes the remaining space.
        return new ColumnDefinitionCollection
    {
        new ColumnDefinition { Width = new GridLength(leftWidth, GridUnitType.Absolute) },
        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
    };
    }

    // ----------------------------
    // COMANDO TOGGLE SIDEBAR
    // ----------------------------
    [RelayCommand]
    private async Task ToggleSidebar()
    {
        // Toggles that arrive while an animation runs are dropped rather than queued.
        if (_isAnimating)
            return;

        _isAnimating = true;

        try
        {
            // The target depends on the current state: visible animates 280 to 0, hidden animates
            // 0 to 280.
            double targetWidth = IsSidebarVisible ? 0 : SidebarOpenWidth;

            // When opening, the sidebar is made visible before the column widens. When closing, it
            // stays visible until the animation ends.
            if (!IsSidebarVisible)
                IsSidebarVisible = true;

            await AnimateWidth(_currentWidth, targetWidth);

            _currentWidth = targetWidth;
            // After a close the target is 0, which sets the flag to false.
            IsSidebarVisible = targetWidth != 0;
        }
        finally
        {
            _isAnimating = false;
        }
    }

    // ----------------------------
    // ANIMAÇÃO DE LARGURA
    // ----------------------------
    private Task AnimateWidth(double from, double to)
    {
        var tcs = new TaskCompletionSource();

        var animation = new Animation(value =>
        {
            LayoutColumns = BuildColumns(value);
        },
        from,
        to,
        Easing.CubicOut);

        // The animation is attached to the current MainPage and runs 180 ms. The finished callback
        // completes the task that ToggleSidebar awaits.
        animation.Commit(
            Application.Current!.MainPage!,
            "SidebarAnimation",
            length: 180,
            finished: (_, __) => tcs.SetResult());

        return tcs.Task;
    }

    // ----------------------------
    // RESPONSIVIDADE
    // ----------------------------
    public void ApplyResponsiveWidth(double windowWidth)
    {
        // Widths of 720 or less close the sidebar. Wider widths leave its state unchanged and
        // never reopen it.
        if (windowWidth <= 720)
        {
            // Fecha a sidebar se a janela for pequena
            ForceSidebar(false);
        }
    }

    // ----------------------------
    // FORÇAR SIDEBAR
    // ----------------------------
    public void ForceSidebar(bool open)
    {
        if (open)
        {
            IsSidebarVisible = true;
            _currentWidth = SidebarOpenWidth;
            LayoutColumns = BuildColumns(_currentWidth);
        }
        else
        {
            // When closing, the width is zeroed before the visibility flag is cleared. When
            // opening, the flag is set first.
            _currentWidth = 0;
            LayoutColumns = BuildColumns(_currentWidth);
            IsSidebarVisible = false;
        }
    }

}
