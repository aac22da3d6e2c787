// Zaslepka (stand-in) biblioteki HidSharp: zamiast prawdziwej puszki USB i urzadzen radiowych za nia.
using System;
using System.Collections.Generic;
using System.IO;

namespace HidSharp
{
    /// <summary>
    /// Zaslepka: otwarte polaczenie z puszka. Kazdy zapisany raport puszka wykonuje od razu,
    /// a jej odpowiedz czeka na odczyt.
    /// </summary>
    public class HidStream : IDisposable
    {
        private readonly Puszka puszka;
        private readonly string plik;
        private readonly Queue<byte[]> odpowiedzi = new Queue<byte[]>();
        private bool zamkniety;

        internal HidStream(Puszka puszka, string plik)
        {
            this.puszka = puszka;
            this.plik = plik;
        }

        /// <summary>
        /// Pierwszy bajt to ID raportu.
        /// </summary>
        public void Write(byte[] buffer)
        {
            if (zamkniety || !File.Exists(plik))
                throw new IOException("Puszka odlaczona.");
            byte[] raport = new byte[buffer.Length - 1];
            Array.Copy(buffer, 1, raport, 0, raport.Length);
            odpowiedzi.Enqueue(puszka.WykonajRaport(raport));
        }

        /// <summary>
        /// Zwraca odpowiedz puszki poprzedzona ID raportu 0.
        /// </summary>
        public byte[] Read()
        {
            if (zamkniety || !File.Exists(plik))
                throw new IOException("Puszka odlaczona.");
            // An empty queue throws TimeoutException at once here, whereas HidSharp's Read waits
            // up to ReadTimeout.
            if (odpowiedzi.Count == 0)
                throw new TimeoutException("Puszka nic nie wyslala.");
            byte[] raport = odpowiedzi.Dequeue();
            byte[] buffer = new byte[raport.Length + 1];
            raport.CopyTo(buffer, 1);
            return buffer;
        }

        public void Dispose()
        {
            zamkniety = true;
        }
    }
}
