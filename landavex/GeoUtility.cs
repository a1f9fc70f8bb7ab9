/*
 * Reads the device position once, waiting at most 10 seconds, and turns any exception from the
 * geolocator into null, so every caller must check for null.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace landavex
{
    public static class GeoUtility
    {
        /// <summary>
        /// The device's position, or null when it has none.
        /// </summary>
        public static async Task<Position> GetCurrentPosition(bool includeHeading)
        {
            try
            {
                return await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10), null, includeHeading);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
