// Zaslepka (stand-in) biblioteki HidSharp: zamiast prawdziwej puszki USB i urzadzen radiowych za nia.
using System.IO;

namespace HidSharp
{
    /// <summary>
    /// Zaslepka: puszka "Uniwersalny Konfigurator Radiowy" zapisana w pliku z lista urzadzen radiowych.
    /// </summary>
    public class HidDevice
    {
        private readonly string plik;

        internal HidDevice(string plik)
        {
            this.plik = plik;
        }

        /// <summary>
        /// These are fixed strings here, whereas HidSharp reads them from the USB device.
        /// </summary>
        public string Manufacturer { get { return "Brirazo s. j."; } }
        public string ProductName { get { return "Uniwersalny Konfigurator Radiowy"; } }
        public string DevicePath { get { return plik; } }
        public string SerialNumber { get { return "ZASLEPKA"; } }
        public int ProductVersion { get { return 0x0100; } }
        public int MaxFeatureReportLength { get { return 0; } }
        public int MaxInputReportLength { get { return Puszka.DlugoscRaportu + 1; } }
        public int MaxOutputReportLength { get { return Puszka.DlugoscRaportu + 1; } }

        public bool TryOpen(out HidStream stream)
        {
            stream = null;
            if (!File.Exists(plik))
                return false;
            stream = new HidStream(Puszka.Pobierz(plik), plik);
            return true;
        }
    }
}
