namespace ObslugaPuszki
{
    /// <summary>
    /// Adresy rejestrow radia puszki w trybie FSK/OOK (nazewnictwo i adresy z noty katalogowej ukladu Semtech SX127x).
    /// </summary>
    public enum RejestryRadia_FSK_OOK : byte
    {
        REG_OPMODE = 0x01,
        REG_BITRATEMSB = 0x02,
        REG_BITRATELSB = 0x03,
        REG_FDEVMSB = 0x04,
        REG_FDEVLSB = 0x05,
        REG_FRFMSB = 0x06,
        REG_FRFMID = 0x07,
        REG_FRFLSB = 0x08,
        REG_PACONFIG = 0x09,
        REG_PARAMP = 0x0A,
        REG_OCP = 0x0B,
        REG_LNA = 0x0C,
        REG_RXCONFIG = 0x0D,
        REG_RSSICONFIG = 0x0E,
        REG_RSSICOLLISION = 0x0F,
        REG_RSSITHRESH = 0x10,
        REG_RXBW = 0x12,
        REG_AFCBW = 0x13,
        REG_OOKPEAK = 0x14,
        REG_OOKFIX = 0x15,
        REG_OOKAVG = 0x16,
        REG_AFCFEI = 0x1A,
        REG_PREAMBLEDETECT = 0x1F,
        REG_RXTIMEOUT1 = 0x20,
        REG_RXTIMEOUT2 = 0x21,
        REG_RXDELAY = 0x23,
        REG_OSC = 0x24,
        REG_PREAMBLEMSB = 0x25,
        REG_PREAMBLELSB = 0x26,
        REG_SYNCCONFIG = 0x27,
        REG_SYNCVALUE1 = 0x28,
        REG_SYNCVALUE2 = 0x29,
        REG_SYNCVALUE3 = 0x2A,
        REG_SYNCVALUE4 = 0x2B,
        REG_SYNCVALUE5 = 0x2C,
        REG_SYNCVALUE6 = 0x2D,
        REG_SYNCVALUE7 = 0x2E,
        REG_SYNCVALUE8 = 0x2F,
        REG_PACKETCONFIG1 = 0x30,
        REG_PACKETCONFIG2 = 0x31,
        REG_PAYLOADLENGTH = 0x32,
        REG_NODEADRS = 0x33,
        REG_BROADCASTADRS = 0x34,
        REG_FIFOTHRESH = 0x35,
        REG_SEQCONFIG1 = 0x36,
        REG_SEQCONFIG2 = 0x37,
        REG_TIMERRESOL = 0x38,
        REG_TIMER1COEF = 0x39,
        REG_TIMER2COEF = 0x3A,
        REG_IMAGECAL = 0x3B,
        REG_LOWBAT = 0x3D,
        REG_DIOMAPPING1 = 0x40,
        REG_DIOMAPPING2 = 0x41,
        REG_PADAC = 0x4D,
    }

    /// <summary>
    /// Jedna wartosc do wpisania w rejestr radia puszki.
    /// </summary>
    public class UstawienieRejestru
    {
        public RejestryRadia_FSK_OOK Adres;
        public byte Wartosc;
    }
}
