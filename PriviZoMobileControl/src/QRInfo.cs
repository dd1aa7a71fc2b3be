namespace PriviZo.MobileControl
{
    /// <summary>
    /// Deserialized from the QR-change callback JSON; qrText holds the new content.
    /// </summary>
    public class QRInfo
    {
        public string qrText { get; set; }
    }
}
