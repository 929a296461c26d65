/*
 * Serializable record that ties a model type to a longitude, a latitude and an address string.
 */
using System;

namespace Logic.Sessions
{
    [Serializable]
    public class SessionPositionAddress
    {
        public Type ModelType { get; set; }
        public double Longtitude { get; set; }
        public double Latitude { get; set; }
        public string PositionAddress { get; set; }
    }
}
