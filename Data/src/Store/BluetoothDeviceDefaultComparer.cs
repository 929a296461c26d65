/*
 * Orders BluetoothDevice items ascending by Name; equal names compare as 0, so the sort decides
 * their order.
 */
using System.Collections.Generic;
using Data.Models;

namespace Data.Store
{
    public class BluetoothDeviceDefaultComparer : IComparer<BluetoothDevice>
    {
        public int Compare(BluetoothDevice x, BluetoothDevice y)
        {
            return x.Name.CompareTo(y.Name);
        }
    }
}
