/*
 * Calls BarcodeService and LocationService the way the app does, through Phone.Call. Call starts
 * the app once per phone, runs the work and pumps the main loop until idle. The answer lines feed
 * the console as the scan result.
 */
using Android.Locations;
using DALTAVO.Services;
using Xunit;

namespace DALTAVO.Tests
{
    // The platform services the jobs rest on, reached the way the app reaches them (shared front → Android head).
    public class PlatformServiceTests
    {
        [Fact]
        public void AScannedCompositeLabelGivesItsSerialAndACancelledScanGivesNothing()
        {
            using (var phone = new Phone())
            {
                // A comma-separated label yields its second field. Plain text is returned whole,
                // and an empty answer gives null.
                Assert.Equal("SN12345", phone.Call(() => new BarcodeService().Scan(true), "RB1,SN12345,SPID000001,20240101,EDC-A920,V1.0.3"));
                Assert.Equal("TID-0042", phone.Call(() => new BarcodeService().Scan(true), "TID-0042"));
                Assert.Null(phone.Call(() => new BarcodeService().Scan(true), ""));
            }
        }

        [Fact]
        public void TheLocationIsTheDevicesPosition()
        {
            using (var phone = new Phone())
            {
                // The fake device position must be set before the service asks for it.
                LocationManager.SetPosition(13.7563, 100.5018);
                var service = new LocationService();
                var provider = phone.Call(() => service.GetLocationProvider());
                var location = phone.Call(() => service.GetLocation(provider));
                // The provider chosen is "network", and the location is read through it.
                Assert.Equal("network", provider);
                Assert.Equal(13.7563, location.Latitude);
                Assert.Equal(100.5018, location.Longitude);
            }
        }
    }
}
