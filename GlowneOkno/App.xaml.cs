using System.Windows;

namespace GlowneOkno
{
    public partial class App : Application
    {
    }
}
