using UrzadzenieHID;
using WspolneKlasy;

namespace ObslugaPuszki
{
    /// <summary>
    /// Ustawienia pracy puszki: tryb radia, czas oczekiwania na odpowiedz i szyfrowanie transmisji.
    /// </summary>
    public static class UstawieniaPuszki
    {
        /// <summary>
        /// The mode is sent as its enum value in one byte. The reply data is dropped and only the
        /// result code is returned.
        /// </summary>
        public static RezultatFunkcji ZmienRadio(HumanInterfaceDevice myDevice, RejestryPuszki.Radio radio)
        {
            byte[] odpowiedz;
            return FunkcjePuszki.WykonajRozkaz(myDevice, FunkcjePuszki.RozkazZmienRadio, new byte[] { (byte)radio }, out odpowiedz);
        }

        /// <summary>
        /// Czas, przez jaki puszka czeka na odpowiedz urzadzenia po wyslaniu pakietu.
        /// </summary>
        public static RezultatFunkcji ZmienTimeOut(HumanInterfaceDevice myDevice, ushort timeOut_ms)
        {
            byte[] odpowiedz;
            // Low byte first: 1000 ms (0x03E8) is sent as E8 03.
            return FunkcjePuszki.WykonajRozkaz(myDevice, FunkcjePuszki.RozkazZmienTimeOut, new byte[] { (byte)(timeOut_ms & 0xFF), (byte)(timeOut_ms >> 8) }, out odpowiedz);
        }

        public static RezultatFunkcji WlaczSzyfrowanieTransmisji(HumanInterfaceDevice myDevice, byte[] seed)
        {
            byte[] odpowiedz;
            // The seed bytes go unchanged as the command data, and their length is not checked
            // here.
            return FunkcjePuszki.WykonajRozkaz(myDevice, FunkcjePuszki.RozkazWlaczSzyfrowanie, seed, out odpowiedz);
        }

        public static RezultatFunkcji WylaczSzyfrowanieTransmisji(HumanInterfaceDevice myDevice)
        {
            byte[] odpowiedz;
            // The command carries no data bytes, so an empty array is passed rather than null.
            return FunkcjePuszki.WykonajRozkaz(myDevice, FunkcjePuszki.RozkazWylaczSzyfrowanie, new byte[0], out odpowiedz);
        }
    }
}
