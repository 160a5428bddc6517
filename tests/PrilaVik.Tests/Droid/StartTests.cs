using System.Threading.Tasks;
using Android.Device;
using PrilaVik.Mobile.Core.ViewModels;

namespace PrilaVik.Tests.Droid
{
    // The device and the app keep statics (Mvx.IoCProvider, the device screen): device tests run one at a time.
    [CollectionDefinition("Device", DisableParallelization = true)]
    public class DeviceCollection
    {
    }

    [Collection("Device")]
    public class StartTests
    {
        [Fact]
        public async Task FirstStartShowsTheLaunchScreenInVietnamese()
        {
            var device = new Device();

            await device.Start();

            var launch = Assert.IsType<LaunchViewModel>(device.ViewModel);
            Assert.Equal("LaunchActivity", device.Activity.GetType().Name);
            Assert.Equal("Chào mừng đến với Mobile", launch.HeaderText);
            Assert.False(string.IsNullOrWhiteSpace(launch.DescriptionText));
        }
    }
}
