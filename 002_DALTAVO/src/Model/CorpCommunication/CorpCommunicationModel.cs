/*
 * Describes one corporate communication item with its type, subject, HTML body and keyword, a
 * start date, an enrol start date and an optional enrol end date.
 */
using System;

namespace DALTAVO.Model.CorpCommunication
{
    public class CorpCommunicationModel
    {
        public Guid CorpCommunicationId { get; set; }
        public string CorpCommuncationTypeName { get; set; }
        public string Subject { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime StatrtEnrollDate { get; set; }
        public DateTime? EndEnrollDate { get; set; }
        public string BodyHTML { get; set; }

        public string Keyword { get; set; }
        
    }
}
