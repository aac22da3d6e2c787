/*
 * Wakes a list of devices one after another through the adapter, then raises a lock-guarded flag
 * that another thread can poll to learn the pass is over. Odpytaj drives the loop and calls
 * PobudzUrzadzenie for each device, which opens its own adapter connection every time.
 */
using WspolneKlasy;
using System.Collections.Generic;
using System.Threading;
using UrzadzenieHID;
using ObslugaPuszki;

namespace KonfiguratorBSBLR.Models
{
    public class Odpytywacz
    {
        /// <summary>
        /// Must be assigned before Odpytaj runs, because it is enumerated directly: a null list
        /// throws, and a List&lt;T&gt; changed during the pass throws too.
        /// </summary>
        public List<Urzadzenie> urzadzeniaDoOdpytania;

        /// <summary>
        /// Set only by Odpytaj at the end of a pass and never cleared here, so a reused instance
        /// keeps reporting the pass as finished until the caller resets it.
        /// </summary>
        private bool flagaKonca;
        private object myLock = new object();

        public Odpytywacz()
        {
        }

        /// <summary>
        /// Blocks the calling thread for one second up front plus 200 ms after each device, so
        /// three devices add at least 1.6 s on top of the wake-ups. Each wake-up's result is
        /// discarded, so a failing device does not end the pass.
        /// </summary>
        public void Odpytaj()
        {
            Thread.Sleep(1000);
            foreach (var item in urzadzeniaDoOdpytania)
            {
                PobudzUrzadzenie(item);

                Thread.Sleep(200);
            }
            flagaKoncaSafe = true;
        }

        #region Threads safe get and set

        /// <summary>
        /// Reads and writes go through myLock, so the thread running Odpytaj and a polling thread
        /// see each other's value.
        /// </summary>
        public bool flagaKoncaSafe
        {
            get
            {
                lock (myLock)
                {
                    return flagaKonca;
                }
            }
            set
            {
                lock (myLock)
                {
                    flagaKonca = value;
                }
            } 
        }

        #endregion
        #region metody

        #region Polecenia specyficzne dla użyciu w odpytywaczu
        /// <summary>
        /// Opens its own adapter connection for every device. It wakes the device under the
        /// normal-operation radio settings, then asks it to respond under the service settings. It
        /// returns the first failing result, or WSTEPNE_POLACZENIE_NIEPOPRAWNE when the adapter
        /// does not connect. The connection is closed on every return.
        /// </summary>
        public static RezultatFunkcji PobudzUrzadzenie(Urzadzenie urzadzenie)
        {
            RezultatFunkcji rezultat;
            using HumanInterfaceDevice myDevice = new HumanInterfaceDevice(MainWindow.VendorID, MainWindow.ProductID);
            if (myDevice.Connect())
            {
                if ((rezultat = FunkcjePuszki.UstawRejestryRadia(myDevice, Urzadzenie.konfiguracjaRadiaNormalnaPracaUrzadzenia)) != RezultatFunkcji.Sukces)
                {
                    return rezultat;
                }


                if ((rezultat = urzadzenie.WybudzUrzadzenie(myDevice)) != RezultatFunkcji.Sukces)
                {
                    return rezultat;
                }
                

                if ((rezultat = FunkcjePuszki.UstawRejestryRadia(myDevice, Urzadzenie.konfiguracjaRadiaSerwisowa)) != RezultatFunkcji.Sukces)
                {
                    return rezultat;
                }

                if((rezultat = urzadzenie.OdezwijSie(myDevice)) != RezultatFunkcji.Sukces)
                {
                    return rezultat;
                }
            }
            else
            {
                return RezultatFunkcji.WSTEPNE_POLACZENIE_NIEPOPRAWNE;
            }
            return RezultatFunkcji.Sukces;
        }
        #endregion
        #endregion
    }
}
