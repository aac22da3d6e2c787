using UrzadzenieHID;
using KonfiguratorKalendarza.Models;
using WspolneKlasy;
using static ObslugaPuszki.UstawieniaPuszki;
using static ObslugaPuszki.RejestryPuszki;
using ObslugaPuszki;
using static ObslugaPuszki.UstawieniaHCS;
using System.Collections.Generic;
using System.Threading;


namespace KonfiguracjaKalendarza.Models
{
    /// <summary>
    /// Wakes each device in urzadzeniaDoOdpytania in list order, then sets flagaKoncaSafe. Odpytaj
    /// blocks for at least 1 s plus 200 ms per device, for example 1.6 s for three devices, so it
    /// holds up whatever thread calls it.
    /// </summary>
    public class Odpytywacz
    {
        /// <summary>
        /// Must be set before Odpytaj runs. With an empty list, Odpytaj only waits the first second
        /// and then sets the flag.
        /// </summary>
        public List<Urzadzenie> urzadzeniaDoOdpytania;

        private bool flagaKonca;
        /// <summary>
        /// Guards flagaKonca so it can be read from another thread while Odpytaj runs.
        /// </summary>
        private object myLock = new object();

        public Odpytywacz() { }

        public void Odpytaj()
        {
            // Gives the user a second after the prompt before the first buzzer sounds.
            Thread.Sleep(1000);
            foreach (Urzadzenie u in urzadzeniaDoOdpytania)
            {
                PobudzUrzadzenie(u);
                // Spaces out the wake-ups so the buzzers of successive devices can be told apart.
                Thread.Sleep(200);
            }
            // Set even when waking a device failed, because the result of PobudzUrzadzenie is
            // ignored and the window only waits for the end of the sequence.
            flagaKoncaSafe = true;
        }

        /// <summary>
        /// Odpytaj only sets this to true. Clearing it before another run is up to the caller.
        /// </summary>
        public bool flagaKoncaSafe
        {
            get
            {
                lock (myLock) { return flagaKonca; }
            }
            set
            {
                lock (myLock) { flagaKonca = value; }
            }
        }

        /// <summary>
        /// Opens its own USB HID session for each device. The steps must run in this order: radio
        /// standby, packet radio registers and the wake timeout before waking, then service radio
        /// settings and the reading timeout before OdezwijSie. The first step that fails returns
        /// false and skips the rest. The session is closed on every return.
        /// </summary>
        public bool PobudzUrzadzenie(Urzadzenie urzadzenie)
        {
            //------------------session with USB device begin----------
            using HumanInterfaceDevice usbDevice = new HumanInterfaceDevice(KonfiguratorKalendarza.MainWindow.VendorID, KonfiguratorKalendarza.MainWindow.ProductID);
            if (usbDevice.Connect())
            {
                //------------------setting interface ready for session----------

                if (ZmienRadio(usbDevice, Radio.Czuwanie) != RezultatFunkcji.Sukces) return false;
                if (FunkcjePuszki.UstawRejestryRadia(usbDevice, RejestryRadiaWysylanieJakoPakiet) != RezultatFunkcji.Sukces) return false;
                if (ZmienTimeOut(usbDevice, Urzadzenie.SearchingTimeOutWybudzanie_ms) != RezultatFunkcji.Sukces) return false;
                if (urzadzenie.WybudzUrzadzenie(usbDevice) != RezultatFunkcji.Sukces) return false;
                if (FunkcjePuszki.UstawRejestryRadia(usbDevice, Urzadzenie.konfiguracjaRadiaSerwisowa) != RezultatFunkcji.Sukces) return false;
                if (ZmienTimeOut(usbDevice, Urzadzenie.ReadingTimeOut_ms) != RezultatFunkcji.Sukces) return false;
                if (urzadzenie.OdezwijSie(usbDevice) != RezultatFunkcji.Sukces) return false;
            }
            else return false;
            return true;
        }
    }
}
