/*
 * Names two barcode formats: linear Code 128 and QR code.
 */
namespace PrilaVik.Mobile.Droid.Fragments
{
    public enum CodeType
    {
        Code128,
        QRCode
    }
}
