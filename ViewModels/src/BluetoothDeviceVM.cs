/*
 * Presents a Bluetooth device record with Bluetooth icons, a title of name and MAC, its info field
 * as the subtitle and a localized plural label; ModelVM's SmallClassIcon falls back to the 16
 * pixel Icon here.
 */
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using ViewModels.Resources;
using System.Drawing;

namespace ViewModels
{
    [ViewModel(typeof(BluetoothDevice))]
    public class BluetoothDeviceVM : ModelVM<BluetoothDevice>
    {
        public BluetoothDeviceVM(BluetoothDevice content)
            : base(content)
        {
        }

        public override Bitmap ClassIcon { get { return Icons.bluetooth_32; } }
        public override Bitmap Icon { get { return Icons.bluetooth_16; } }

        public override string Title
        {
            // Name comes first and the MAC follows in parentheses, so name Headset and MAC 01:02
            // give "Headset (01:02)".
            get { return string.Format("{0} ({1})", Content.Name.Value, Content.MACAddress.Value); }
        }

        public override string Subtitle
        {
            get
            {
                return Content.Info.Value;
            }
        }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsBluetoothDevicePlural");
            }
        }
    }
}
