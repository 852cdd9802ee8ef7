/*
 * Adds a boolean IsAssign flag and a nullable contact id to JobMobileModel.
 */
using DALTAVO.Model.CloseJob;
using System;

namespace DALTAVO.View.Job
{
    public class JobMobileSearchModel : JobMobileModel
    {
        public bool IsAssign { get; set; }

        public Guid? TechnicialContactId { get; set; }
    }
}
