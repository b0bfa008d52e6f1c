namespace Briradex.DynamicRetail.PosDevices
{
    /// <summary>
    /// The OPOS printer stations and TransactionPrint controls.
    /// </summary>
    public static class PosPrinterSettings
    {
        public const int PTR_S_JOURNAL = 1;
        public const int PTR_S_RECEIPT = 2;
        public const int PTR_S_SLIP = 4;
        public const int PTR_TP_TRANSACTION = 11;
        public const int PTR_TP_NORMAL = 12;
    }
}
