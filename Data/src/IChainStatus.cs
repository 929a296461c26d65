/*
 * Reports one named chain run: its start time, duration, success flag and any exception, with
 * change notification.
 */
using System;
using System.ComponentModel;

namespace Data
{
    public interface IChainStatus : INotifyPropertyChanged
    {
        string ChainName { get; set; }
        long Duration { get; set; }
        DateTime StartTime { get; set; }
        bool IsSuccessful { get; set; }
        Exception Exception { get; set; }
    }
}
