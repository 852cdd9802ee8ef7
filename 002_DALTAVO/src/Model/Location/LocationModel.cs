/*
 * A map point with a pin label, latitude, longitude and address text.
 */
namespace DALTAVO.Model.Location
{
    public class LocationModel
    {
        public string PinLabel { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
    }
}
