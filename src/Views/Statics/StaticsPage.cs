namespace Melvador.Views.Statics
{
    public partial class StaticsPage : ContentView
    {
        private sealed partial class ActivityTemplate
        {
            internal StaticsPage root;

            internal object LoadDataTemplate() => new Label();
        }
    }
}
