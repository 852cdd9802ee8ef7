/*
 * Time-stamped position. The coordinates are nullable, so a reading may lack them.
 */
using System;

namespace DALTAVO.ViewModel.Job
{
    public class LocationViewModel
    {
        public DateTime TimeStamp { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }
}
