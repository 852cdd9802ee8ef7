/*
 * Carries a check-in position for an outbound request and turns it into a query string.
 */
using System;
using System.Linq;
using System.Text;

namespace DALTAVO.Model.CloseJob
{
    public class JobCheckInModel
    {
        public Guid OutboundRequestId { get; set; }
        public double Ladtitude { get; set; }
        public double longtitude { get; set; }

        /// <summary>
        /// Yields
        /// OutboundRequestId=&lt;guid&gt;&amp;Ladtitude=&lt;value&gt;&amp;longtitude=&lt;value&gt;.
        /// The keys come from nameof, so renaming a property changes the key sent. Values are
        /// appended as they are, without URL encoding.
        /// </summary>
        public string ToUrlString()
        {
            StringBuilder str = new StringBuilder();
            str.Append(nameof(OutboundRequestId));
            str.Append("=");
            str.Append(OutboundRequestId);
            str.Append("&");
            str.Append(nameof(Ladtitude));
            str.Append("=");
            str.Append(Ladtitude);
            str.Append("&");
            str.Append(nameof(longtitude));
            str.Append("=");
            str.Append(longtitude);
            return str.ToString();
        }
    }
}
