/*
 * Simple outcome of a call: a boolean result and a message.
 */
using System;

namespace DALTAVO.Model
{
    public class MobileResultModel
    {
        public Boolean Result { get; set; }
        public String Message { get; set; }
    }
}
