/*
 * Handler signature receiving a device id and a barcode string.
 */
namespace FDLink
{
    public delegate void BarcodeScannedHandler(int deviceId, string barcode);


}
