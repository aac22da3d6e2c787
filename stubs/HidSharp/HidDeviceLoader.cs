// Zaslepka (stand-in) biblioteki HidSharp: zamiast prawdziwej puszki USB i urzadzen radiowych za nia.
// Puszka jest "podlaczona", dopoki istnieje plik wskazany zmienna srodowiskowa PUSZKA_ZASTEPCZA.
using System;
using System.Collections.Generic;
using System.IO;

namespace HidSharp
{
    /// <summary>
    /// Zaslepka: wyszukuje jedyna puszke, ktora jest plik z listy urzadzen radiowych.
    /// </summary>
    public class HidDeviceLoader
    {
        public const string ZmiennaPliku = "PUSZKA_ZASTEPCZA";
        public const int VendorIdPuszki = 0x04D8;
        public const int ProductIdPuszki = 0x55AB;

        public IEnumerable<HidDevice> GetDevices(int vendorID, int productID)
        {
            List<HidDevice> urzadzenia = new List<HidDevice>();
            string plik = Environment.GetEnvironmentVariable(ZmiennaPliku);
            // At most one device is returned here, whereas HidSharp lists every matching HID
            // device.
            if (vendorID == VendorIdPuszki && productID == ProductIdPuszki && !string.IsNullOrEmpty(plik) && File.Exists(plik))
                urzadzenia.Add(new HidDevice(Path.GetFullPath(plik)));
            return urzadzenia;
        }
    }
}
