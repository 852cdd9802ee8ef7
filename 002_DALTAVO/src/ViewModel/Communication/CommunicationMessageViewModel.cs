/*
 * Plain data record for one message: identifier, publish date, title, description, body and a read
 * flag. None of its properties raise change events.
 */
using System;

namespace DALTAVO.ViewModel.Communication
{
    public class CommunicationMessageViewModel
    {
        public Guid MessageId { get; set; }
        public DateTime PublishDate { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ContentMessage { get; set; }
        public bool IsRead { get; set; }
    }
}
