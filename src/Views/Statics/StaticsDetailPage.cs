namespace Melvador.Views.Statics
{
    public partial class StaticsDetailPage : ContentView
    {
        private sealed class hb
        {
            internal StaticsDetailPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate() => new Label();
        }

        private sealed class hc
        {
            internal StaticsDetailPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate() => new Label();
        }
    }
}
