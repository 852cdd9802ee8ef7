/*
 * Pairs an action string with the ReturnItemModel it applies to.
 */
namespace DALTAVO.Model
{
    using System;


    public class ActionReturnItemModel
    {        
        public string Action { get; set; }
        public ReturnItemModel Item { get; set; }
    }

}
